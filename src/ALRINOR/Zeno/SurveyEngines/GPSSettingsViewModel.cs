using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.SpatialReferences;
using System.Collections.Generic;
using System.Globalization;
#if MAGELLAN
using ALRINOR.Zeno.GNSS.Magellan.Realtime;
using ALRINOR.Zeno.GNSS.SmartRover;
#endif

namespace ALRINOR.Zeno.SurveyEngines
{
    public class GPSSettingsViewModel : MvxViewModel
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private RTKSettingsItemViewModel m_setRealtimeCorrectionSource;
        private SelectableListViewItem    m_setAntennaHt;
        private SelectableListViewItem    m_setCutOffAngle;

        private const string c_strNumFormat = "F3";
        private const int c_iMetersUnitType = 101;
        private const int c_iElevationMaskSettingID = 15000;

        public void OnResume()
        {
            try
            {
                m_setAntennaHt.Description = GetAntennaHeightAsText();
                m_setCutOffAngle.Description = GetCutOffAngleAsText();
                m_setRealtimeCorrectionSource.Subtitle = GetCurrentProfileName();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        public GPSSettingsViewModel()
            : base()
        {
            m_setRealtimeCorrectionSource = new RTKSettingsItemViewModel() { Title = Strings.RealtimeCorrections };

            m_setAntennaHt = new SelectableListViewItem() { Name = Strings.AntennaHt, RadioButtonVisibility = ZenoVisibility.Invisible, IsButtonVisible = false };
            m_setCutOffAngle = new SelectableListViewItem() { Name = Strings.CutOffAngle, RadioButtonVisibility = ZenoVisibility.Invisible, IsButtonVisible = false };

            Items = new List<object>
            {
                new AntennaSettingsItemViewModel(),
                m_setAntennaHt,
                m_setCutOffAngle,
                m_setRealtimeCorrectionSource,
            };
        }

        public System.Collections.Generic.IList<object> Items { get; set; }
        public ICommand ShowSettings
        {
            get { return new MvxCommand<object>(item => { if (item is AppCore.SettingsItemViewModel) ((AppCore.SettingsItemViewModel)item).SelectedCommand.Execute(null); else DoShowSettings((SelectableListViewItem)item); }); }
        }


        private void DoShowSettings(SelectableListViewItem settingsItem)
        {
            try
            {
                if (settingsItem.Name == m_setCutOffAngle.Name)
                {
                    MvxExtensions.ShowDialogViewModel<CutOffAngleViewModel>(
                        (DialogViewResult r) =>
                        {
                            m_setCutOffAngle.Description = GetCutOffAngleAsText();
                        }, null);
                }
                else if (settingsItem.Name == m_setAntennaHt.Name)
                {
                    MvxExtensions.ShowDialogViewModel<AntennaHeightViewModel>(
                       (DialogViewResult r) =>
                       {
                           m_setAntennaHt.Description = GetAntennaHeightAsText();
                       }, null);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private string GetAntennaHeightAsText()
        {
            ISystemSettings sysSettings = ZenoApp.GetInstance().SystemSettings;
            IScalarReference heightUnit = ((UnitSettings)sysSettings.Get(UnitSettings.Name)).UnitOfLength;
            IScalarReferenceFactory refFactory = new ScalarReferenceFactoryClass();
            IScalarReference reference = refFactory.GetScalarReferenceByType(c_iMetersUnitType);

            double fantennaHt = ((SurveySettings)sysSettings.Get(SurveySettings.Name)).AntennaHeight;
            double value = reference.Convert(fantennaHt, heightUnit);

            return value.ToString(c_strNumFormat, CultureInfo.CurrentUICulture) + heightUnit.Abbreviation;
        }

        private string GetCutOffAngleAsText()
        {
            object angle;
            GNSSMeasurementEngine.Settings.Get(c_iElevationMaskSettingID, out angle);
            return angle.ToString() + "°";
        }

        private string GetCurrentProfileName()
        {
            IRealtimeProfile currentProfile = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
            if (currentProfile == null)
            {
                return "";
            }
            if (currentProfile.Type == RealtimeProfileType.SBAS)
            {
                return Strings.SatelliteBasedCorrections;
            }
            return currentProfile.Name;
        }
    }
}
