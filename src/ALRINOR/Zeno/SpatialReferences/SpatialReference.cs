using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
    /// <summary>
    /// This interface provides access to all Methods and properties to control a <see cref="ISpatialReference"/>.
    /// </summary>
	[Guid("4CAB61D9-B67B-4EC0-9452-9B35E716F432")]
	public class _ISpatialReference :
		ComObject<ISpatialReference>
	{
		#region InnerUsing
		// Import of Name property (write access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ISpatialReference_put_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strName);

		// Import of Name property (read access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ISpatialReference_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out String strName);

		// Import of Code property (read only)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ISpatialReference_get_Code(IntPtr ipI, out Int32 lCode);

		// Import of Datum property (read only)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ISpatialReference_get_Datum(IntPtr ipI, out IntPtr ipDatum);

		// Import of ZUnit property (read only)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ISpatialReference_get_ZUnit(IntPtr ipI, out IntPtr ipScalarRef);

		// Import of XYUnit property (read only)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ISpatialReference_get_XYUnit(IntPtr ipI, out IntPtr ipScalarRef);

		// Import of Project method
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ISpatialReference_Project(IntPtr ipI, Int32 eInPtsType, Int32 eOutPtsType, IntPtr ipSpatialRef, IntPtr ipDatumTrf, IntPtr saInXYZ, IntPtr saOutXYZ);
		#endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the SpatialRef
        /// </summary>
        public String Name
		{
			// The name crosses as a BSTR; null handling is left to SetProperty and the native
			// setter.
			set { SetProperty(new dlgSetStringProperty(ISpatialReference_put_Name), value); }
			// The string is copied back from a native BSTR on every read.
			get { return GetProperty(new dlgGetStringProperty(ISpatialReference_get_Name)); }
		}
        /// <summary>
        /// Gets the Code of the SpatialRef,to be valid first  the SpatialRef  has to be register
        /// </summary>
        public Int32 Code
		{
			// The code is only meaningful after registration, so an unregistered reference may
			// return a value that identifies nothing.
			get { return GetProperty(new dlgGetIntProperty(ISpatialReference_get_Code)); }
		}
        /// <summary>
        /// Gets the Datum of the SpatialRef
        /// </summary>
        public IDatum Datum
		{
			// Every read asks native code for the datum and wraps the returned pointer in a new
			// managed object.
			get { return GetProperty<IDatum>(new dlgGetInterfaceProperty(ISpatialReference_get_Datum)); }
		}

        /// <summary>
        /// Gets the ZUnit of the SpatialRef
        /// </summary>
        public IScalarReference ZUnit
		{
			// Height unit and plane unit are separate references and may differ.
			get { return GetProperty<IScalarReference>(new dlgGetInterfaceProperty(ISpatialReference_get_ZUnit)); }
		}
        /// <summary>
        /// Gets the XYUnit of the SpatialRef
        /// </summary>
        public IScalarReference XYUnit
		{
			// Read fresh from native code on each call, like ZUnit.
			get { return GetProperty<IScalarReference>(new dlgGetInterfaceProperty(ISpatialReference_get_XYUnit)); }
		}

        #endregion

        #region Methods

        /// <summary>
        /// Projects the points in arrInXYZ from this spatial reference into SpatialRef; DatumTrf may be null.
        /// </summary>
        public void Project(alrinorPointType InPtsType, alrinorPointType OutPtsType, ISpatialReference SpatialRef, IDatumTransformation DatumTrf, double[] arrInXYZ, double[] arrOutXYZ)
        {
            int ____hr = 0;
            IntPtr ____pInArray = IntPtr.Zero;
            IntPtr ____pOutArray = IntPtr.Zero;
            try
            {
                ____pInArray = SafeArray.Marshal<double>(ref arrInXYZ);
                ____pOutArray = SafeArray.Marshal<double>(ref arrOutXYZ);
                ____hr = ISpatialReference_Project(m_ip, (int)InPtsType, (int)OutPtsType, SpatialRef.m_ip, (DatumTrf == null ? IntPtr.Zero : DatumTrf.m_ip), ____pInArray, ____pOutArray);
                if (____hr >= 0)
                {
                    SafeArray.Marshal<double>(ref ____pOutArray, ref arrOutXYZ);
                }
            }
            finally
            {
                if (____pInArray != IntPtr.Zero)
                {
                    SafeArray.Free(____pInArray);
                }
                if (____pOutArray != IntPtr.Zero)
                {
                    SafeArray.Free(____pOutArray);
                }
            }
            if (____hr < 0)
            {
                throw new COMException("Method call failed", ____hr);
            }
        }

        #endregion
	}
    /// <summary>
    /// This interface provides access to several methods and properties to control (simple, projected, grid or compound) spatial reference.
    /// </summary>
    [Guid("50793202-25CC-4D86-B925-F6502169B059")]
    public class ISpatialReference :
	_ISpatialReference
    {

        #region COM object operator

        /// <summary>
        /// Explicit operator to cast an object of type 'IClone' to an object of type 'ISpatialReference'.
        /// </summary>
        /// <param name="i">An instance of type 'IClone'.</param>
        /// <returns>An instance of type 'ISpatialReference'.</returns>
        public static explicit operator ISpatialReference(IClone i)
        {
            // A clone result is re-queried for ISpatialReference; null passes through unchanged.
            return (i == null) ? null : i.QueryInterface<ISpatialReference>();
        }


        /// <summary>
        /// Explicit operator to cast an object of type 'ISpatialReference' to an object of type 'IClone'.
        /// </summary>
        /// <param name="i">An instance of type 'ISpatialReference'.</param>
        /// <returns>An instance of type 'IClone'.</returns>
        public static explicit operator IClone(ISpatialReference i)
        {
            // Cloning goes through this cast, which queries the same native object for IClone.
            return (i == null) ? null : i.QueryInterface<IClone>();
        }

        /// <summary>
        /// Explicit operator to cast an object of type 'IPersistStream' to an object of type 'ISpatialReference'.
        /// </summary>
        /// <param name="i">An instance of type 'IPersistStream'.</param>
        /// <returns>An instance of type 'ISpatialReference'.</returns>
        public static explicit operator ISpatialReference(IPersistStream i)
        {
            // Lets an object restored from a stream be used as a spatial reference; null passes
            // through.
            return (i == null) ? null : i.QueryInterface<ISpatialReference>();
        }


        /// <summary>
        /// Explicit operator to cast an object of type 'ISpatialReference' to an object of type 'IPersistStream'.
        /// </summary>
        /// <param name="i">An instance of type 'ISpatialReference'.</param>
        /// <returns>An instance of type 'IPersistStream'.</returns>
        public static explicit operator IPersistStream(ISpatialReference i)
        {
            // Persistence uses the IPersistStream view of the same native object.
            return (i == null) ? null : i.QueryInterface<IPersistStream>();
        }

        /// <summary>
        /// Implicit operator to cast an object of type 'IProjectedCoordinateSystem' to an object of type 'ISpatialReference'.
        /// </summary>
        /// <param name="i">An instance of type 'IProjectedCoordinateSystem'.</param>
        /// <returns>An instance of type 'ISpatialReference'.</returns>
        public static implicit operator ISpatialReference(IProjectedCoordinateSystem i)
        {
            // This cast is implicit, so a projected system converts silently wherever an
            // ISpatialReference is expected.
            return (i == null) ? null : i.QueryInterface<ISpatialReference>();
        }
        /// <summary>
        /// Implicit operator to cast an object of type 'IGeographicCoordinateSystem' to an object of type 'ISpatialReference'.
        /// </summary>
        /// <param name="i">An instance of type 'IGeographicCoordinateSystem'.</param>
        /// <returns>An instance of type 'ISpatialReference'.</returns>
        public static implicit operator ISpatialReference(IGeographicCoordinateSystem i)
        {
            // Also implicit; a geographic system converts silently, and a failed query surfaces at
            // the point of use.
            return (i == null) ? null : i.QueryInterface<ISpatialReference>();
        }
        #endregion

    }
}
