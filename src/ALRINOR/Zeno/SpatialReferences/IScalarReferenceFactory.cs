/*
 * Produces scalar reference objects from the native SpatialReferences library. It can look up a
 * reference or its base by an Int32 type code, parse a reference from a string, and write a
 * reference out as a string. Each method calls one native export with the wrapped pointer m_ip and
 * throws a COMException on a negative HRESULT. Object results are wrapped through GetInstance.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("504951AC-21B4-40F5-ADFB-9E35609B5554")]
    public class IScalarReferenceFactory : ComObject<IScalarReferenceFactory>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceFactory_GetScalarReferenceBase(IntPtr ipI, Int32 lType, out IntPtr ipScalarRef);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceFactory_GetScalarReferenceByType(IntPtr ipI, Int32 lType, out IntPtr ipScalarRef);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceFactory_CreateScalarReferenceFromString(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strFromString, out IntPtr ipScalarRef);
        [DllImport("SpatialReferences")]
        private static extern int IScalarReferenceFactory_SaveScalarReferenceToString(IntPtr ipI, IntPtr pScalarRef, [MarshalAs(UnmanagedType.BStr)]out string strToString);
        #endregion Imports

        #region Methods

        /// <summary>
        /// This method creates a scalar reference from a string 
        /// </summary>
        public IScalarReference CreateScalarReferenceFromString(string strFromString)
        {
            IntPtr ipScalarRef;
            Int32 hr = IScalarReferenceFactory_CreateScalarReferenceFromString(this.m_ip, strFromString, out ipScalarRef);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            return ComObject<IScalarReferenceFactory>.GetInstance<IScalarReference>(ipScalarRef);
        }

        /// <summary>
        /// This method returns the scalar reference base 
        /// </summary>
        public IScalarReferenceBase GetScalarReferenceBase(Int32 Type)
        {
            IntPtr ipScalarRef;
            // Although the local is named ipScalarRef, the pointer is wrapped as an
            // IScalarReferenceBase, the group from which GetScalarReferences can list member
            // references.
            Int32 hr = IScalarReferenceFactory_GetScalarReferenceBase(this.m_ip, Type, out ipScalarRef);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            return ComObject<IScalarReferenceFactory>.GetInstance<IScalarReferenceBase>(ipScalarRef);
        }

        /// <summary>
        /// This method returns the scalar reference of this type 
        /// </summary>
        public IScalarReference GetScalarReferenceByType(Int32 Type)
        {
            IntPtr ipScalarRef;
            // Type is forwarded unchecked as an Int32. Any validation of the code happens on the
            // native side, and a rejected code surfaces as a COMException.
            Int32 hr = IScalarReferenceFactory_GetScalarReferenceByType(this.m_ip, Type, out ipScalarRef);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            return ComObject<IScalarReferenceFactory>.GetInstance<IScalarReference>(ipScalarRef);
        }

        /// <summary>
        /// This method saves a scalar reference to a string 
        /// </summary>
        public void IScalarReferenceFactory_SaveScalarReferenceToString(IScalarReference ScalarRef, out string strToString)
        {
            // The string comes back through an out parameter rather than a return value. A null
            // ScalarRef fails with a NullReferenceException when its m_ip is read, before any
            // native call.
            Int32 hr = IScalarReferenceFactory_SaveScalarReferenceToString(this.m_ip, ScalarRef.m_ip, out strToString);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

        #endregion Methods
    }
}
