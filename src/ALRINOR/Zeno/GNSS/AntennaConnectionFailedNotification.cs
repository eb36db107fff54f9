/*
 * Builds a notification saying the survey engine's GNSS antenna could not be connected. Tapping it
 * opens AntennaSearchView with AutoClose set. The constructor formats the sensor type into the
 * message.
 */
namespace ALRINOR.Zeno.GNSS
{
    using System;
    using ALRINOR.Zeno.Framework;
    using ALRINOR.Zeno.SurveyEngines;
    using ALRINOR.Zeno.GNSS.Devices;

    ///<summary>
    /// Antenna connection failed notification.
    /// </summary>
    class AntennaConnectionFailedNotification : Notification
    {
        private GNSSSensorType m_eSensorType;
        private ISurveyEngine m_SurveyEngine;
        public AntennaConnectionFailedNotification(ISurveyEngine SurveyEngine)
            : base()
        {
            m_SurveyEngine = SurveyEngine;
            // The engine's device must implement IGNSSDevice, or this cast throws and the
            // notification is never built.
            m_eSensorType = ((IGNSSDevice)m_SurveyEngine.Device).SensorType;
            // Fill the next member variables
            m_strTitle = Strings.NfAntennaConnectionErrorTitle;
            m_strMsg = String.Format(Strings.NfAntennaConnectionErrorMsg,
                m_eSensorType.ToString());
        }

        /// <summary>
        /// The job to do when the notification button is clicked.
        /// </summary>
        public override void OnClick()
        {
            try
            {
                Android.Content.Intent searchAntennaIntent = 
                    new Android.Content.Intent(Android.App.Application.Context,
                    typeof(ALRINOR.Zeno.SurveyEngines.AntennaSearchView));
                // Application.Context is not an Activity, and Android requires NewTask when an
                // activity is started from such a context.
                searchAntennaIntent.SetFlags(Android.Content.ActivityFlags.NewTask);
                searchAntennaIntent.PutExtra("AutoClose", true);
                Android.App.Application.Context.StartActivity(searchAntennaIntent);
            }
            catch (Exception) { }
        }
    }
}
