/*
 * Abstract in-process Binder base for the location service: a subclass supplies the licence check,
 * the current position, a raw data logger and add/remove pairs for NMEA, position and satellite
 * listeners. AsInterface is a plain type cast, so it returns null for any binder that does not
 * implement the interface.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	/// <summary>
	/// The Binder side of IAlrinorLocationService (its AIDL stub): a service implements it; AsInterface gives the
	/// interface of a binder of this process.
	/// </summary>
	public abstract class IAlrinorLocationServiceStub : global::Android.OS.Binder, IAlrinorLocationService
	{
		public static IAlrinorLocationService AsInterface(global::Android.OS.IBinder binder)
		{
			return binder as IAlrinorLocationService;
		}

		public virtual global::Android.OS.IBinder AsBinder()
		{
			return this;
		}

		public abstract bool IsLicensed ();

		/// <summary>
		/// RemoveServiceEventListener takes an int token together with a binder; this is the method
		/// that hands out an int for a binder.
		/// </summary>
		public abstract int AddServiceEventListener (Android.OS.IBinder binder);

		public abstract bool RemoveServiceEventListener (int token, Android.OS.IBinder binder);

		public abstract Com.Alrinor.Zeno.IAlrinorPosition GetCurrentPosition ();

		public abstract Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLogger GetNewRawDataLogger ();

		public abstract bool AddNmeaMessageListener (Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener);

		public abstract bool RemoveNmeaMessageListener (Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener);

		public abstract bool AddPositionListener (Com.Alrinor.Zeno.IAlrinorPositionListener listener);

		public abstract bool RemovePositionListener (Com.Alrinor.Zeno.IAlrinorPositionListener listener);

		public abstract bool AddSatelliteSystemListener (Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener);

		public abstract bool RemoveSatelliteSystemListener (Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener);
	}
}
