/*
 * Wraps a native square-unit scalar reference and converts between it and IPersistStream or
 * IScalarReference by asking the native object for the requested interface; a null source gives
 * null without calling into native code.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("024941E0-F288-425D-9227-36FFA4F754C9")]
    public class IScalarReferenceSquare : ComObject<IScalarReferenceSquare>
    {
        #region Public Operators
		public static explicit operator IScalarReferenceSquare(IPersistStream i)
		{
			return i == null ? null : i.QueryInterface<IScalarReferenceSquare>();
		}
		public static explicit operator IPersistStream(IScalarReferenceSquare i)
		{
			return i == null ? null : i.QueryInterface<IPersistStream>();
		}
		/// <summary>
		/// A null source gives null; otherwise the native object is asked for this interface.
		/// </summary>
		public static explicit operator IScalarReferenceSquare(IScalarReference i)
		{
			// The cast to ComObjectRoot selects the root QueryInterface rather than any derived
			// one.
			return i == null ? null : ((ComObjectRoot)i).QueryInterface<IScalarReferenceSquare>();
		}
        #endregion Public Operators
    }
}
