/*
 * Builds the settings screen description as a bundle of ';'-separated category names and
 * assembly-qualified item view model type names, then hands it to the base settings view model. A
 * non-empty bundle from the caller is used as given. Otherwise a default layout with sensor,
 * position, account and system categories is built. With a Gps edition license, a cable detector
 * item and one sensor item per listed measurement system are appended to the sensor category.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Measuring;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ZenoMobileSettingsViewModel : ZenoSettingsViewModel
    {
        //_log4net Logger
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                var bundle = parameters;
                // Each entry is 'TypeName:Id', for example 'T:a'; the Id part is the text that
                // SensorSettingsItemViewModel.Init parses into its Id. Systems whose name equals
                // the cable detector category name are skipped.
                var measurementSystems
                  = (ZenoApp.GetInstance() as IZenoMobileApplication).MeasurementSystems.SupportedSystems
                    .Where(s => s.Name != ALRINOR.Zeno.SurveyDevices.Strings.SensorCategoryCableDetectorName)
                    .Select(s => string.Format("{0}:{1}"
                      , typeof(SensorSettingsItemViewModel).AssemblyQualifiedName
                      , s.Id)
                    );

                // Prefixed with ';' so it can be appended directly to a list. For two systems this
                // gives ';T:a;T:b', and for none an empty string.
                var measurementSystemsStr = measurementSystems.Count() == 0 ? string.Empty : ";" + string.Join(";", measurementSystems);

                if (bundle == null ||
                    bundle.Data.Count == 0)
                {
                    // 'Categories' lists the four category names, and each of those names is
                    // itself a key whose value lists that category's item types.
                    bundle = new MvxBundle(new Dictionary<string, string>
                    {
                        {"Categories"
                         , string.Format("{0};{1};{2};{3}"
                                , Strings.SettingCatSensor
                                , Strings.SettingCatPosition
                                , Strings.SettingCatAccount
                                , ALRINOR.Zeno.SurveyEngines.Strings.SettingCatSystem)
                        },
                        {Strings.SettingCatSensor
                          , string.Format("{0}", typeof(ALRINOR.Zeno.SurveyEngines.GPSSettingsItemViewModel).AssemblyQualifiedName)
                        },
                        {Strings.SettingCatPosition
                          , string.Format("{0};{1};{2};{3}"
                                , typeof(PositionSettingsItemViewModel).AssemblyQualifiedName
                                , typeof(AveragingSettingsItemViewModel).AssemblyQualifiedName
                                , typeof(LimitsSettingsItemViewModel).AssemblyQualifiedName
                                , typeof(StreamingSettingsItemViewModel).AssemblyQualifiedName
                          )
                        },
                        {Strings.SettingCatAccount
                          , string.Format("{0}", typeof(DropboxAccountSettingsItemViewModel).AssemblyQualifiedName)
                        },
                        {ALRINOR.Zeno.SurveyEngines.Strings.SettingCatSystem
                          , string.Format("{0};{1}"
                                , typeof(UnitSettingsItemViewModel).AssemblyQualifiedName
                                , typeof(ZenoMobileLicenseSettingsItemViewModel).AssemblyQualifiedName
                              )
                        }
                    });
                }


                //Dynamically add Measuring Systems
                var license = LicenseManager.GetInstance().QueryLicense(ProductType.ZenoMobile) as ILicenseInfo;
                // Only the Gps edition gets the extra sensor items; the sensor entry then becomes,
                // for example, 'GPSType;CableType;T:a;T:b'. A bundle passed in without the sensor
                // category key makes this lookup throw.
                if (license != null && license.Edition == EditionType.Gps)
                {
                    bundle.Data[Strings.SettingCatSensor] = bundle.Data[Strings.SettingCatSensor] 
                        + string.Format(";{0}{1}"
                            , typeof(CableDetectorsSettingsItemViewModel).AssemblyQualifiedName
                            , measurementSystemsStr);
                }

                // Reached only when nothing above threw; on any exception the error is logged and
                // base.InitFromBundle is not called.
                base.InitFromBundle(bundle);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }

}
