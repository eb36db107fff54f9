/*
 * View model for editing one reading definition of a measurement system. The user sees its
 * measurement type, picks a unit and toggles whether the reading is saved as an attribute or
 * modifies geometry. InitFromBundle finds the system by the Guid passed in the navigation bundle,
 * gathers readings from the device's capabilities and the named category, and selects the one
 * whose Name equals SystemName. Each setter writes straight into that definition and saves the
 * system immediately. Apply publishes a dictionary notification and closes, while Cancel only
 * closes.
 */
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.AppCore;
using Android.Bluetooth;
using ALRINOR.Zeno.Ports;
using System.Reflection;
using System.Collections.ObjectModel;
using ALRINOR.Zeno.SurveyEngines;

namespace ALRINOR.Zeno.Measuring
{
    public class MeasurementValueDefinitionViewModel
        : MvxViewModel
        , IAcceptCancelButtonViewModel
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Comes from the bundle. When non-empty, it adds that category's readings to the search
        /// and is sent with the Apply message.
        /// </summary>
        private string categoryName;

        // MvvmMessageControl
        private IMvxMessenger m_Messenger;

        /// <summary>
        /// The definition being edited, found in InitFromBundle. The getters and setters below read
        /// through it, so they need a reading to have been matched there.
        /// </summary>
        private IReadingDefinition m_readingDef;
        private IMeasurementSystem m_CurrentSystem;
        private ListItem m_itemUnitType;
        private ObservableCollection<ListItem> m_lstUnitTypes;

