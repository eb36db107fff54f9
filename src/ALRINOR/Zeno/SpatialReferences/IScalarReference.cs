/*
 * Wraps a native scalar reference: a unit described by name, abbreviation, code, description,
 * offset and conversion factor, and linked to the IScalarReferenceBase it belongs to. Each
 * property reads its value by passing a native SpatialReferences getter to the base GetProperty
 * helper. Convert asks the native side to turn a value in this unit into a value in another
 * IScalarReference. Explicit conversions move between this wrapper and the IPersistStream,
 * IScalarReferenceLinear and IScalarReferenceAngular views of the same native object through
 * QueryInterface.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("0F91AB70-32CD-46EE-82E0-99148A4776BD")]
    public class IScalarReference : ComObject<IScalarReference>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strName);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_get_Code(IntPtr ipI, out Int32 lCode);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_get_Abbreviation(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strAbbreviation);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_get_Description(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strDescription);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_get_Base(IntPtr ipI, out IntPtr ipBase);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_get_Offset(IntPtr ipI, out double dOffset);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_get_ConversionFactor(IntPtr ipI, out double dConversionFactor);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReference_Convert(IntPtr ipI, double dSrcValue, IntPtr ipTgtUnit, out double dTgtValue);
        #endregion Imports

        #region Public Operators
		/// <summary>
		/// Every conversion here returns null for a null source. Otherwise it queries the same
		/// native COM object for the target interface, so source and result refer to one underlying
		/// object.
		/// </summary>
		public static explicit operator IScalarReference(IPersistStream i)
		{
			return i == null ? null : i.QueryInterface<IScalarReference>();
		}
		public static explicit operator IPersistStream(IScalarReference i)
		{
			return i == null ? null : i.QueryInterface<IPersistStream>();
		}
		public static explicit operator IScalarReference(IScalarReferenceLinear i)
		{
			return i == null ? null : i.QueryInterface<IScalarReference>();
		}
		public static explicit operator IScalarReference(IScalarReferenceAngular i)
		{
			return i == null ? null : i.QueryInterface<IScalarReference>();
		}
        #endregion Public Operators
        #region Properties
        /// <summary>
        /// Returns the name 
        /// </summary>
        public string Name
        {
            get
            {
                return base.GetProperty(IScalarReference_get_Name);
            }
        }

        /// <summary>
        /// Returns the abbreviation 
        /// </summary>
        public string Abbreviation
        {
            get
            {
                return base.GetProperty(IScalarReference_get_Abbreviation);
            }
        }

        /// <summary>
        /// Returns the base 
        /// </summary>
        public IScalarReferenceBase Base
        {
            // Base is read as an interface pointer and wrapped as an IScalarReferenceBase by the
            // generic GetProperty overload. This leads back to the group this reference belongs
            // to, which can list its members through GetScalarReferences.
            get
            {
                return base.GetProperty<IScalarReferenceBase>(IScalarReference_get_Base);
            }
        }

        /// <summary>
        /// Returns the code 
        /// </summary>
        public Int32 Code
        {
            get
            {
                return base.GetProperty(IScalarReference_get_Code);
            }
        }

        /// <summary>
        /// Returns the conversion factor 
        /// </summary>
        public double ConversionFactor
        {
            // Offset and ConversionFactor are only reported here. Convert does not read them in
            // managed code and leaves the arithmetic to the native side.
            get
            {
                return base.GetProperty(IScalarReference_get_ConversionFactor);
            }
        }

        /// <summary>
        /// Returns the description 
        /// </summary>
        public string Description
        {
            get
            {
                return base.GetProperty(IScalarReference_get_Description);
            }
        }

        /// <summary>
        /// Returns the offset 
        /// </summary>
        public double Offset
        {
            get
            {
                return base.GetProperty(IScalarReference_get_Offset);
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// This method converts a value of this unit to a value of another unit 
        /// </summary>
        public double Convert(double SrcValue, IScalarReference TgtUnit)
        {
            double TgtValue;
            // Only the native pointer of TgtUnit is passed, so a null target fails with a
            // NullReferenceException before the native call. On a negative HRESULT the out value
            // is discarded and a COMException is thrown.
            Int32 hr = IScalarReference_Convert(this.m_ip, SrcValue, TgtUnit.m_ip, out TgtValue);
            if (hr < 0)
            {
                throw new COMException("Method call failed", hr);
            }

            return TgtValue;
        }

        #endregion Methods
    }
}
