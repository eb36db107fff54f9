/*
 * Lets the user rename a map layer. InitFromBundle looks the layer up by the name passed in the
 * navigation bundle and copies that name into Name and HintText. Every change to Name runs
 * Validate, which rejects null or whitespace names. Apply only goes ahead when Validate passes: it
 * writes the new name to the layer, reports the change to the map, closes the view and raises
 * OnClosed with OK. Cancel raises OnClosed with Cancel without changing the layer.
 */
using log4net;
using System;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class LayerEditViewModel : MvxViewModel, IDialogEvents
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public class BundleParemters
        {
            /// <summary>
            /// Key under which the caller passes the current layer name in the navigation bundle.
            /// </summary>
            public const string FeatureLayerName = "FeatureLayerName";
        }
        public event DialogEvents.OnClosedEventHandler OnClosed;
        /// <summary>
        /// Starts true, so the view shows no error before the first validation.
        /// </summary>
        private bool m_isValid = true;
        private ILayer m_layer;
        private ILayer m_featureLayer;
        private string m_hintText;
        private string m_name;
        private OkCancelMenubarViewModel m_okCancelMenubarViewModel;
        private string m_validationMessage;
        private IMap m_map;

        public LayerEditViewModel()
        {
            OkCancelMenubarViewModel = new OkCancelMenubarViewModel();
            // Validate runs again on Apply, so a name that became blank is refused and the layer
            // keeps its old name.
            OkCancelMenubarViewModel.Apply = new MvxCommand(() =>
            {
                if (Validate())
                {
                    m_layer.Name = Name;
                    // Tells the map that the layer changed after its name is set.
                    m_map.LayerModified(m_layer);
                    Close(this);
                    OnClosed(DialogViewResult.OK);
                }
            });
            OkCancelMenubarViewModel.Cancel = new MvxCommand(() =>
            {
                OnClosed(DialogViewResult.Cancel);
            });
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);
                if (parameters.Data.ContainsKey(BundleParemters.FeatureLayerName))
                {
                    string layerName = parameters.Data[BundleParemters.FeatureLayerName];
                    m_map = ((IZenoMobileApplication)ZenoApp.GetInstance()).Map;
                    // Takes the first layer whose name matches; if none matches, m_featureLayer
                    // stays null, reading its Name throws, and the exception is logged with Name
                    // left unset.
                    for (int i = 0; i < m_map.NumLayers; ++i)
                    {
                        var l = m_map.GetLayer(i);
                        if (l.Name == layerName)
                        {
                            m_featureLayer = l;
                            break;
                        }
                    }
                    // Both fields refer to the same layer; Apply renames m_layer.
                    m_layer = m_featureLayer;
                    HintText = m_featureLayer.Name;
                    // Setting Name runs Validate, so the state shown starts in line with the
                    // loaded name.
                    Name = m_featureLayer.Name;
                }
            }
            catch (Exception exp)
            {
                log.Error(exp);
            }
        }

        public string HintText
        {
            get { return m_hintText; }
            set
            {
                m_hintText = value;
                RaisePropertyChanged(() => HintText);
            }
        }

        public bool IsValid
        {
            get { return m_isValid; }
            set 
            {
                m_isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public string Name
        {
            get { return m_name; }
            set 
            { 
                m_name = value;
                RaisePropertyChanged(() => Name);
                // Validating on each change keeps IsValid and ValidationMessage current as the
                // user types.
                Validate();
            }
        }

        public OkCancelMenubarViewModel OkCancelMenubarViewModel
        {
            get { return m_okCancelMenubarViewModel; }
            set 
            { 
                m_okCancelMenubarViewModel = value;
                RaisePropertyChanged(() => OkCancelMenubarViewModel);
            }
        }

        public string ValidationMessage
        {
            get { return m_validationMessage; }
            set 
            {
                m_validationMessage = value;
                RaisePropertyChanged(() => ValidationMessage);
            }
        }

        private bool Validate()
        {
            // Null, empty and whitespace-only names are invalid; any other text passes.
            IsValid = !String.IsNullOrWhiteSpace(Name);
            // The same message is assigned on every call whether the name is valid or not; only
            // IsValid tells the two cases apart.
            ValidationMessage = Strings.EditLayerDialogErrorMessage;


            return IsValid;
        }
        
    }
}
