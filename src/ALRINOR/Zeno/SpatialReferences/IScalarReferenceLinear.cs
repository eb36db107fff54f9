/*
 * Wraps the linear view of a native scalar reference. It adds no members of its own and only
 * offers conversions to and from IPersistStream and from IScalarReference, each through
 * QueryInterface with a null source giving null.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("AD4A1634-F551-423B-951A-4AD415FDD79F")]
    public class IScalarReferenceLinear : ComObject<IScalarReferenceLinear>
    {
        #region Public Operators
		public static explicit operator IScalarReferenceLinear(IPersistStream i)
		{
			return i == null ? null : i.QueryInterface<IScalarReferenceLinear>();
		}
		public static explicit operator IPersistStream(IScalarReferenceLinear i)
		{
			return i == null ? null : i.QueryInterface<IPersistStream>();
		}
		public static explicit operator IScalarReferenceLinear(IScalarReference i)
		{
			return i == null ? null : ((ComObjectRoot)i).QueryInterface<IScalarReferenceLinear>();
		}
        #endregion Public Operators
    }
}
