/*
 * Managed view of a native measurement that adds no members of its own and inherits Target and
 * Active. The TPS measurement, offsets and residuals wrappers convert to it by querying the same
 * native object.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("C546E6E1-9133-4FF5-A1C9-90D72DE3693F")]

	public class IMeasurement : _IMeasurement
	{

		// Property and Method List

		//   Target
		//   Active

		// Implicit interface conversion support

		public static implicit operator IMeasurement(ITPSMeasurement i)
		{
			// A null source yields null instead of querying through a missing pointer.
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<IMeasurement>();

			return null;
		}

		public static implicit operator IMeasurement(ITPSMeasurementOffsets i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<IMeasurement>();

			return null;
		}

		public static implicit operator IMeasurement(ITPSMeasurementResiduals i)
		{
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<IMeasurement>();

			return null;
		}
	}
}
