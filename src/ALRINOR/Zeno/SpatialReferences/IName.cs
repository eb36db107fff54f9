/*
 * Wraps a native named item that reports a Name string and opens into a spatial reference. Open
 * gets a raw object pointer and builds an IID from the Guid attribute of the ISpatialReference
 * wrapper type, read through the System.Reflection extension methods. It queries the raw object
 * for that interface, releases the raw pointer and returns the queried pointer wrapped as
 * ISpatialReference.
 */
using System.Reflection;

namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("FE292F9B-762E-4285-9955-9CF60AFB8CFA")]
    public class IName : ALRINOR.Zeno.ComObject<IName>
    {
        #region Constructor

        public IName() : base() {
        }

        #endregion // Constructor

        #region Properties

        public string Name {
            get { return GetProperty(IName_get_Name); }
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IName_get_Name(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string strName);

        #endregion // DLLImports

        #endregion // Properties

        #region Methods

        public object Open()
        {
            System.IntPtr ipObject;
            int hr = IName_Open(m_ip, out ipObject);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            // Get type info from assembly for interface "ISpatialReference" (ok out of Portable Class Libraries)
            System.Reflection.TypeInfo typeinfo = typeof(ISpatialReference).GetTypeInfo(); 
            // Get GUID attribute from type info (ok out of Portable Class Libraries)
            System.Runtime.InteropServices.GuidAttribute guidAttribute = typeinfo.GetCustomAttribute(typeof(System.Runtime.InteropServices.GuidAttribute)) as System.Runtime.InteropServices.GuidAttribute;
            
            System.IntPtr ip;
            // The IID comes from the attribute on ISpatialReference, so if that attribute were
            // missing, guidAttribute would be null and this line would throw
            // NullReferenceException.
            Zeno.IID iid = new Zeno.IID(guidAttribute.Value);
            hr = QueryInterface(ipObject, ref iid, out ip);
            // The raw pointer from IName_Open is released before hr is checked, so it is not kept
            // when QueryInterface fails. On success, ip holds its own reference from
            // QueryInterface.
            Release(ipObject);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            // Although the declared return type is object, the value is always produced by
            // GetInstance<ISpatialReference>.
            return GetInstance<ISpatialReference>(ip);
        }

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IName_Open(System.IntPtr ipI, out System.IntPtr ipObject);

        #endregion // Methods
    }

    #pragma warning restore 1591
}
