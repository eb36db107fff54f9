/*
 * Wraps graphic objects from the native MapGraphics library as managed classes built on
 * Zeno.ComObject, each working through its interface pointer m_ip. Property accessors put a
 * private P/Invoke import in a typed delegate and pass it to the base class's SetProperty or
 * GetProperty. Methods call their import directly and turn a negative HRESULT into a COMException.
 * Underscore-prefixed classes carry the members; the plain-named classes derived from them add
 * conversion operators, which call QueryInterface on the source object. Composite objects and
 * cursors return children as raw pointers, which GetInstance wraps as IGraphicObject.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Map 
{
    /// <summary>
    /// Holds ObjId, which the plain, simple, text and composite wrappers all inherit because each
    /// derives from this class, directly or through _ISimpleGraphicObject.
    /// </summary>
    [Guid("4E5F5C84-5EB8-48D4-A9C5-DC6F17EE0407")]
    public class _IGraphicObject : Zeno.ComObject<_IGraphicObject>
    {
        /// <summary>
        /// Each import takes the raw interface pointer first and returns an HRESULT as Int32.
        /// SetLastError is false, so Marshal.GetLastWin32Error carries nothing from these calls.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObject_put_ObjId", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObject_put_ObjId(IntPtr ipI, Int32 nId);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObject_get_ObjId", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObject_get_ObjId(IntPtr ipI, out Int32 nId);

        /// <summary>
        /// Each access builds a new delegate around the import and hands it to the base class. The
        /// wrapper makes no range or uniqueness check on the id.
        /// </summary>
        public Int32 ObjId
        {
            set
            {
                SetProperty(new dlgSetIntProperty(IGraphicObject_put_ObjId), value);
            }
            get
            {
                return GetProperty(new dlgGetIntProperty(IGraphicObject_get_ObjId));
            }
        }
    }

    /// <summary>
    /// GetObject, GetObjectById, NextObject and IGraphicSymbol.Object all return this type. Callers
    /// reach the simple, text or composite view through the operators here and on those classes.
    /// </summary>
    [Guid("D97E4207-E7E3-4F56-A85E-162975AB1F2A")]
    public class IGraphicObject : _IGraphicObject
    {
        /// <summary>
        /// Because this operator is implicit, a plain assignment runs QueryInterface on the native
        /// object instead of a reference cast. A null source returns null without any native call.
        /// Together with ISimpleGraphicObject's operator, the two types convert into each other in
        /// either direction.
        /// </summary>
        public static implicit operator IGraphicObject(ISimpleGraphicObject i)
        {
            if (i != null)
                return i.QueryInterface<IGraphicObject>();
            return null;
        }
        public static implicit operator IGraphicObject(ICompositeGraphicObject i)
        {
            if (i != null)
                return i.QueryInterface<IGraphicObject>();
            return null;
        }
    }

    /// <summary>
    /// Adds the members of a single drawable item, ZIndex, Shape and Symbol, on top of ObjId.
    /// ISimpleGraphicObject and ISimpleTextObject both derive from it.
    /// </summary>
    [Guid("CC94B59A-5F98-4103-9FE9-104A4725DA86")]
    public class _ISimpleGraphicObject : _IGraphicObject
    {
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleGraphicObject_get_ZIndex", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleGraphicObject_get_ZIndex(IntPtr ipI, out Int32 nZIndex);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleGraphicObject_put_ZIndex", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleGraphicObject_put_ZIndex(IntPtr ipI, Int32 nZIndex);

        public Int32 ZIndex
        {
            set
            {
                SetProperty(new dlgSetIntProperty(ISimpleGraphicObject_put_ZIndex), value);
            }
            get
            {
                return GetProperty(new dlgGetIntProperty(ISimpleGraphicObject_get_ZIndex));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleGraphicObject_get_Shape", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleGraphicObject_get_Shape(IntPtr ipI, out IntPtr ipShape);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleGraphicObject_putref_Shape", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleGraphicObject_putref_Shape(IntPtr ipI, IntPtr ipShape);

        /// <summary>
        /// The getter receives an out IntPtr, and GetProperty&lt;IGeometry&gt; turns that raw
        /// pointer into a wrapper.
        /// </summary>
        public ALRINOR.Zeno.Geometry.IGeometry Shape
        {
            set
            {
                // A null geometry is sent as IntPtr.Zero instead of dereferencing value, so
                // assigning null reaches the native setter as a zero pointer. Symbol below follows
                // the same rule.
                SetProperty<Zeno.Geometry.IGeometry>(new dlgSetInterfaceProperty(ISimpleGraphicObject_putref_Shape), (value == null) ? IntPtr.Zero : value.m_ip);
            }
            get
            {
                return GetProperty<Zeno.Geometry.IGeometry>(new dlgGetInterfaceProperty(ISimpleGraphicObject_get_Shape));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleGraphicObject_get_Symbol", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleGraphicObject_get_Symbol(IntPtr ipI, out IntPtr ipSymbol);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleGraphicObject_putref_Symbol", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleGraphicObject_putref_Symbol(IntPtr ipI, IntPtr ipSymbol);

        public ISymbol Symbol
        {
            set
            {
                SetProperty<ISymbol>(new dlgSetInterfaceProperty(ISimpleGraphicObject_putref_Symbol), (value == null) ? IntPtr.Zero : value.m_ip);
            }
            get
            {
                return GetProperty<ISymbol>(new dlgGetInterfaceProperty(ISimpleGraphicObject_get_Symbol));
            }
        }
    }

    [Guid("7656F140-436D-4AD7-A779-79244E3BD9AE")]
    public class ISimpleGraphicObject : _ISimpleGraphicObject
    {
        /// <summary>
        /// Nothing here checks the source's kind first, so what a composite source yields depends
        /// on QueryInterface.
        /// </summary>
        public static implicit operator ISimpleGraphicObject(IGraphicObject i)
        {
            if (i != null)
                return i.QueryInterface<ISimpleGraphicObject>();
            return null;
        }
    }

    /// <summary>
    /// Derives from _ISimpleGraphicObject, not ISimpleGraphicObject. It therefore inherits ObjId,
    /// ZIndex, Shape and Symbol but none of the simple view's operators, and adds Text.
    /// </summary>
    [Guid("469AF2B7-337F-4A8A-9428-D2D74D916DDC")]
    public class ISimpleTextObject : _ISimpleGraphicObject
    {
        /// <summary>
        /// Text crosses as a BSTR through MarshalAs. On the get side, the marshaller builds the
        /// managed string from the returned BSTR and frees the native copy.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleTextObject_put_Text", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleTextObject_put_Text(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strText);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ISimpleTextObject_get_Text", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ISimpleTextObject_get_Text(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out String strText);

        public String Text
        {
            set
            {
                SetProperty(new dlgSetStringProperty(ISimpleTextObject_put_Text), value);
            }
            get
            {
                return GetProperty(new dlgGetStringProperty(ISimpleTextObject_get_Text));
            }
        }

        /// <summary>
        /// Both operators here are implicit, so assigning a simple or plain graphic object to an
        /// ISimpleTextObject variable silently queries the native object for the text view.
        /// </summary>
        public static implicit operator ISimpleTextObject(ISimpleGraphicObject i)
        {
            if (i != null)
                return i.QueryInterface<ISimpleTextObject>();
            return null;
        }
        public static implicit operator ISimpleTextObject(IGraphicObject i)
        {
            if (i != null)
                return i.QueryInterface<ISimpleTextObject>();
            return null;
        }
    }

    /// <summary>
    /// Implements IGraphicObjectContainer by calling the container's MapGraphics entry points on
    /// this object's own m_ip. The child count is read-only and changes only through the add,
    /// insert and remove methods.
    /// </summary>
    [Guid("273EBFBC-62CB-4A76-8A89-D148912F94FC")]
    public class ICompositeGraphicObject : _IGraphicObject, IGraphicObjectContainer
    {
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_get_NumObjects", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_get_NumObjects(IntPtr ipI, out Int32 nNumObjects);

        public Int32 NumObjects
        {
            get
            {
                return GetProperty(new dlgGetIntProperty(IGraphicObjectContainer_get_NumObjects));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_GetObject", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_GetObject(IntPtr ipI, Int32 lIndex, out IntPtr ipObject);

        /// <summary>
        /// nIndex is forwarded unchecked, so only the native call judges whether a negative or
        /// too-large index is valid.
        /// </summary>
        public IGraphicObject GetObject(Int32 nIndex)
        {
            IntPtr ipObject;
            var hr = IGraphicObjectContainer_GetObject(m_ip, nIndex, out ipObject);
            // A negative HRESULT marks failure: 0x80004005 read as Int32 is -2147467259 and
            // throws, while a success code such as 1 returns normally. ipObject is not used when
            // the call fails.
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
            return ComObject<_IGraphicObject>.GetInstance<IGraphicObject>(ipObject);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_GetObjectById", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_GetObjectById(IntPtr ipI, Int32 lId, out IntPtr ipObject);

        /// <summary>
        /// Finds a child by its ObjId value rather than by position, with the same error handling
        /// as GetObject.
        /// </summary>
        public IGraphicObject GetObjectById(Int32 nId)
        {
            IntPtr ipObject;
            var hr = IGraphicObjectContainer_GetObjectById(m_ip, nId, out ipObject);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
            return ComObject<_IGraphicObject>.GetInstance<IGraphicObject>(ipObject);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_AddObject", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_AddObject(IntPtr ipI, IntPtr ipObject);

        /// <summary>
        /// Obj must be non-null because its m_ip is read directly. Unlike the property setters,
        /// there is no IntPtr.Zero substitution here. InsertObject, MoveObject and RemoveObject
        /// share this requirement.
        /// </summary>
        public void AddObject(IGraphicObject Obj)
        {
            var hr = IGraphicObjectContainer_AddObject(m_ip, Obj.m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_InsertObject", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_InsertObject(IntPtr ipI, Int32 lIndex, IntPtr ipObject);

        public void InsertObject(Int32 nIndex, IGraphicObject Obj)
        {
            var hr = IGraphicObjectContainer_InsertObject(m_ip, nIndex, Obj.m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_MoveObject", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_MoveObject(IntPtr ipI, IntPtr ipObject, Int32 lTgtIndex);

        /// <summary>
        /// The argument order differs from InsertObject: the object comes first and the target
        /// index second, matching the native import.
        /// </summary>
        public void MoveObject(IGraphicObject Obj, Int32 nTgtIndex)
        {
            var hr = IGraphicObjectContainer_MoveObject(m_ip, Obj.m_ip, nTgtIndex);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_RemoveObject", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_RemoveObject(IntPtr ipI, IntPtr ipObject);

        public void RemoveObject(IGraphicObject Obj)
        {
            var hr = IGraphicObjectContainer_RemoveObject(m_ip, Obj.m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_RemoveObjectById", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_RemoveObjectById(IntPtr ipI, Int32 nId);

        /// <summary>
        /// Removal by ObjId value, by position and of all children are separate native calls. Each
        /// throws only when its HRESULT is negative.
        /// </summary>
        public void RemoveObjectById(Int32 nId)
        {
            var hr = IGraphicObjectContainer_RemoveObjectById(m_ip, nId);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_RemoveObjectAtIndex", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_RemoveObjectAtIndex(IntPtr ipI, Int32 nIndex);

        public void RemoveObjectAtIndex(Int32 nIndex)
        {
            var hr = IGraphicObjectContainer_RemoveObjectAtIndex(m_ip, nIndex);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectContainer_RemoveAllObjects", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectContainer_RemoveAllObjects(IntPtr ipI);

        public void RemoveAllObjects()
        {
            var hr = IGraphicObjectContainer_RemoveAllObjects(m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        /// <summary>
        /// Unlike the simple and text conversions, this one is explicit, so a cast is needed at the
        /// call site. It still runs QueryInterface and maps null to null.
        /// </summary>
        public static explicit operator ICompositeGraphicObject(IGraphicObject i)
        {
            if (i != null)
                return i.QueryInterface<ICompositeGraphicObject>();
            return null;
        }
    }

    /// <summary>
    /// Derives directly from ComObject, not _IGraphicObject, so it has no ObjId. The wrapper stores
    /// no position; Reset and NextObject act on the native state reached through m_ip.
    /// </summary>
    [Guid("A073D9CE-5C79-4FFA-A2CD-646FFBB463F0")]
    public class IGraphicObjectCursor : Zeno.ComObject<IGraphicObjectCursor>
    {
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectCursor_Reset", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectCursor_Reset(IntPtr ipI);

        public void Reset()
        {
            var hr = IGraphicObjectCursor_Reset(m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicObjectCursor_NextObject", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicObjectCursor_NextObject(IntPtr ipI, out IntPtr ipObj);

        /// <summary>
        /// Any non-negative status returns normally, so the wrapper cannot tell a plain success
        /// from another success code. What it returns once the sequence is exhausted depends on the
        /// native call and GetInstance.
        /// </summary>
        public IGraphicObject NextObject()
        {
            IntPtr ipObj;
            var hr = IGraphicObjectCursor_NextObject(m_ip, out ipObj);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
            // Wraps the pointer through ComObject<IGraphicObjectCursor>.GetInstance rather than
            // the _IGraphicObject variant used by the container, but both yield an IGraphicObject.
            return Zeno.ComObject<IGraphicObjectCursor>.GetInstance<IGraphicObject>(ipObj);
        }
    }
}
