/*
 * Exposes the native IClone functions exported from the "Atl" library through the cached wrapper
 * base. Each method passes m_ip, plus the other object's pointer or zero when that object is null.
 * Each throws COMException only on a negative HRESULT, so positive success codes pass through.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ALRINOR.Zeno
{
    [Guid("61354FDB-DEBA-4B10-9C78-1DE3E4755933")]
    public class IClone : ComObject<IClone>
    {

        [DllImport("Atl", EntryPoint = "IClone_Assign")]
        extern static Int32 IClone_Assign(nint ipI, nint ipOtherObject); 
		 
        public void Assign(IClone OtherObject) { 
            Int32 hRes = IClone_Assign( m_ip, OtherObject == null ? IntPtr.Zero : OtherObject.m_ip ); 
            if (hRes < 0) 
                throw new COMException("Failed to call method.", hRes); 
        } 

 
        [DllImport("Atl", EntryPoint = "IClone_Clone")]
        extern static Int32 IClone_Clone(nint ipI, out nint ipOtherObject); 
		 
        public IClone Clone() { 
            IntPtr ipOtherObject = new IntPtr();
            Int32 hRes = IClone_Clone( m_ip, out ipOtherObject ); 
            if (hRes < 0) 
                throw new COMException("Failed to call method.", hRes); 
			// The new pointer goes through GetInstance, so a zero pointer yields null and an
			// already cached pointer reuses its wrapper.
			return GetInstance<IClone>(ipOtherObject); 
        } 

 
        [DllImport("Atl", EntryPoint = "IClone_IsEqual")]
        extern static Int32 IClone_IsEqual(nint ipI, nint ipOtherObject, out bool bIsEqual); 
		 
        public bool IsEqual(IClone OtherObject) { 
            bool bIsEqual;
            Int32 hRes = IClone_IsEqual( m_ip, OtherObject == null ? IntPtr.Zero : OtherObject.m_ip, out bIsEqual ); 
            if (hRes < 0) 
                throw new COMException("Failed to call method.", hRes); 
			// bIsEqual is returned only after a nonnegative HRESULT.
			return bIsEqual; 
        } 
    }
}
