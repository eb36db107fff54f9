/*
 * Common base for managed wrappers around native COM interface pointers. Each wrapper keeps its
 * pointer in m_ip, and an InterfaceItem links the wrapper to a cache entry holding the pointer,
 * the interface type and a weak reference. Because the static dictionary keyed by pointer holds
 * only weak references, it does not keep wrappers alive. QueryInterface and Release go through
 * functions exported by the native library named in DllImportConstants, and GetInstance passes
 * construction on to the generic ComObject class. IID, LARGE_INTEGER and ULARGE_INTEGER are
 * sequential-layout structs for passing those values to native code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Base of every wrapper: holds the native interface pointer and the shared cache of wrappers
    /// per pointer; the IUnknown calls go to the native "Atl" library.
    /// </summary>
    public abstract class ComObjectRoot
    {
        /// <summary>
        /// One cache entry: the pointer, the wrapper type and a weak reference to the wrapper.
        /// </summary>
        public class InterfaceItem
        {
            public nint m_ip;
            public Type m_type;
            public WeakReference objWrapper;

            public InterfaceItem(Type typeOfInterface, ComObjectRoot wrapper)
            {
                m_type = typeOfInterface;
                m_ip = wrapper.m_ip;
                objWrapper = new WeakReference(wrapper);
                // The constructor also sets the wrapper's m_item, so creating an entry ties both
                // sides together.
                wrapper.m_item = this;
            }
        }

        protected internal nint m_ip;
        protected InterfaceItem m_item;
        /// <summary>
        /// Each pointer maps to a list, so one native pointer can have more than one entry.
        /// </summary>
        protected static Dictionary<nint, List<InterfaceItem>> m_dicInterface2Object = new Dictionary<nint, List<InterfaceItem>>();

        public abstract I QueryInterface<I>();

        public abstract bool TryCast<I>();

        [DllImport(DllImportConstants.dllFileName, EntryPoint = "IUnknown_QueryInterface")]
        protected static extern Int32 QueryInterface(nint ipI, ref IID riid, out nint ppv);

        [DllImport(DllImportConstants.dllFileName, EntryPoint = "IUnknown_Release")]
        static extern Int32 IUnknown_Release(nint ipI);

        protected static void Release(nint ipInterface)
        {
            // A zero pointer is skipped, so Release can be called on an unset pointer without
            // reaching native code.
            if (ipInterface != IntPtr.Zero)
                IUnknown_Release(ipInterface);
        }

        protected static nint GetIPointer(object wrapper)
        {
            // Null gives a zero pointer; any other object must be a ComObjectRoot, or the cast
            // throws InvalidCastException.
            return wrapper == null ? IntPtr.Zero : ((ComObjectRoot)wrapper).m_ip;
        }

        public static I GetInstance<I, J>(nint ipInterface)
        {
            return ComObject<I>.GetInstance<I>(ipInterface);
        }
    }

    /// <summary>
    /// A GUID laid out as the native IID (16 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IID
    {
        public Int32 Data1;
        public Int16 Data2;
        public Int16 Data3;
        /// <summary>
        /// SizeConst 8 makes the array marshal inline, which gives a layout of 4 + 2 + 2 + 8 = 16
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data4;

        public IID(string guid)
        {
            // Guid.ToByteArray stores the first three fields little-endian, and BitConverter reads
            // them in machine order, so on a little-endian machine Data1 to Data3 equal the GUID's
            // first three groups.
            var bytes = new Guid(guid).ToByteArray();
            Data1 = BitConverter.ToInt32(bytes, 0);
            Data2 = BitConverter.ToInt16(bytes, 4);
            Data3 = BitConverter.ToInt16(bytes, 6);
            Data4 = new byte[8];
            Array.Copy(bytes, 8, Data4, 0, 8);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LARGE_INTEGER
    {
        public Int64 QuadPart;

        public LARGE_INTEGER(Int64 value)
        {
            QuadPart = value;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ULARGE_INTEGER
    {
        public UInt64 QuadPart;

        public ULARGE_INTEGER(UInt64 value)
        {
            QuadPart = value;
        }

        public UInt64 ToUInt64()
        {
            return QuadPart;
        }
    }
}
