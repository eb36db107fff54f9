/*
 * IStream forwards each stream operation to an exported native function, passing m_ip and
 * converting 64-bit managed integers to and from LARGE_INTEGER and ULARGE_INTEGER. A negative
 * native result becomes a COMException. StreamClass creates the native object and registers it in
 * the shared wrapper cache. Clone wraps the returned pointer through GetInstance, so later lookups
 * of that pointer reuse the wrapper. STATSTG and FILETIME are the layouts that Stat fills.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// QueryInterface&lt;I&gt; reads this GuidAttribute to build the IID, so this value is what a
    /// query for IStream asks the native object for.
    /// </summary>
    [Guid("0000000C-0000-0000-C000-000000000046")]
    public class IStream : _ISequentialStream
    {
        [DllImport("Atl", EntryPoint = "IStream_Seek")]
        extern static Int32 IStream_Seek(nint ipI, LARGE_INTEGER libMove, Int32 dwOrigin, out ULARGE_INTEGER libNewPosition);

        /// <summary>
        /// nOrigin is passed through unchecked; the new position comes back as unsigned.
        /// </summary>
        public void Seek(Int64 lMove, Int32 nOrigin, out UInt64 ulNewPosition)
        {
            ULARGE_INTEGER ulNewPos;
            Int32 hRes = IStream_Seek(m_ip, new LARGE_INTEGER(lMove), nOrigin, out ulNewPos);
            // Only negative results throw, so a positive success code such as 1 returns normally,
            // unlike the property helpers that throw on any nonzero result.
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);

            // The out value is set only after the check passes, because the exception leaves the
            // method before this line.
            ulNewPosition = ulNewPos.ToUInt64();
        }
        
        [DllImport("Atl", EntryPoint = "IStream_SetSize")]
        extern static Int32 IStream_SetSize(nint ipI, ULARGE_INTEGER libNewSize);

        public void SetSize(UInt64 ulNewSize)
        {
            Int32 hRes = IStream_SetSize(m_ip, new ULARGE_INTEGER(ulNewSize));
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IStream_CopyTo")]
        extern static Int32 IStream_CopyTo(nint ipI, nint pstm, ULARGE_INTEGER cb, out ULARGE_INTEGER cbRead, out ULARGE_INTEGER cbWritten);

        /// <summary>
        /// A null target stream is passed as a null pointer.
        /// </summary>
        public void CopyTo(IStream stm, UInt64 cb, out UInt64 cbRead, out UInt64 cbWritten)
        {
            ULARGE_INTEGER cbReadInt;
            ULARGE_INTEGER cbWritInt;
            // Only the raw pointer of the target is passed, so the target wrapper's cache entry
            // and reference count stay as they were.
            Int32 hRes = IStream_CopyTo(m_ip, stm == null ? IntPtr.Zero : stm.m_ip, new ULARGE_INTEGER(cb), out cbReadInt, out cbWritInt);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);

            // Both counts come back from native code as ULARGE_INTEGER and are converted only on
            // success.
            cbRead = cbReadInt.ToUInt64();
            cbWritten = cbWritInt.ToUInt64();
        }

        [DllImport("Atl", EntryPoint = "IStream_Commit")]
        extern static Int32 IStream_Commit(nint ipI, Int32 grfCommitFlags);

        public void Commit(Int32 grfCommitFlags)
        {
            Int32 hRes = IStream_Commit(m_ip, grfCommitFlags);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IStream_Revert")]
        extern static Int32 IStream_Revert(nint ipI);

        public void Revert()
        {
            Int32 hRes = IStream_Revert(m_ip);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IStream_LockRegion")]
        extern static Int32 IStream_LockRegion(nint ipI, ULARGE_INTEGER libOffset, ULARGE_INTEGER cb, Int32 dwLockType);

        public void LockRegion(UInt64 ulOffset, UInt64 cb, Int32 nLockType)
        {
            // nLockType goes to native code unchecked, and UnlockRegion takes the same three
            // values.
            Int32 hRes = IStream_LockRegion(m_ip, new ULARGE_INTEGER(ulOffset), new ULARGE_INTEGER(cb), nLockType);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IStream_UnlockRegion")]
        extern static Int32 IStream_UnlockRegion(nint ipI, ULARGE_INTEGER libOffset, ULARGE_INTEGER cb, Int32 dwLockType);

        public void UnlockRegion(UInt64 ulOffset, UInt64 cb, Int32 nLockType)
        {
            Int32 hRes = IStream_UnlockRegion(m_ip, new ULARGE_INTEGER(ulOffset), new ULARGE_INTEGER(cb), nLockType);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IStream_Stat")]
        extern static Int32 IStream_Stat(nint ipI, out STATSTG statstg, Int32 grfStatFlag);

        /// <summary>
        /// The native side fills statstg, which is returned to the caller.
        /// </summary>
        public void Stat(out STATSTG statstg, Int32 grfStatFlag)
        {
            Int32 hRes = IStream_Stat(m_ip, out statstg, grfStatFlag);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);
        }

        [DllImport("Atl", EntryPoint = "IStream_Clone")]
        extern static Int32 IStream_Clone(nint ipI, out nint ippstm);

        /// <summary>
        /// The cloned stream is wrapped through the shared cache.
        /// </summary>
        public void Clone(out IStream stm)
        {
            nint ipstm;
            Int32 hRes = IStream_Clone(m_ip, out ipstm);
            if (hRes < 0)
                throw new COMException("Failed to call method.", hRes);

            // GetInstance returns an existing cached IStream wrapper for this pointer and releases
            // the extra reference, or makes a new wrapper. A null pointer yields a null stm.
            stm = GetInstance<IStream>(ipstm);
        }
    }

    [Guid("1C825D28-99E1-4E2D-A7C3-C0A903E6C479")]
    public class StreamClass : IStream
    {
        [DllImport("Atl", EntryPoint = "StreamClass_CreateInstance")]
        extern static Int32 StreamClass_CreateInstance(out nint ipInterface);

        /// <summary>
        /// Creates a native stream object and registers it as IStream.
        /// </summary>
        public StreamClass()
        {
            // CreateInstance throws when the native call fails or returns a null pointer. The
            // object is registered under typeof(IStream), so QueryInterface<IStream> on it finds
            // this same wrapper.
            CreateInstance<IStream>(StreamClass_CreateInstance);
        }
    }

    public struct FILETIME
    {
        /// <summary>
        /// The low part is declared before the high part, as in the native layout.
        /// </summary>
        public Int32 dwLowDateTime;
        public Int32 dwHighDateTime;
    }

    /// <summary>
    /// The fields are read by Stat's out marshalling in declaration order, so their order and types
    /// must match the native structure.
    /// </summary>
    public struct STATSTG
    {
        /// <summary>
        /// The name is marshalled as a BSTR and arrives here as a managed string.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public String pwcsName;
        public Int32 type;
        /// <summary>
        /// The size is kept as ULARGE_INTEGER and can be converted with ToUInt64, as Seek does.
        /// </summary>
        public ULARGE_INTEGER cbSize;
        public FILETIME mtime;
        public FILETIME ctime;
        public FILETIME atime;
        public Int32 grfMode;
        public Int32 grfLocksSupported;
        public IID clsid;
        public Int32 grfStateBits;
        public Int32 reserved;
    }
}
