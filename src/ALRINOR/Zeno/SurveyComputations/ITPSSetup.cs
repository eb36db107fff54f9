/*
 * Represents a native instrument setup with a station point, an orientation value, an instrument
 * height and a container of measurements, plus three compute calls that act on the native object.
 * Point is assigned by reference through a putref export carrying the point's raw pointer. Point
 * and Measurements both come back as wrapped objects through GetProperty. Every method hands m_ip
 * to an exported function and turns a negative HRESULT into a COMException. A setup offsets
 * wrapper converts to this type by querying the same native object.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("AC4B592C-6FCE-4C9C-A97A-F603671303A8")]

	public class ITPSSetup :
		ComObject<ITPSSetup>
	{
		// COM interface imports

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_putref_Point(System.IntPtr ipI, System.IntPtr ipSetupPoint);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_get_Point(System.IntPtr ipI, out System.IntPtr ipSetupPoint);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_put_Orientation(System.IntPtr ipI, double dOrientation);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_get_Orientation(System.IntPtr ipI, out double dOrientation);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_put_InstrumentHeight(System.IntPtr ipI, double dInstrumentHeight);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_get_InstrumentHeight(System.IntPtr ipI, out double dInstrumentHeight);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_get_Measurements(System.IntPtr ipI, out System.IntPtr ipMeasurements);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_ComputeOrientation(System.IntPtr ipI);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_ComputeTargetPoints(System.IntPtr ipI);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetup_ComputeTargetPoint(System.IntPtr ipI, System.IntPtr ipMeasurement);



		// COM interface property members

		public ALRINOR.Zeno.Geometry.IPoint Point
		{
			// A null point is sent as a zero pointer. Otherwise the point wrapper's raw interface
			// pointer m_ip is handed over through the putref export.
			set { SetProperty<ALRINOR.Zeno.Geometry.IPoint>(ITPSSetup_putref_Point, (object)value == null ? System.IntPtr.Zero : ((ComObjectRoot)(ALRINOR.Zeno.Geometry.IPoint)value).m_ip); }
			get { return GetProperty<ALRINOR.Zeno.Geometry.IPoint>(ITPSSetup_get_Point); }
		}

		public double Orientation
		{
			get { return GetProperty(ITPSSetup_get_Orientation); }
			set { SetProperty(ITPSSetup_put_Orientation, value); }
		}

		public double InstrumentHeight
		{
			get { return GetProperty(ITPSSetup_get_InstrumentHeight); }
			set { SetProperty(ITPSSetup_put_InstrumentHeight, value); }
		}

		public IMeasurementContainer Measurements
		{
			// This property is read-only, so measurements are changed through the returned
			// container rather than by replacing it.
			get { return GetProperty<IMeasurementContainer>(ITPSSetup_get_Measurements); }
		}




		// COM interface methods

		public void ComputeOrientation()
		{
			int hr;

			// This call takes no arguments, so any data it uses has to be set on the setup
			// beforehand.
			if ((hr = ITPSSetup_ComputeOrientation(m_ip)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		public void ComputeTargetPoints()
		{
			int hr;

			if ((hr = ITPSSetup_ComputeTargetPoints(m_ip)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		public void ComputeTargetPoint(ITPSMeasurement Measurement)
		{
			int hr;

			// A null measurement is forwarded as a zero pointer, and nothing here checks how the
			// native call handles it.
			if ((hr = ITPSSetup_ComputeTargetPoint(m_ip, (object)Measurement == null ? System.IntPtr.Zero : ((ComObjectRoot)Measurement).m_ip)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		// Implicit interface conversion support

		public static implicit operator ITPSSetup(ITPSSetupOffsets i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSSetup>();

			return null;
		}
	}
}
