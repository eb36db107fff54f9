/*
 * Moves bytes between managed arrays and the native stream through a temporary unmanaged buffer of
 * ulSize bytes. The buffer is allocated with AllocHGlobal and freed in finally, even when the call
 * throws. ISequentialStream adds an implicit conversion from IStream through QueryInterface, with
 * null mapping to null.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ALRINOR.Zeno
{
    [Guid("D4BEE5C8-2C30-43EE-8A7A-1156B398DFEE")]
    public class _ISequentialStream : ComObject<ISequentialStream>
    {
        [DllImport("Atl", EntryPoint = "ISequentialStream_Read")]
        extern static Int32 ISequentialStream_Read(nint ipI, IntPtr ip, UInt32 cb, out UInt32 ipcbRead);

        /// <summary>
        /// arr must hold at least ulSize bytes. All ulSize bytes are copied back even when ulRead
        /// is smaller, so only the first ulRead bytes of arr come from the stream; AllocHGlobal
        /// memory is not zeroed.
        /// </summary>
        public void Read(Byte[] arr, UInt32 ulSize, out UInt32 ulRead)
        {
            IntPtr ip = IntPtr.Zero;
            try
            {
                ip = Marshal.AllocHGlobal((int)ulSize);

                Int32 hRes = ISequentialStream_Read(m_ip, ip, ulSize, out ulRead);
                if (hRes < 0)
                    throw new COMException("Failed to call method.", hRes);

                Marshal.Copy(ip, arr, 0, (int)ulSize);
            }
            finally
            {
                // ip stays zero when the allocation itself threw, and then the free is skipped.
                if (ip != IntPtr.Zero)
                    Marshal.FreeHGlobal(ip);
            }
        }

        [DllImport("Atl", EntryPoint = "ISequentialStream_Write")]
        extern static Int32 ISequentialStream_Write(nint ipI, IntPtr ip, UInt32 cb, out UInt32 ipcbWritten);

        /// <summary>
        /// arr must hold at least ulSize bytes, or Marshal.Copy throws before the native write is
        /// made.
        /// </summary>
        public void Write(Byte[] arr, UInt32 ulSize, out UInt32 ulWritten)
        {
            IntPtr ip = IntPtr.Zero;
            try
            {
                ip = Marshal.AllocHGlobal((int)ulSize);
                Marshal.Copy(arr, 0, ip, (int)ulSize);

                Int32 hRes = ISequentialStream_Write(m_ip, ip, ulSize, out ulWritten);
                if (hRes < 0)
                    throw new COMException("Failed to call method.", hRes);
            }
            finally
            {
                if (ip != IntPtr.Zero)
                    Marshal.FreeHGlobal(ip);
            }
        }
    }

    [Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
    public class ISequentialStream : _ISequentialStream
    {
        public static implicit operator ISequentialStream(IStream i)
        {
            if (i != null)
                return i.QueryInterface<ISequentialStream>();

            return null;
        }
    }
}
