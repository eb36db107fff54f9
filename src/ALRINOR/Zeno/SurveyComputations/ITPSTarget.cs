/*
 * Adds a prism height value to the target members inherited from _ITarget and reads and writes it
 * through the exported accessors. A generic target or a residuals wrapper can be reinterpreted as
 * this type by querying the same native object.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("4ECF451D-FC41-4D7A-834F-4116B6A30D8D")]

	public class ITPSTarget :
		_ITarget
	{
		// COM interface imports

		[DllImport("SurveyComputations")]
		private extern static int ITPSTarget_put_PrismHeight(System.IntPtr ipI, double dPrismHeight);

		[DllImport("SurveyComputations")]
		private extern static int ITPSTarget_get_PrismHeight(System.IntPtr ipI, out double dPrismHeight);



		// COM interface property members

		public double PrismHeight
		{
			get { return GetProperty(ITPSTarget_get_PrismHeight); }
			set { SetProperty(ITPSTarget_put_PrismHeight, value); }
		}

		// Implicit interface conversion support

		public static implicit operator ITPSTarget(ITarget i)
		{
			// Null converts to null without any native query.
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSTarget>();

			return null;
		}

		public static implicit operator ITPSTarget(ITargetPointResiduals i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITPSTarget>();

			return null;
		}
	}
}
