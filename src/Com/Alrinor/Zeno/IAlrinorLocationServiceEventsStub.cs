using System;
using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	/// <summary>
	/// The Binder side of IAlrinorLocationServiceEvents (its AIDL stub): a service implements it; AsInterface gives the
	/// interface of a binder of this process.
	/// </summary>
	public abstract class IAlrinorLocationServiceEventsStub : global::Android.OS.Binder, IAlrinorLocationServiceEvents
	{
		public static IAlrinorLocationServiceEvents AsInterface(global::Android.OS.IBinder binder)
		{
			return binder as IAlrinorLocationServiceEvents;
		}

		public virtual global::Android.OS.IBinder AsBinder()
		{
			return this;
		}

		public abstract void OnNMEAMessage (string nmeaMsg);

		public abstract void OnPositionChanged (double latitude, double longitude, double altitude, float speed, float bearing, float accuracy);

		public abstract void OnSatellitesChanged (int svCount, int[] prns, float[] snrs, float[] elevations, float[] azimuths, int ephemerisMask, int almanacMask, int usedInFixMask);
	}
}
