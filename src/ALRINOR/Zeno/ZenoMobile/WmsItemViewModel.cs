/*
 * List item view model for one web map service. The type of the wrapped service sets the item's
 * icon, whether its button is shown, and whether it counts as a default service. OpenStreetMap and
 * Hexagon imagery services are the default ones, get no button and get no URL description. Any
 * other service shows a button and, if it is a connection, shows its URL as the description.
 * Selecting the item also makes it active.
 */
using System;

using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class WmsItemViewModel : SelectableListViewItem
    {
        #region public properties

        /// <summary>
        /// OpenStreetMap is checked before Hexagon imagery. Any service that is neither falls
        /// through to the generic wmsfeed icon.
        /// </summary>
        public int Image
        {
            get
            {
                int nImage = -1;

                if (m_wmsService is IOpenStreetMapService)
                {
                    nImage = ALRINOR.Zeno.ZenoMobile.Resource.Drawable.globe;
                }
                else if (m_wmsService is IHexagonImageryService)
                {
                    nImage = ALRINOR.Zeno.ZenoMobile.Resource.Drawable.HexagonLogo;
                }
                else
                {
                    nImage = ALRINOR.Zeno.ZenoMobile.Resource.Drawable.wmsfeed;
                }

                return nImage;
            }
        }


        public bool IsDefaultService
        {
            get; set;
        }

        public bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }

            // A single assignment writes the same value to both base IsSelected and base IsActive.
            // Unselecting therefore also deactivates the item.
            set
            {
                base.IsSelected = base.IsActive = value;
            }
        }

        public bool HasDescription
        {
            get
            {
                return !string.IsNullOrEmpty(Description);
            }
        }


        public IWebService Service
        {
            get
            {
                return m_wmsService;
            }

            // The value is read right away without a null check; the constructor's guard is what
            // prevents null. Description is assigned only for a service that has a button and
            // implements IWebServiceConnection. Otherwise it keeps whatever value it held before.
            set
            {
                m_wmsService = value;
                Name = m_wmsService.Name;
                IsButtonVisible = !(m_wmsService is IOpenStreetMapService) && !(m_wmsService is IHexagonImageryService);

                if (IsButtonVisible)
                {
                    IWebServiceConnection webServiceConnection = m_wmsService as IWebServiceConnection;

                    if (webServiceConnection != null)
                    {
                        Description = webServiceConnection.Url;
                    }
                }
            }
        }

        #endregion public properties

        #region constructor

        /// <summary>
        /// Throws for a null service before the Service setter reads it. IsDefaultService uses the
        /// same type test as the hidden button, so default services are exactly the ones without a
        /// button. It is set only here.
        /// </summary>
        public WmsItemViewModel(IWebService wmsService)
        {
            if (wmsService == null)
            {
                throw new Exception("wmsService == null");
            }

            Service = wmsService;

            IsButtonClickable = true;
            RadioButtonVisibility = ZenoVisibility.Visible;

            NotifyIsActiveChangedProperty = true;

            IsDefaultService = (wmsService is IOpenStreetMapService) || (wmsService is IHexagonImageryService);
        }

        #endregion constructor

        #region private variables

        private IWebService m_wmsService;

        #endregion
    }
}
