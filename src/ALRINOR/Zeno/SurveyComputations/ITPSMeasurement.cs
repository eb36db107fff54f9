/*
 * Exposes a native measurement's Hz, V and Distance values and its usage code, on top of the
 * Target and Active members inherited from _IMeasurement. Single properties go through GetProperty
 * and SetProperty with the matching exported getter or setter. SetObservations and GetObservations
 * move all the values in one native call and throw a COMException on a negative HRESULT. The usage
 * enum crosses the boundary as an int. Implicit operators reinterpret a generic measurement,
 * offsets or residuals wrapper as this type by querying the same native object.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("8F8D13A6-3112-4FCD-BAAA-D709333240DF")]

	public class ITPSMeasurement :
		_IMeasurement
	{
		// COM interface imports

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_put_Hz(System.IntPtr ipI, double dHz);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_get_Hz(System.IntPtr ipI, out double dHz);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_put_V(System.IntPtr ipI, double dV);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_get_V(System.IntPtr ipI, out double dV);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_put_Distance(System.IntPtr ipI, double dDistance);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_get_Distance(System.IntPtr ipI, out double dDistance);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_put_Usage(System.IntPtr ipI, int eUsage);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurements_get_Usage(System.IntPtr ipI, out int eUsage);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_SetObservations(System.IntPtr ipI, double dHz, double dV, double dDistance, int eUsage);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurement_GetObservations(System.IntPtr ipI, out double dHz, out double dV, out double dDistance, out int eUsage, out bool bActive);



		// COM interface property members

		public double Hz
		{
			get { return GetProperty(ITPSMeasurement_get_Hz); }
			set { SetProperty(ITPSMeasurement_put_Hz, value); }
		}

		public double V
		{
			get { return GetProperty(ITPSMeasurement_get_V); }
			set { SetProperty(ITPSMeasurement_put_V, value); }
		}

		public double Distance
		{
			get { return GetProperty(ITPSMeasurement_get_Distance); }
			set { SetProperty(ITPSMeasurement_put_Distance, value); }
		}

		public alrinorTPSObservationUsageType Usage
		{
			// The native getter returns a plain int, which is cast to the enum. C# does not
			// range-check that cast, so any value reported passes through.
			get { return (alrinorTPSObservationUsageType)GetProperty(ITPSMeasurements_get_Usage); }
			set { SetProperty(ITPSMeasurement_put_Usage, (int)value); }
		}

		// COM interface methods

		public void SetObservations(double dHz, double dV, double dDistance, alrinorTPSObservationUsageType eUsage)
		{
			int hr;

			if ((hr = ITPSMeasurement_SetObservations(m_ip, dHz, dV, dDistance, (int)eUsage)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		/// <summary>
		/// Reads all four values plus the active flag in one native call. The bool is marshalled by
		/// default as a four-byte Win32 BOOL.
		/// </summary>
		public void GetObservations(out double dHz, out double dV, out double dDistance, out alrinorTPSObservationUsageType eUsage, out bool bActive)
		{
			int hr;
			// An enum out parameter cannot be passed where the import expects out int. The value
			// is read into this temporary and cast afterwards.
			int eUsageTmp;

			if ((hr = ITPSMeasurement_GetObservations(m_ip, out dHz, out dV, out dDistance, out eUsageTmp, out bActive)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

			eUsage = (alrinorTPSObservationUsageType)eUsageTmp;
		}

		// Implicit interface conversion support

		public static implicit operator ITPSMeasurement(IMeasurement i)
		{
			// Null maps to null. Otherwise the same native object is queried for this interface.
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSMeasurement>();

			return null;
		}

		public static implicit operator ITPSMeasurement(ITPSMeasurementOffsets i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSMeasurement>();

			return null;
		}

		public static implicit operator ITPSMeasurement(ITPSMeasurementResiduals i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSMeasurement>();

			return null;
		}


	}
}
