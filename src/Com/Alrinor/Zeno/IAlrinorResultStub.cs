using System;
using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	/// <summary>
	/// The Binder side of IAlrinorResult (its AIDL stub): a service implements it; AsInterface gives the
	/// interface of a binder of this process.
	/// </summary>
	public abstract class IAlrinorResultStub : global::Android.OS.Binder, IAlrinorResult
	{
		public static IAlrinorResult AsInterface(global::Android.OS.IBinder binder)
		{
			return binder as IAlrinorResult;
		}

		public virtual global::Android.OS.IBinder AsBinder()
		{
			return this;
		}

		public abstract bool HasFailed ();

		public abstract bool HasSucceeded ();

		public abstract int GetErrorCode ();

		public abstract string GetErrorMessage ();
	}
}
