using System;
using Android.Content;
using Android.Locations;

namespace ALRINOR.Zeno
{
	/// <summary>
	/// Tells the location service when the user turns the device's location setting on or off.
	/// </summary>
	public class LocationStateManager : BroadcastReceiver
	{
		private readonly AlrinorLocationService m_service;

		public LocationStateManager(AlrinorLocationService service)
		{
			m_service = service;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			if (intent.Action != LocationManager.ProvidersChangedAction)
				return;
			LocationManager locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
			if (locationManager.IsProviderEnabled(LocationManager.GpsProvider))
				m_service.OnLocationProviderEnabled();
			else
				m_service.OnLocationProviderDisabled();
		}
	}

	/// <summary>
	/// Screen on/off of the Zeno 20: the location service keeps running while the screen is off;
	/// the receiver only notes the state.
	/// </summary>
	public class ZenoPowerManager : BroadcastReceiver
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public bool IsScreenOn { get; private set; } = true;

		public override void OnReceive(Context context, Intent intent)
		{
			if (intent.Action == Intent.ActionScreenOff)
				IsScreenOn = false;
			else if (intent.Action == Intent.ActionScreenOn)
				IsScreenOn = true;
			log.DebugFormat("Screen on: {0}", IsScreenOn);
		}
	}
}
