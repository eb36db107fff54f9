/*
 * Builds and reads one-dimensional native SAFEARRAY blocks for unmanaged element types.
 * Marshal(ref arr) allocates a header and a data block and copies the array in. Marshal(ref psa,
 * ref arr) copies the elements back out and sizes the managed array to the count in the header.
 * Free releases both blocks.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// One-dimensional native SAFEARRAY (cDims, fFeatures, cbElements, cLocks, pvData, then one
    /// bound: cElements, lLbound); header and data are allocated with Marshal.AllocHGlobal.
    /// </summary>
    public static class SafeArray
    {
        /// <summary>
        /// pvData follows four fields that take 12 bytes in total; on 64-bit it is padded to offset
        /// 16 so the pointer is aligned.
        /// </summary>
        static readonly int s_offData = IntPtr.Size == 8 ? 16 : 12;

        public static nint Marshal<T>(ref T[] arr) where T : unmanaged
        {
            int nCount = arr == null ? 0 : arr.Length;
            int cbElement = System.Runtime.InteropServices.Marshal.SizeOf<T>();
            // Header size is the pvData offset, one pointer, then 8 bytes for the single bound: 32
            // bytes on 64-bit, 24 on 32-bit.
            nint psa = System.Runtime.InteropServices.Marshal.AllocHGlobal(s_offData + IntPtr.Size + 8);
            // At least one byte is allocated, so an empty or null array still gets a data block
            // that Free can release.
            nint pvData = System.Runtime.InteropServices.Marshal.AllocHGlobal(Math.Max(1, nCount * cbElement));
            System.Runtime.InteropServices.Marshal.WriteInt16(psa, 0, 1);
            System.Runtime.InteropServices.Marshal.WriteInt16(psa, 2, 0);
            System.Runtime.InteropServices.Marshal.WriteInt32(psa, 4, cbElement);
            System.Runtime.InteropServices.Marshal.WriteInt32(psa, 8, 0);
            System.Runtime.InteropServices.Marshal.WriteIntPtr(psa, s_offData, pvData);
            System.Runtime.InteropServices.Marshal.WriteInt32(psa, s_offData + IntPtr.Size, nCount);
            System.Runtime.InteropServices.Marshal.WriteInt32(psa, s_offData + IntPtr.Size + 4, 0);
            if (nCount > 0)
                MemoryMarshal.AsBytes(arr.AsSpan()).CopyTo(Span(pvData, nCount * cbElement));
            return psa;
        }

        /// <summary>
        /// Copies the elements of the native array back into arr, resizing it to the native count.
        /// </summary>
        public static void Marshal<T>(ref nint psa, ref T[] arr) where T : unmanaged
        {
            nint pvData = System.Runtime.InteropServices.Marshal.ReadIntPtr(psa, s_offData);
            int nCount = System.Runtime.InteropServices.Marshal.ReadInt32(psa, s_offData + IntPtr.Size);
            // A null array becomes a new one. A size change keeps the leading elements, and the
            // copy below then overwrites them.
            if (arr == null || arr.Length != nCount)
                Array.Resize(ref arr, nCount);
            if (nCount > 0)
                Span(pvData, nCount * System.Runtime.InteropServices.Marshal.SizeOf<T>()).CopyTo(MemoryMarshal.AsBytes(arr.AsSpan()));
        }

        public static void Free(nint psa)
        {
            if (psa == IntPtr.Zero)
                return;
            // The data pointer is read from the header before the header itself is freed.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(System.Runtime.InteropServices.Marshal.ReadIntPtr(psa, s_offData));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(psa);
        }

        static unsafe Span<byte> Span(nint p, int cb)
        {
            return new Span<byte>((void*)p, cb);
        }
    }
}
