/*
 * Wraps a native list of measurements. Each member passes the held interface pointer m_ip to a
 * flat function exported by the SurveyComputations library, and a negative HRESULT becomes a
 * COMException carrying that code. Measurements go in as raw interface pointers and come back out
 * wrapped by GetInstance.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("F9558CA5-011C-437A-87DE-D8680BB31FB9")]

	public class IMeasurementContainer :
		ComObject<IMeasurementContainer>
	{
		// COM interface imports

		[DllImport("SurveyComputations")]
		private extern static int IMeasurementContainer_get_NumMeasurements(System.IntPtr ipI, out int lCount);

		[DllImport("SurveyComputations")]
		private extern static int IMeasurementContainer_Add(System.IntPtr ipI, System.IntPtr ipMeasurement);

		[DllImport("SurveyComputations")]
		private extern static int IMeasurementContainer_Get(System.IntPtr ipI, int lIndex, out System.IntPtr ipMeasurement);

		[DllImport("SurveyComputations")]
		private extern static int IMeasurementContainer_Remove(System.IntPtr ipI, int lIndex);

		[DllImport("SurveyComputations")]
		private extern static int IMeasurementContainer_RemoveAll(System.IntPtr ipI);



		// COM interface property members

		public int NumMeasurements
		{
			get { return GetProperty(IMeasurementContainer_get_NumMeasurements); }
		}




		// COM interface methods

		public void Add(IMeasurement Measurement)
		{
			int hr;

			// A null measurement is passed as a zero pointer, so whether that is accepted is left
			// to the native call. An hr below zero is the COM failure range.
			if ((hr = IMeasurementContainer_Add(m_ip, (object)Measurement == null ? System.IntPtr.Zero : ((ComObjectRoot)Measurement).m_ip)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		public void Get(int lIndex, out IMeasurement Measurement)
		{
			int hr;

			System.IntPtr ip;

			// The index is passed through with no check, so any bounds rule is left to the native
			// side. A failing result becomes the COMException below.
			if ((hr = IMeasurementContainer_Get(m_ip, lIndex, out ip)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

			Measurement = GetInstance<IMeasurement>(ip);
		}

		public void Remove(int lIndex)
		{
			int hr;

			if ((hr = IMeasurementContainer_Remove(m_ip, lIndex)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		public void RemoveAll()
		{
			int hr;

			if ((hr = IMeasurementContainer_RemoveAll(m_ip)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}
	}
}
