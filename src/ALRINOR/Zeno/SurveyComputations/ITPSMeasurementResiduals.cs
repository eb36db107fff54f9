/*
 * Declares a type with a fixed Guid that adds nothing to ComObject of itself.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("52617047-3503-4954-BD08-C9FB1C08CACE")]

	public class ITPSMeasurementResiduals :
		ComObject<ITPSMeasurementResiduals>
	{
	}
}
