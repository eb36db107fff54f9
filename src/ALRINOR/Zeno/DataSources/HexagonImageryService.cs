using System.Collections.Generic;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.DataSources
{
    /// <summary>
    /// The predefined Hexagon imagery service: like OpenStreetMap it needs no connect and offers
    /// one web map layer, named as the layer list expects it. The tree holds no address for it,
    /// so the layer's connection is left empty.
    /// </summary>
    public class HexagonImageryService : IWebService, IWebMapServiceDescription, IHexagonImageryService
    {
        private const string LayerName = "Hexagon Imagery Program";

        private ILayer m_Layer;

        public HexagonImageryService()
        {
            m_Layer = cast<ILayer>.obj(new WebMapLayerClass());
            m_Layer.Name = LayerName;
        }

        public string Name
        {
            get
            {
                return m_Layer.Name;
            }
            set
            {
                m_Layer.Name = value;
            }
        }

        public IEnumerable<ILayer> GetSupportedLayers()
        {
            return new List<ILayer> { m_Layer };
        }
    }
}
