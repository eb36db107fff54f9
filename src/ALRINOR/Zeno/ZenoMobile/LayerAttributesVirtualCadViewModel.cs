/*
 * Parses a "layer,sublayer" bundle value and finds a virtual layer of a CAD drawing. It then
 * exposes that layer's object class as the attributes table.
 */
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class LayerAttributesVirtualCadViewModel : LayerAttributesBaseViewModel
    {
        /// <summary>
        /// These fields keep the parsed indexes, with the sub-index already shifted into the
        /// virtual list.
        /// </summary>
        private int m_layerIndex;
        private int m_subLayerIndex;

        protected override void Initialize(IMvxBundle parameters)
        {
            try
            {
                string[] strIndex = parameters.Data[LayerAttributesBaseViewModel.LayerIndex].Split(',');
                this.m_layerIndex = int.Parse(strIndex[0]);
                IZenoMobileApplication zenoApp = ZenoApp.GetInstance() as IZenoMobileApplication;
                ICadDrawingLayer parentLayer = cast<ICadDrawingLayer>.obj(zenoApp.Map.GetLayer(m_layerIndex));
                this.m_subLayerIndex = int.Parse(strIndex[1]);
                // Sub-indexes count the real children first and the virtual layers after them, so
                // the real count is subtracted. With 5 real children, sub-index 6 becomes virtual
                // position 1.
                this.m_subLayerIndex -= (cast<ICompositeLayer>.obj(parentLayer)).NumLayers;

                System.Collections.Generic.List<ILayer> lstVirtualLayers = LayerSettingsCadDrawingViewModel.GetVirtualLayers(parentLayer);

                // A sub-index below NumLayers turns negative, and one past the end of the virtual
                // list is out of range. Either case throws, is logged, and leaves AttributesTable
                // unassigned.
                IVirtualCadLayer virtualLayer = cast<IVirtualCadLayer>.obj(lstVirtualLayers[m_subLayerIndex]);
                this.AttributesTable = this.GetLayerAttributesTable(cast<ILayer>.obj(virtualLayer));
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        public override ITable GetLayerAttributesTable(ILayer layer)
        {
            return cast<ITable>.obj((cast<IVirtualCadLayer>.obj(layer)).ObjectClass);
        }
    }
}
