/*
 * Shows one web map layer as a list row with no button and no radio button. Setting Layer copies
 * the layer's name into Name and, when the layer description's Name differs from its Title, uses
 * that Name as the row's description. Selecting the row also sets IsActive to the same value.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class WmsLayerItemViewModel : SelectableListViewItem
    {
        private IWebMapLayer m_webMapLayer;

        public WmsLayerItemViewModel(IWebMapLayer webMapLayer)
        {
            Layer = webMapLayer;
            IsButtonVisible = false;
            IsButtonClickable = false;
            RadioButtonVisibility = ZenoVisibility.Gone;
            NotifyIsActiveChangedProperty = true;
        }

        /// <summary>
        /// Android resource id of the list icon, the generated drawable id of the app build.
        /// </summary>
        public int Image => Resource.Drawable.layer_wms;

        /// <summary>
        /// Assigns IsActive first, then the base selection. This property hides the base one rather
        /// than overriding it, so it applies only through a WmsLayerItemViewModel reference.
        /// </summary>
        public bool IsSelected
        {
            get => base.IsSelected;
            set => base.IsSelected = IsActive = value;
        }

        public bool HasDescription => !string.IsNullOrEmpty(Description);

        public IWebMapLayer Layer
        {
            get => m_webMapLayer;
            set
            {
                m_webMapLayer = value;
                Name = cast<ILayer>.obj(m_webMapLayer).Name;
                var description = m_webMapLayer.LayerDescription;
                // When Name equals Title, Description is left as it was and is not cleared.
                if (description.Name != description.Title)
                {
                    Description = description.Name;
                }
            }
        }
    }
}
