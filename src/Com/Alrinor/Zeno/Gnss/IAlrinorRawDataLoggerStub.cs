using System;
using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno.Gnss
{
	/// <summary>
	/// The Binder side of IAlrinorRawDataLogger (its AIDL stub): a service implements it; AsInterface gives the
	/// interface of a binder of this process.
	/// </summary>
	public abstract class IAlrinorRawDataLoggerStub : global::Android.OS.Binder, IAlrinorRawDataLogger
	{
		public static IAlrinorRawDataLogger AsInterface(global::Android.OS.IBinder binder)
		{
			return binder as IAlrinorRawDataLogger;
		}

		public virtual global::Android.OS.IBinder AsBinder()
		{
			return this;
		}

		public abstract bool IsLogging ();

		public abstract string GetStorageName ();

		public abstract Com.Alrinor.Zeno.IAlrinorResult SetStorageName (string strStorage);

		public abstract Com.Alrinor.Zeno.IAlrinorResult StartLogging ();

		public abstract Com.Alrinor.Zeno.IAlrinorResult StopLogging ();

		public abstract Com.Alrinor.Zeno.IAlrinorResult StartPointOccupation ();

		public abstract Com.Alrinor.Zeno.IAlrinorResult AbortPointOccupation ();

		public abstract Com.Alrinor.Zeno.IAlrinorResult StopPointOccupation (string strPointID);
	}
}
