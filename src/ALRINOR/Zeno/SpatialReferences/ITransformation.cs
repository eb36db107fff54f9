/*
 * Gives the transformation wrapper its public conversions: implicitly from IDatumTransformation
 * and explicitly from IHelmertTransformation2D. Both use QueryInterface and map a null source to
 * null; all members come from _ITransformation.
 */
using System.Runtime.InteropServices;
using System;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("4E18829D-9183-43E0-ADC2-F99E1DE6C8AA")]
    public class ITransformation : _ITransformation
    {
        #region Public Operators
		public static implicit operator ITransformation(IDatumTransformation i)
		{
			return i == null ? null : i.QueryInterface<ITransformation>();
		}
		public static explicit operator ITransformation(IHelmertTransformation2D i)
		{
			return i == null ? null : ((ComObjectRoot)i).QueryInterface<ITransformation>();
		}
        #endregion Public Operators
    }
}
