/*
 * _IPersist wraps the native GetClassID and rebuilds the returned IID structure as a Guid from its
 * Data fields. IPersist adds an implicit conversion from IPersistStream.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    [Guid("B8C1BC60-BE9C-4E6A-90B5-293A2A05448D")]
    public class _IPersist : ComObject<IPersist>
    {
        [DllImport("Atl", EntryPoint = "IPersist_GetClassID")]
        private extern static Int32 IPersist_GetClassID(nint ipI, out IID ClassID);

        public void GetClassID(out Guid clsid)
        {
            IID ClassID;
            Int32 hRes = IPersist_GetClassID(m_ip, out ClassID);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);

            clsid = new Guid(ClassID.Data1, ClassID.Data2, ClassID.Data3, ClassID.Data4);
        }
    }

    [Guid("0000010C-0000-0000-C000-000000000046")]
    public class IPersist : _IPersist
    {
        /// <summary>
        /// The conversion runs a native QueryInterface, so it can throw when the query fails. A
        /// null stream converts to null without a call.
        /// </summary>
        public static implicit operator IPersist(IPersistStream i)
        {
            if (i != null)
                return i.QueryInterface<IPersist>();

            return null;
        }
   }

}
