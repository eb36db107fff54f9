using System;
using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	/// <summary>
	/// The Binder side of IAlrinorPosition (its AIDL stub): a service implements it; AsInterface gives the
	/// interface of a binder of this process.
	/// </summary>
	public abstract class IAlrinorPositionStub : global::Android.OS.Binder, IAlrinorPosition
	{
		public static IAlrinorPosition AsInterface(global::Android.OS.IBinder binder)
		{
			return binder as IAlrinorPosition;
		}

		public virtual global::Android.OS.IBinder AsBinder()
		{
			return this;
		}

		public abstract double GetX ();

		public abstract void SetX (double dX);

		public abstract double GetY ();

		public abstract void SetY (double dY);

		public abstract double GetZ ();

		public abstract void SetZ (double dZ);

		public abstract int GetPositionType ();

		public abstract void SetPositionType (int PosType);

		public abstract double GetPositionAccuracy ();

		public abstract void SetPositionAccuracy (double dAccuracy);

		public abstract double GetHeightAccuracy ();

		public abstract void SetHeightAccuracy (double dAccuracy);

		public abstract void SetCoordinates (double dX, double dY, double dZ);
	}
}