        public string AcceptButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }

        public string Name { get; set; }

        public string SystemName { get; private set; }

        public string NameLabel { get { return SurveyEngines.Strings.ReadingName; } }
        public string SystemNameLabel { get { return SurveyEngines.Strings.ReadingSystemName; } }

        public string Title { get; set; } = SurveyEngines.Strings.ReadingTitle;
        public string Type { get; set; } = SurveyEngines.Strings.Type;
        public string Unit { get; } = SurveyEngines.Strings.Unit;
        public string TypeValue { get; set; }
        public string Configuration { get; set; } = SurveyEngines.Strings.Configuration;
        public string UsedAsAttributeText { get; set; } = SurveyEngines.Strings.SaveAsAttribute;
        public string UsedAsMeasurementText { get; set; } = SurveyEngines.Strings.ModifyGeometry;

        /// <summary>
        /// Each change saves the whole system at once rather than waiting for Apply, so Cancel does
        /// not undo it.
        /// </summary>
        public bool UsedAsAttribute
        {
            get => m_readingDef.UsedAsAttribute;
            set
            {
                m_readingDef.UsedAsAttribute = value;
                m_CurrentSystem.Save();
            }
        }

        public bool UsedAsMeasurement
        {
            get => m_readingDef.UsedAsMeasurement;
            set
            {
                m_readingDef.UsedAsMeasurement = value;
                m_CurrentSystem.Save();
            }
        }

        public ObservableCollection<ListItem> UnitTypes
        {
            get { return m_lstUnitTypes; }
            set
            {
                m_lstUnitTypes = value;
                RaisePropertyChanged(() => UnitTypes);
            }
        }
        /// <summary>
        /// Writes the chosen item's unit into the reading and saves; for example, picking the Feet
        /// item stores MeasurementUnit.Feet.
        /// </summary>
        public ListItem SelectedType
        {
            get { return m_itemUnitType; }
            set
            {
                m_itemUnitType = value;
                m_readingDef.MeasurementUnit = (MeasurementUnit)value.Value;
                m_CurrentSystem.Save();
                RaisePropertyChanged(() => SelectedType);
            }
        }

        /// <summary>
        /// MetaData readings offer no geometry or configuration options; both availability
        /// properties test the same condition.
        /// </summary>
        public bool UsedAsMeasurementAvailable
        {
            get { return m_readingDef.MeasurementType != MeasurementType.MetaData; }
        }

        public bool ConfigurationAvailable
        {
            get { return m_readingDef.MeasurementType != MeasurementType.MetaData; }
        }

        /// <summary>
        /// Apply runs ReportAndClose. Cancel closes without publishing, but values already saved by
        /// the setters remain.
        /// </summary>
        public MeasurementValueDefinitionViewModel(IMvxMessenger messenger) : base()
        {
            m_Messenger = messenger;

            AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel()
            {
                Apply = new MvxCommand(ReportAndClose),
                Cancel = new MvxCommand(() =>
                {
                    Close(this);
                })
            };
            AcceptButtonText = AcceptCancelMenubarViewModel.AcceptButtonText;
            CancelButtonText = AcceptCancelMenubarViewModel.CancelButtonText;
        }

        /// <summary>
        /// The message uses SystemName as the key for Name, adds UsedAsAttribute as "True" or
        /// "False", and adds CategoryName only when it is non-empty. For example, SystemName
        /// "Dist", Name "Distance", attribute on and no category gives {"Dist": "Distance",
        /// "UsedAsAttribute": "True"}.
        /// </summary>
        private void ReportAndClose()
        {
            var notifyMessage = new Dictionary<string, string>();
            notifyMessage[SystemName] = Name;
            notifyMessage["UsedAsAttribute"] = UsedAsAttribute.ToString();
            if (categoryName != null && categoryName.Length > 0)
            {
                notifyMessage["CategoryName"] = categoryName;
            }
            m_Messenger.Publish(new ChangeNotification<IDictionary<string, string>>(this, Constants.Notifications.ReadingDetailUpdate, notifyMessage));
            this.Close(this);
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            // These reads sit outside the try, so a failure here leaves InitFromBundle instead of
            // being logged.
            Name = parameters.Data["Name"].ToString();
            SystemName = parameters.Data["SystemName"].ToString();

            try
            {
                // Fixed order; index 0 (meters) is the default and the fallback.
                m_lstUnitTypes = new ObservableCollection<ListItem>();
                m_lstUnitTypes.Add(new ListItem() { DisplayText = ALRINOR.Zeno.AppCore.Strings.UnitMeters, Value = MeasurementUnit.Meters });
                m_lstUnitTypes.Add(new ListItem() { DisplayText = ALRINOR.Zeno.AppCore.Strings.UnitCentimeters, Value = MeasurementUnit.Centimeters });
                m_lstUnitTypes.Add(new ListItem() { DisplayText = ALRINOR.Zeno.AppCore.Strings.UnitFeet, Value = MeasurementUnit.Feet });
                m_lstUnitTypes.Add(new ListItem() { DisplayText = ALRINOR.Zeno.AppCore.Strings.UnitInches, Value = MeasurementUnit.Inches });
                m_lstUnitTypes.Add(new ListItem() { DisplayText = ALRINOR.Zeno.AppCore.Strings.UnitFeetInches, Value = MeasurementUnit.FeetInches });
                m_itemUnitType = m_lstUnitTypes[0]; // default to meter

                // get the current MS, that is passed in from the calling viewmodel instance
                var Id = Guid.Parse(parameters.Data["MeasurementSystem"]);
                // Gives null when no supported system has the Id, which leaves only the defaults
                // set. More than one match throws, and the exception is caught and logged below.
                IMeasurementSystem lms = MeasurementSystems.Instance.SupportedSystems.SingleOrDefault(s => s.Id == Id);
                if (lms != null)
                {
                    m_CurrentSystem = lms;
                    // create a working list of available readings from the capabilities and categories
                    List<IReadingDefinition> readings = new List<IReadingDefinition>();
                    // get the capabilities first
                    if (m_CurrentSystem.Device.Model.Capabilities.SupportedValues != null &&
                        m_CurrentSystem.Device.Model.Capabilities.SupportedValues.Count() > 0)
                    {
                        readings.AddRange(lms.Device.Model.Capabilities.SupportedValues);

                    }
                    // now get the values in the category, if any
                    categoryName = parameters.Data["CategoryName"];
                    if (categoryName != null && categoryName.Length > 0)
                    {
                        readings.AddRange(lms.Device.Model.Capabilities.SupportedCategories.Where(x => x.Name.Equals(categoryName))
                            .SelectMany(x => x.SupportedValues));
                    }
                    // Null when no reading is named SystemName; the next line then throws into the
                    // catch, leaving TypeValue and the unit at their defaults.
                    m_readingDef = readings.Where(x => x.Name == SystemName).FirstOrDefault();
                    TypeValue = MeasurementTypeFriendlyString(m_readingDef.MeasurementType);
                    // Picks the list item whose unit equals the reading's stored unit, so the
                    // picker shows the current setting.
                    m_itemUnitType = m_lstUnitTypes.FirstOrDefault(item => (MeasurementUnit)item.Value == m_readingDef.MeasurementUnit);
                    if (m_itemUnitType.Value == null)
                    {
                        m_itemUnitType = m_lstUnitTypes[0]; // default to meter if value not found
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            // Runs after the try, so bindings refresh even when loading stopped partway.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Returns fixed English labels, unlike the localized strings used by the other labels.
        /// DeltaHeight and DeltaHeight2 share a label, and any other value gives "Unknown Meta
        /// Data".
        /// </summary>
        public static string MeasurementTypeFriendlyString(MeasurementType type)
        {
            switch (type)
            {
                case MeasurementType.MetaData: return "Meta Data";
                case MeasurementType.Azimuth: return "Azimuth";
                case MeasurementType.HorizontalAngle: return "Horizontal Angle";
                case MeasurementType.VerticalAngle: return "Vertical Angle";
                case MeasurementType.SlopeDistance: return "Slope Distance";
                case MeasurementType.HorizontalDistance: return "Horizontal Distance";
                case MeasurementType.DeltaHeight: return "Delta Height";
                case MeasurementType.DeltaHeight2: return "Delta Height";
                case MeasurementType.Pressure: return "Pressure";
                case MeasurementType.Temperature: return "Tempareture";
                case MeasurementType.Humidity: return "Humidity";
                default:
                    return "Unknown Meta Data";
            }
        }
    }
}
