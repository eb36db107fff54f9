/*
 * Holds three offset values on a native measurement object: left, along and height. They can be
 * reached singly through properties or together through SetOffsets and GetOffsets. Each property
 * call hands the held pointer to the matching exported function via GetProperty or SetProperty.
 * The paired methods make one native call and raise a COMException for a negative HRESULT.
 * Implicit operators let a generic measurement, TPS measurement or residuals wrapper be
 * reinterpreted as this interface by querying the same underlying object.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("057F009F-798C-4FA6-946A-2445EC46A243")]

	public class ITPSMeasurementOffsets :
		ComObject<ITPSMeasurementOffsets>
	{
		// COM interface imports

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_put_OffsetLeft(System.IntPtr ipI, double dOffsetLeft);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_get_OffsetLeft(System.IntPtr ipI, out double dOffsetLeft);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_put_OffsetAlong(System.IntPtr ipI, double dOffsetAlong);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_get_OffsetAlong(System.IntPtr ipI, out double dOffsetAlong);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_put_OffsetHeight(System.IntPtr ipI, double dOffsetHeight);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_get_OffsetHeight(System.IntPtr ipI, out double dOffsetHeight);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_SetOffsets(System.IntPtr ipI, double dLeft, double dAlong, double dHeight);

		[DllImport("SurveyComputations")]
		private extern static int ITPSMeasurementOffsets_GetOffsets(System.IntPtr ipI, out double dLeft, out double dAlong, out double dHeight);



		// COM interface property members

		public double OffsetLeft
		{
			get { return GetProperty(ITPSMeasurementOffsets_get_OffsetLeft); }
			set { SetProperty(ITPSMeasurementOffsets_put_OffsetLeft, value); }
		}

		public double OffsetAlong
		{
			get { return GetProperty(ITPSMeasurementOffsets_get_OffsetAlong); }
			set { SetProperty(ITPSMeasurementOffsets_put_OffsetAlong, value); }
		}

		public double OffsetHeight
		{
			get { return GetProperty(ITPSMeasurementOffsets_get_OffsetHeight); }
			set { SetProperty(ITPSMeasurementOffsets_put_OffsetHeight, value); }
		}



		// COM interface methods

		public void SetOffsets(double dLeft, double dAlong, double dHeight)
		{
			// All three values go in one native call instead of three, in left, along, height
			// order to match the import.
			int hr;

			if ((hr = ITPSMeasurementOffsets_SetOffsets(m_ip, dLeft, dAlong, dHeight)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		public void GetOffsets(out double dLeft, out double dAlong, out double dHeight)
		{
			int hr;

			// The three outputs come straight from the native call in left, along, height order. A
			// failure code below zero becomes a COMException carrying that code.
			if ((hr = ITPSMeasurementOffsets_GetOffsets(m_ip, out dLeft, out dAlong, out dHeight)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		// Implicit interface conversion support

		public static implicit operator ITPSMeasurementOffsets(IMeasurement i)
		{
			// A null wrapper converts to null without touching native code. A non-null one is
			// queried for this interface on the same object.
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSMeasurementOffsets>();

			return null;
		}

		public static implicit operator ITPSMeasurementOffsets(ITPSMeasurement i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSMeasurementOffsets>();

			return null;
		}

		public static implicit operator ITPSMeasurementOffsets(ITPSMeasurementResiduals i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSMeasurementOffsets>();

			return null;
		}
	}
}
