/*
 * Wraps the angular view of a native scalar reference, adding only the Cycle value read through a
 * native getter. The same object can be reached from IPersistStream or IScalarReference through
 * QueryInterface.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("5684A2A7-A3CA-4D62-BA75-1E31BB1A0EEC")]
    public class IScalarReferenceAngular : ComObject<IScalarReferenceAngular>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceAngular_get_Cycle(IntPtr ipI, out double dCycle);
        #endregion Imports

        #region Public Operators
		public static explicit operator IScalarReferenceAngular(IPersistStream i)
		{
			return i == null ? null : i.QueryInterface<IScalarReferenceAngular>();
		}
		public static explicit operator IPersistStream(IScalarReferenceAngular i)
		{
			return i == null ? null : i.QueryInterface<IPersistStream>();
		}
		/// <summary>
		/// Converts from the general IScalarReference by calling QueryInterface through the
		/// ComObjectRoot view of i; a null source gives null.
		/// </summary>
		public static explicit operator IScalarReferenceAngular(IScalarReference i)
		{
			return i == null ? null : ((ComObjectRoot)i).QueryInterface<IScalarReferenceAngular>();
		}
        #endregion Public Operators
        #region Properties
        /// <summary>
        /// Returns the cycle 
        /// </summary>
        public double Cycle
        {
            get
            {
                // Cycle is returned as the raw double from the native side, with no conversion in
                // managed code.
                return base.GetProperty(IScalarReferenceAngular_get_Cycle);
            }
        }
        #endregion Properties
    }
}
