/*
 * Wraps a native scalar reference base, the root that groups related scalar references, and
 * exposes its name, abbreviation, code and description through native getters. GetScalarReferences
 * returns an IEnumScalarReference over the references built on this base, which callers can Reset
 * and step through with Next. Each IScalarReference reached that way points back to a base through
 * its Base property.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("B1237C79-0EA3-4A62-AD70-B0888A133B4F")]
    public class IScalarReferenceBase : ComObject<IScalarReferenceBase>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceBase_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strName);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceBase_get_Code(IntPtr ipI, out Int32 lCode);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceBase_get_Description(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strDescription);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceBase_get_Abbreviation(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strAbbreviation);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceBase_GetScalarReferences(IntPtr ipI, out IntPtr ipScalarRefs);
        #endregion Imports

        #region Properties
        /// <summary>
        /// Returns the abbreviation 
        /// </summary>
        public string Abbreviation
        {
            get
            {
                return base.GetProperty(IScalarReferenceBase_get_Abbreviation);
            }
        }

        /// <summary>
        /// Returns the code 
        /// </summary>
        public Int32 Code
        {
            get
            {
                return base.GetProperty(IScalarReferenceBase_get_Code);
            }
        }

        /// <summary>
        /// Returns the description 
        /// </summary>
        public string Description
        {
            get
            {
                return base.GetProperty(IScalarReferenceBase_get_Description);
            }
        }

        /// <summary>
        /// Returns the name 
        /// </summary>
        public string Name
        {
            get
            {
                return base.GetProperty(IScalarReferenceBase_get_Name);
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// This method returns all the scalar refs based on this base 
        /// </summary>
        public IEnumScalarReference GetScalarReferences()
        {
            // The enumerator is produced by a native getter and wrapped by the generic GetProperty
            // overload, the same route that IScalarReference.Base takes in the other direction.
            // Each call asks the native side again instead of reusing an earlier enumerator.
            return base.GetProperty<IEnumScalarReference>(IScalarReferenceBase_GetScalarReferences);
        }

        #endregion Methods
    }
}
