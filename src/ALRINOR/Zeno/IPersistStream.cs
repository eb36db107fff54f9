/*
 * Exposes native IPersistStream functions on top of _IPersist. Streams are passed by their m_ip,
 * or by zero when null. Load, Save and GetSizeMax throw COMException on negative HRESULTs.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ALRINOR.Zeno
{
    [Guid("00000109-0000-0000-C000-000000000046")]
    public class IPersistStream : _IPersist
    {

        [DllImport("Atl", EntryPoint = "IPersistStream_IsDirty")]
        extern static Int32 IPersistStream_IsDirty(nint ipI);

        public bool IsDirty()
        {

            // Only a result of 0 (S_OK) counts as dirty. S_FALSE and any failure code both return
            // false rather than throwing.
            return IPersistStream_IsDirty(m_ip) == 0;
        }

        [DllImport("Atl", EntryPoint = "IPersistStream_Load")]
        extern static Int32 IPersistStream_Load(nint ipI, nint ipStm);

        public void Load(IStream stream)
        {
            Int32 hRes = IPersistStream_Load(m_ip, stream == null ? IntPtr.Zero : stream.m_ip);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IPersistStream_Save")]
        extern static Int32 IPersistStream_Save(nint ipI, nint ipStm, bool fClearDirty);

        public void Save(IStream stream, bool bClearDirty)
        {
            Int32 hRes = IPersistStream_Save(m_ip, stream == null ? IntPtr.Zero : stream.m_ip, bClearDirty);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IPersistStream_GetSizeMax")]
        extern static Int32 IPersistStream_GetSizeMax(nint ipI, out ULARGE_INTEGER cbSize);

        /// <summary>
        /// The native call fills a ULARGE_INTEGER, which is converted to UInt64 only after a
        /// nonnegative HRESULT.
        /// </summary>
        public void GetSizeMax(out UInt64 ulSize)
        {
            ULARGE_INTEGER cbSize;
            Int32 hRes = IPersistStream_GetSizeMax(m_ip, out cbSize);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
           
            ulSize = cbSize.ToUInt64();
        }
    }
}
