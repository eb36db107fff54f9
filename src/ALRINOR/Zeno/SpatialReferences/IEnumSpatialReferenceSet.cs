using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	#region class IEnumSpatialReferenceSet
	/// <summary>
	/// Walks the subsets of a spatial reference set one at a time through Next and Reset.
	/// </summary>
	[Guid("1AF44481-BD61-4ECE-A2E1-7F0A3A2D077B")]
	public class IEnumSpatialReferenceSet :
		ComObject<IEnumSpatialReferenceSet>
	{
		#region InnerUsing
		// Import of Reset method
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IEnumSpatialReferenceSet_Reset(IntPtr ipI);

		// Import of Next method
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IEnumSpatialReferenceSet_Next(IntPtr ipI, out IntPtr ipSpatialRefSet);

		#endregion

        #region Methods

        /// <summary>
        /// Should be called when a new enumeration should be started with calling "Next" again.
        /// </summary>
        public void Reset()
		{
			// Resets the cursor so the next Next call starts again from the first set.
			int hr = IEnumSpatialReferenceSet_Reset(m_ip);

			if (hr < 0)
			{
				throw new COMException("Failed to call method.", hr);
			}
		}


        /// <summary>
        /// This method gets the next spatial reference set of an ongoing enumeration.
        /// </summary>
        /// <remarks>If the last spatial reference has been returned, this call will throw an E_FAIL exception to
        /// indicate that the enumeration has reached its end. In this case you can call 'Reset' and go on with the
        /// enumeration.</remarks>
        /// <returns><see cref="ISpatialReferenceSet"/> object.</returns>
        public ISpatialReferenceSet Next()
		{
			IntPtr ip;

			// The end of the enumeration is reported as a failing HRESULT, so reaching the end
			// throws instead of returning null.
			int hr = IEnumSpatialReferenceSet_Next(m_ip, out ip);

			if (hr < 0)
			{
				// After this exception, Reset must be called before enumerating again.
				throw new COMException("Failed to call method.", hr);
			}

			return GetInstance<ISpatialReferenceSet>(ip);
		}

        #endregion
	}
	#endregion
}
