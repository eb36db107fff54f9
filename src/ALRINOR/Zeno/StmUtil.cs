using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Saves a persistable object to a stream as its class id followed by its own data, and loads
    /// it back by creating the class with that id.
    /// </summary>
    public static class StmUtil
    {
        public static void SaveObject(IStream stm, IPersistStream obj)
        {
            // A null object is saved as the null class id, which loads back as null.
            Guid clsid = Guid.Empty;
            if (obj != null)
                obj.GetClassID(out clsid);
            uint ulWritten;
            stm.Write(clsid.ToByteArray(), 16, out ulWritten);
            if (obj != null)
                obj.Save(stm, true);
        }

        /// <summary>
        /// The classes of every former library are in this assembly, so the library name only
        /// names where the class was.
        /// </summary>
        public static void LoadObject(IStream stm, string dllName, out object obj)
        {
            var arrClsid = new byte[16];
            uint ulRead;
            stm.Read(arrClsid, 16, out ulRead);
            var clsid = new Guid(arrClsid);
            obj = null;
            if (clsid == Guid.Empty)
                return;
            var type = typeof(StmUtil).Assembly.GetTypes().FirstOrDefault(t => t.Name.EndsWith("Class") && typeof(ComObjectRoot).IsAssignableFrom(t) && t.GetCustomAttribute<GuidAttribute>() != null && new Guid(t.GetCustomAttribute<GuidAttribute>().Value) == clsid);
            if (type == null)
                throw new COMException("Class not registered: " + clsid + " (" + dllName + ")", unchecked((int)0x80040154));
            var instance = (ComObjectRoot)Activator.CreateInstance(type);
            instance.QueryInterface<IPersistStream>().Load(stm);
            obj = instance;
        }
    }
}
