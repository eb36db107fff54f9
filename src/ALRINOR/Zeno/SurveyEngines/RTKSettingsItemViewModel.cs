/*
 * A settings list entry for realtime corrections. Its subtitle names the current realtime profile
 * and follows profile changes; for PPP over UHF with a valid subscription it shows the PPP type
 * instead. Selecting it navigates to the RTK profiles screen.
 */
using System;
using System.Linq.Expressions;
using System.Timers;
using Android.Widget;
using Android.OS;
using Android.Telephony;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.GNSS.Devices;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class RTKSettingsItemViewModel : SettingsItemViewModel
    {
		#region Private Data
		static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion
		public RTKSettingsItemViewModel()
        {
            Title = Strings.RealtimeCorrections;

            try
            {
                // The device is read once here, and the change handler reuses this same reference.
                IPrecisePointPositioning ppp = GNSSMeasurementEngine.Device as IPrecisePointPositioning;
                // Example: for a PPPUhf profile with a valid subscription the subtitle is the
                // converted PPP type; without a subscription, or for any other profile type, it is
                // the profile name.
                Subtitle = (GNSSMeasurementEngine.ProfileManager.CurrentProfile.Type == RealtimeProfileType.PPPUhf) ?
                    (((ppp != null && ppp.IsSubscriptionValid()) ? GNSS.AppUtilities.ConvertPPPTypeToString(ppp.Type) : GNSSMeasurementEngine.ProfileManager.CurrentProfile.Name)) :
                    GNSSMeasurementEngine.ProfileManager.CurrentProfile.Name;

                // The handler stays subscribed for as long as the profile manager keeps it, and it
                // recomputes the subtitle with the same rule.
                GNSSMeasurementEngine.ProfileManager.OnCurrentProfileChanged += (profile) =>
                {
                    try
                    {
                        Subtitle = (profile.Type == RealtimeProfileType.PPPUhf) ?
                            (((ppp != null && ppp.IsSubscriptionValid()) ? GNSS.AppUtilities.ConvertPPPTypeToString(ppp.Type) : profile.Name)) :
                            profile.Name;
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                };
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        
        public static Type ParentActivity { get; set; }

        protected override void Selected()
        {
            ShowViewModel<RTKProfilesViewModel>();
        }
    }
}
