/*
 * Helpers over a realtime profile: one tells whether its source is an internet connection to a
 * SmartNet server, the other decodes a drawable chosen by profile type into a bitmap.
 */
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.GNSS
{
	internal static partial class AppUtilities
	{
		/// <summary>
		/// A profile of the SmartNet service: an internet profile on a SmartNet server.
		/// </summary>
		public static bool IsSmartNetProfile(IRealtimeProfile profile)
		{
			// A missing device, a non-internet connection or a missing server each yields false;
			// the profile itself must not be null.
			InternetConnection connection = (profile.Device != null) ? profile.Device.SourceConnection as InternetConnection : null;
			return connection != null && connection.Server != null && connection.Server.Type == RealtimeDataServerType.SmartNet;
		}

		public static Android.Graphics.Bitmap GetRealtimeProfileImage(IRealtimeProfile profile)
		{
			int nId;
			switch (profile.Type)
			{
				case RealtimeProfileType.Internet: nId = SurveyEngines.Resource.Drawable.rtk_internet; break;
				case RealtimeProfileType.DialUp: nId = SurveyEngines.Resource.Drawable.gnss_rtk_dialup; break;
				case RealtimeProfileType.SBAS: nId = SurveyEngines.Resource.Drawable.rtk_sbas; break;
				case RealtimeProfileType.Radio: nId = (profile.Device is BeaconRadio) ? SurveyEngines.Resource.Drawable.rtk_beacon : SurveyEngines.Resource.Drawable.rtk_radio; break;
				// Types outside these four return null without decoding anything.
				default: return null;
			}
			return Android.Graphics.BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, nId);
		}
	}
}
