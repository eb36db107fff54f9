/*
 * Shows a fixed list of feature attribute types for one feature layer and, when an entry is
 * clicked, raises ItemClicked and then navigates on with the layer index and the chosen type. The
 * layer index arrives in the navigation bundle under the LayerIndex key. InitFromBundle parses
 * that key and looks up the layer's feature class, so it has to run before a click for the right
 * index to be passed on. Setting SelectedType stores and announces the value, then re-raises
 * change notification for every property. The nested settings view models are plain notifying
 * property holders, and the wrapper supplies each type's display text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class FeatureSchemeAttributeEditorViewModel : MvxViewModel, IClickableList<FeatureSchemeAttributeEditorViewModel.FeatureAttributeTypeUiWrapper>
    {
        /// <summary>
        /// One logger shared by every instance, named after the declaring type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Bundle key under which InitFromBundle expects the layer index, stored as a string.
        /// </summary>
        public static string LayerIndex = "LayerIndex";
        private ITable m_featureClass;
        /// <summary>
        /// Stays at its default of 0 if the bundle key is missing or unparsable, because
        /// InitFromBundle logs the exception and carries on.
        /// </summary>
        private int m_featureClassIndex;

        private ICommand m_itemClickCommand;

        private IList<FeatureAttributeTypeUiWrapper> m_listItems;
        private string m_name;
        /// <summary>
        /// Backing field for SelectedType.
        /// </summary>
        private FeatureAttributeType m_selectedItem;

        /// <summary>
        /// Raised by the click command before navigation starts.
        /// </summary>
        public event EventHandler ItemClicked;

        public FeatureSchemeAttributeEditorViewModel()
        {
            // The list order here is the order shown in the list: Text, Number, Photo, DateTime,
            // List, Auto. Float, Integer and Video are never offered.
            ObservableCollection<FeatureAttributeTypeUiWrapper> characterEncoding =
                new ObservableCollection<FeatureAttributeTypeUiWrapper>();

            characterEncoding.Add(new FeatureAttributeTypeUiWrapper(FeatureAttributeType.Text));
            characterEncoding.Add(new FeatureAttributeTypeUiWrapper(FeatureAttributeType.Number));
            characterEncoding.Add(new FeatureAttributeTypeUiWrapper(FeatureAttributeType.Photo));
            characterEncoding.Add(new FeatureAttributeTypeUiWrapper(FeatureAttributeType.DateTime));
            characterEncoding.Add(new FeatureAttributeTypeUiWrapper(FeatureAttributeType.List));
            characterEncoding.Add(new FeatureAttributeTypeUiWrapper(FeatureAttributeType.Auto));
            ListItems = characterEncoding;

            // The command gets the clicked wrapper and passes three things to ShowViewModel: the
            // layer index as a string, -1, and the wrapped type.
            ItemClickCommand = new MvxCommand<FeatureAttributeTypeUiWrapper>(type =>
                                                                             {
                                                                                 try
                                                                                 {
                                                                                     // ItemClicked is invoked before navigation, so
                                                                                     // listeners react first. Any exception from either
                                                                                     // call is caught and logged rather than rethrown.
                                                                                     ItemClicked.Invoke(this, EventArgs.Empty);
                                                                                     AppUtilities.ShowViewModel(
                                                                                     m_featureClassIndex.ToString(), -1,
                                                                                     type.Type);
                                                                                 }
                                                                                 catch (Exception ex)
                                                                                 {
                                                                                     log.Error(ex);
                                                                                 }
                                                                             });
        }


        /// <summary>
        /// MvvmCross calls this with the navigation parameters. For example, Data["LayerIndex"] =
        /// "3" sets the index to 3 and loads the feature class of layer 3.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                // int.Parse throws on a missing or non-numeric value. When that happens, neither
                // field is updated.
                m_featureClassIndex = int.Parse(parameters.Data[LayerIndex]);
                // The layer's FeatureClass is cast to ITable. An incompatible object makes the
                // cast throw, and the catch below logs it.
                m_featureClass = (ITable) AppUtilities.GetFeatureLayer(m_featureClassIndex).FeatureClass;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public ICommand ItemClickCommand
        {
            get { return m_itemClickCommand; }
            // The setter is private, so only the constructor assigns the command.
            private set
            {
                m_itemClickCommand = value;
                RaisePropertyChanged(() => ItemClickCommand);
            }
        }

        public IList<FeatureAttributeTypeUiWrapper> ListItems
        {
            get { return m_listItems; }
            // Replacing the list raises a change notification so that bound views pick up the new
            // collection.
            set
            {
                m_listItems = value;
                RaisePropertyChanged(() => ListItems);
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public FeatureAttributeType SelectedType
        {
            get { return m_selectedItem; }
            // The value is stored and announced before the refresh runs, so it stays set even if
            // the refresh throws.
            set
            {
                m_selectedItem = value;
                RaisePropertyChanged(() => SelectedType);
                RefreshActiveAttributeSettingView();
            }
        }

        /// <summary>
        /// For Text, Float, Integer, Photo, Video and Auto, the switch falls through to
        /// RaiseAllPropertiesChanged. Number, DateTime, List and any unlisted value throw
        /// ArgumentOutOfRangeException out of the SelectedType setter.
        /// </summary>
        private void RefreshActiveAttributeSettingView()
        {
            switch (SelectedType)
            {
                case FeatureAttributeType.Text:
                    break;
                case FeatureAttributeType.Number:
                    throw new ArgumentOutOfRangeException();
                case FeatureAttributeType.Float:
                    break;
                case FeatureAttributeType.Integer:
                    break;
                case FeatureAttributeType.DateTime:
                    throw new ArgumentOutOfRangeException();
                case FeatureAttributeType.Photo:
                    break;
                case FeatureAttributeType.Video:
                    break;
                case FeatureAttributeType.List:
                    throw new ArgumentOutOfRangeException();
                case FeatureAttributeType.Auto:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Notifies bindings that every property may have changed, so they re-read all values.
            RaiseAllPropertiesChanged();
        }

        #region Nested type: IntegerAttributeSettingsViewModel

        /// <summary>
        /// Holds integer attribute settings. Values are stored exactly as given, with no range
        /// check, and each change raises its own notification.
        /// </summary>
        public class IntegerAttributeSettingsViewModel : MvxViewModel
        {
            private int m_length;
            private int m_precision;
            private ZenoVisibility m_visibility;

            public int Length
            {
                get { return m_length; }
                set
                {
                    m_length = value;
                    RaisePropertyChanged(() => Length);
                }
            }

            public int Precision
            {
                get { return m_precision; }
                set
                {
                    m_precision = value;
                    RaisePropertyChanged(() => Precision);
                }
            }

            public ZenoVisibility Visibility
            {
                get { return m_visibility; }
                set
                {
                    m_visibility = value;
                    RaisePropertyChanged(() => Visibility);
                }
            }
        }

        #endregion

        #region Nested type: TextAttributeSettingsViewModel

        /// <summary>
        /// Holds text attribute settings: a length and a visibility, each stored unvalidated and
        /// announced on change.
        /// </summary>
        public class TextAttributeSettingsViewModel : MvxViewModel
        {
            private int m_length;
            private ZenoVisibility m_visibility;

            public int Length
            {
                get { return m_length; }
                set
                {
                    m_length = value;
                    RaisePropertyChanged(() => Length);
                }
            }

            public ZenoVisibility Visibility
            {
                get { return m_visibility; }
                set
                {
                    m_visibility = value;
                    RaisePropertyChanged(() => Visibility);
                }
            }
        }

        #endregion

        #region Nested type: FeatureAttributeTypeUiWrapper

        /// <summary>
        /// Wraps an enum value so list controls that call ToString show a display string rather
        /// than the raw enum name.
        /// </summary>
        public class FeatureAttributeTypeUiWrapper
        {
            public FeatureAttributeType Type { get; set; }

            public FeatureAttributeTypeUiWrapper(FeatureAttributeType type)
            {
                Type = type;
            }

            /// <summary>
            /// The display text comes from AppUtilities.ToUIString for the wrapped type.
            /// </summary>
            public override string ToString()
            {
                return AppUtilities.ToUIString(Type);
            }
        }

        #endregion
    }
}
