/*
 * Carries X, Y and Z offset values for a native setup object. They can be set one at a time
 * through properties or all at once through SetOffsets and GetOffsets. Properties route through
 * GetProperty and SetProperty with the matching exported accessor. The paired methods each make a
 * single native call and raise a COMException carrying the HRESULT when it is negative. The only
 * conversion is from a setup wrapper, done by querying the same native object for this interface.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("7936E26D-F6C3-4A17-9949-B1D5BEF38D98")]

	public class ITPSSetupOffsets :
		ComObject<ITPSSetupOffsets>
	{
		// COM interface imports

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_put_OffsetX(System.IntPtr ipI, double dOffsetX);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_get_OffsetX(System.IntPtr ipI, out double dOffsetX);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_put_OffsetY(System.IntPtr ipI, double dOffsetY);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_get_OffsetY(System.IntPtr ipI, out double dOffsetY);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_put_OffsetZ(System.IntPtr ipI, double dOffsetZ);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_get_OffsetZ(System.IntPtr ipI, out double dOffsetZ);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_SetOffsets(System.IntPtr ipI, double dOffsetX, double dOffsetY, double dOffsetZ);

		[DllImport("SurveyComputations")]
		private extern static int ITPSSetupOffsets_GetOffsets(System.IntPtr ipI, out double dOffsetX, out double dOffsetY, out double dOffsetZ);



		// COM interface property members

		public double OffsetX
		{
			get { return GetProperty(ITPSSetupOffsets_get_OffsetX); }
			set { SetProperty(ITPSSetupOffsets_put_OffsetX, value); }
		}

		public double OffsetY
		{
			get { return GetProperty(ITPSSetupOffsets_get_OffsetY); }
			set { SetProperty(ITPSSetupOffsets_put_OffsetY, value); }
		}

		public double OffsetZ
		{
			get { return GetProperty(ITPSSetupOffsets_get_OffsetZ); }
			set { SetProperty(ITPSSetupOffsets_put_OffsetZ, value); }
		}



		// COM interface methods

		public void SetOffsets(double dOffsetX, double dOffsetY, double dOffsetZ)
		{
			int hr;

			// Sets all three values in one native call instead of three property writes. A result
			// below zero raises a COMException.
			if ((hr = ITPSSetupOffsets_SetOffsets(m_ip, dOffsetX, dOffsetY, dOffsetZ)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		public void GetOffsets(out double dOffsetX, out double dOffsetY, out double dOffsetZ)
		{
			int hr;

			// The outputs arrive in X, Y, Z order directly from the native call.
			if ((hr = ITPSSetupOffsets_GetOffsets(m_ip, out dOffsetX, out dOffsetY, out dOffsetZ)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		// Implicit interface conversion support

		public static implicit operator ITPSSetupOffsets(ITPSSetup i)
		{
			// Null stays null. A non-null setup is queried for this interface.
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSSetupOffsets>();

			return null;
		}
	}
}
