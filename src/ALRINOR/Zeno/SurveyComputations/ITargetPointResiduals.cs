/*
 * Stores X, Y and Z residual values on a native target object. They can be reached singly through
 * properties or together through SetResiduals and GetResiduals. Each property hands the held
 * pointer m_ip to the matching exported getter or setter via GetProperty or SetProperty. The
 * paired methods make one native call and throw a COMException for a negative HRESULT. A TPS
 * target wrapper converts to this interface by querying the same underlying object.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("B9A719A9-7BDC-4DF7-A0A1-DDAA96F714D9")]

	public class ITargetPointResiduals :
		ComObject<ITargetPointResiduals>
	{
		// COM interface imports

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_put_ResidualX(System.IntPtr ipI, double dResidualX);

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_get_ResidualX(System.IntPtr ipI, out double dResidualX);

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_put_ResidualY(System.IntPtr ipI, double dResidualY);

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_get_ResidualY(System.IntPtr ipI, out double dResidualY);

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_put_ResidualZ(System.IntPtr ipI, double dResidualZ);

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_get_ResidualZ(System.IntPtr ipI, out double dResidualZ);

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_SetResiduals(System.IntPtr ipI, double dResidualX, double dResidualY, double dResidualZ);

		[DllImport("SurveyComputations")]
		private extern static int ITargetPointResiduals_GetResiduals(System.IntPtr ipI, out double dResidualX, out double dResidualY, out double dResidualZ);



		// COM interface property members

		public double ResidualX
		{
			get { return GetProperty(ITargetPointResiduals_get_ResidualX); }
			set { SetProperty(ITargetPointResiduals_put_ResidualX, value); }
		}

		public double ResidualY
		{
			get { return GetProperty(ITargetPointResiduals_get_ResidualY); }
			set { SetProperty(ITargetPointResiduals_put_ResidualY, value); }
		}

		public double ResidualZ
		{
			get { return GetProperty(ITargetPointResiduals_get_ResidualZ); }
			set { SetProperty(ITargetPointResiduals_put_ResidualZ, value); }
		}



		// COM interface methods

		public void SetResiduals(double dResidualX, double dResidualY, double dResidualZ)
		{
			int hr;

			// Writes all three residuals in a single native call, with no check on the values
			// here.
			if ((hr = ITargetPointResiduals_SetResiduals(m_ip, dResidualX, dResidualY, dResidualZ)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		public void GetResiduals(out double dResidualX, out double dResidualY, out double dResidualZ)
		{
			int hr;

			// The outputs come back in X, Y, Z order. A result below zero, the COM failure range,
			// becomes a COMException with that code.
			if ((hr = ITargetPointResiduals_GetResiduals(m_ip, out dResidualX, out dResidualY, out dResidualZ)) < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		// Implicit interface conversion support

		public static implicit operator ITargetPointResiduals(ITPSTarget i)
		{
			// Null yields null. Otherwise the same native object is queried for this interface.
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITargetPointResiduals>();

			return null;
		}
	}
}
