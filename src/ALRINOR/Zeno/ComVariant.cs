/*
 * Owns one native VARIANT in unmanaged memory and converts managed values into and out of it. The
 * constructor allocates the block and zeroes it. FromObject clears any previous contents before
 * storing a new value, and ToObject reads the current value back according to its VARIANT type.
 * ToIntPtr exposes the address for native calls. Release frees the block and sets the pointer to
 * zero, so ToIntPtr returns zero afterwards.
 */
using System;
using System.Runtime.InteropServices;
using NativeVariant = System.Runtime.InteropServices.Marshalling.ComVariant;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// A caller-owned native VARIANT (24 bytes, VT at offset 0, value at offset 8) passed to the
    /// native side by pointer.
    /// </summary>
    public unsafe class ComVariant
    {
        nint m_pVariant;

        public ComVariant()
        {
            // The block is sized by the Marshalling ComVariant struct and zeroed at once, and a
            // zeroed VARIANT is VT_EMPTY.
            m_pVariant = Marshal.AllocHGlobal(sizeof(NativeVariant));
            *(NativeVariant*)m_pVariant = default(NativeVariant);
        }

        public nint ToIntPtr()
        {
            return m_pVariant;
        }

        public ComVariant FromObject(object value)
        {
            // Clearing first disposes the old value, such as a string, before it is overwritten.
            Clear();
            NativeVariant v;
            switch (value)
            {
                case null: v = NativeVariant.Null; break;
                case DBNull _: v = NativeVariant.Null; break;
                case bool b: v = NativeVariant.Create(b); break;
                case byte n: v = NativeVariant.Create(n); break;
                case short n: v = NativeVariant.Create(n); break;
                case int n: v = NativeVariant.Create(n); break;
                case long n: v = NativeVariant.Create(n); break;
                case float n: v = NativeVariant.Create(n); break;
                case double n: v = NativeVariant.Create(n); break;
                // A decimal is stored as a VT_R8 double, so ToObject hands back a double rather
                // than a decimal.
                case decimal n: v = NativeVariant.Create((double)n); break;
                case DateTime d: v = NativeVariant.Create(d); break;
                case string s: v = NativeVariant.Create(s); break;
                // Any other type is stored as its ToString text, so ToObject later returns a
                // string for it.
                default: v = NativeVariant.Create(value.ToString()); break;
            }
            *(NativeVariant*)m_pVariant = v;
            return this;
        }

        public object ToObject()
        {
            var v = *(NativeVariant*)m_pVariant;
            switch (v.VarType)
            {
                case VarEnum.VT_EMPTY: return null;
                // VT_NULL maps to DBNull.Value, which keeps it apart from VT_EMPTY (null);
                // FromObject writes both null and DBNull as VT_NULL.
                case VarEnum.VT_NULL: return DBNull.Value;
                case VarEnum.VT_BOOL: return v.As<bool>();
                case VarEnum.VT_UI1: return v.As<byte>();
                case VarEnum.VT_I2: return v.As<short>();
                case VarEnum.VT_I4: return v.As<int>();
                // VT_INT is read as a 32-bit int, the same as VT_I4.
                case VarEnum.VT_INT: return v.As<int>();
                case VarEnum.VT_I8: return v.As<long>();
                case VarEnum.VT_R4: return v.As<float>();
                case VarEnum.VT_R8: return v.As<double>();
                case VarEnum.VT_DATE: return v.As<DateTime>();
                case VarEnum.VT_BSTR: return v.As<string>();
                // VARIANT types without a case here, such as the unsigned ones, throw
                // NotSupportedException.
                default: throw new NotSupportedException("VARIANT type " + v.VarType);
            }
        }

        void Clear()
        {
            var v = *(NativeVariant*)m_pVariant;
            // Dispose frees what the VARIANT owns, and the slot is then reset to empty so a second
            // Clear has nothing left to free.
            v.Dispose();
            *(NativeVariant*)m_pVariant = default(NativeVariant);
        }

        public void Release()
        {
            // A second call returns here because the pointer was set to zero.
            if (m_pVariant == IntPtr.Zero)
                return;
            Clear();
            Marshal.FreeHGlobal(m_pVariant);
            m_pVariant = IntPtr.Zero;
        }
    }
}
