using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("79FB7F10-5BFF-457B-90C7-45A3EAD738D1")]

	public class ITarget : _ITarget
	{


		// Property and Method List

		//   Point

		// Implicit interface conversion support

		public static implicit operator ITarget(ITPSTarget i)
		{
			// The cast is checked against null first so a null source converts to null instead of
			// calling QueryInterface on nothing.
			if ((object)i != null)
				return ((ComObjectRoot)i).QueryInterface<ITarget>();

			return null;
		}
	}
}
