/*
 * Base for the target wrappers, supplying the Point reference that ITarget and ITPSTarget inherit.
 * Setting it sends the point's raw pointer through a putref export, and reading it wraps the
 * returned pointer via GetProperty.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("5D893B1F-BA6E-4D9E-BEE3-8D9B539F5781")]

	public class _ITarget :
		ComObject<ITarget>
	{
		// COM interface imports


		[DllImport("SurveyComputations")]
		private extern static int ITarget_putref_Point(System.IntPtr ipI, System.IntPtr ipTgtPoint);

		[DllImport("SurveyComputations")]
		private extern static int ITarget_get_Point(System.IntPtr ipI, out System.IntPtr ipTgtPoint);



		// COM interface property members  

		public ALRINOR.Zeno.Geometry.IPoint Point
		{
			// A null point becomes a zero pointer.
			set { SetProperty<ALRINOR.Zeno.Geometry.IPoint>(ITarget_putref_Point, (object)value == null ? System.IntPtr.Zero : ((ComObjectRoot)(ALRINOR.Zeno.Geometry.IPoint)value).m_ip); }
			get { return GetProperty<ALRINOR.Zeno.Geometry.IPoint>(ITarget_get_Point); }
		}
	}


}
