/*
 * Base for the measurement wrappers. It supplies the Target reference and the Active flag that
 * IMeasurement and ITPSMeasurement both inherit, each forwarded to an exported accessor through
 * GetProperty or SetProperty.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("ECFB80B2-9C12-4F5E-8CA3-739B3FF980C2")]

	public class _IMeasurement :
		ComObject<IMeasurement>
	{
		// COM interface imports


		[DllImport("SurveyComputations")]
		private extern static int IMeasurement_putref_Target(System.IntPtr ipI, System.IntPtr ipTarget);

		[DllImport("SurveyComputations")]
		private extern static int IMeasurement_get_Target(System.IntPtr ipI, out System.IntPtr ipTarget);

		/// <summary>
		/// Boolean is marshalled by default as a four-byte Win32 BOOL in both directions.
		/// </summary>
		[DllImport("SurveyComputations")]
		private extern static int IMeasurement_put_Active(System.IntPtr ipI, Boolean bActive);

		[DllImport("SurveyComputations")]
		private extern static int IMeasurement_get_Active(System.IntPtr ipI, out Boolean bActive);



		// COM interface property members  

		public ITarget Target
		{
			// A null target is passed as a zero pointer. Otherwise the target wrapper's raw
			// pointer goes through the putref export.
			set { SetProperty<ITarget>(IMeasurement_putref_Target, (object)value == null ? System.IntPtr.Zero : ((ComObjectRoot)(ITarget)value).m_ip); }
			get { return GetProperty<ITarget>(IMeasurement_get_Target); }
		}

		public Boolean Active
		{
			get { return GetProperty(IMeasurement_get_Active); }
			set { SetProperty(IMeasurement_put_Active, value); }
		}
	}


}
