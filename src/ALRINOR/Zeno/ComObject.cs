/*
 * Wraps a native COM interface pointer (m_ip) in a managed object and keeps one shared cache,
 * m_dicInterface2Object, that maps each pointer to the list of wrapper entries made for it. Asking
 * for a pointer again as the same interface returns the cached wrapper. Wrappers enter the cache
 * in three ways: through CreateInstance after a native create call, through GetInstance for
 * pointers that native calls return, or through QueryInterface, which asks the native object for
 * another interface by its Guid attribute. Every cache access happens inside a lock on the
 * dictionary. The finalizer removes this wrapper's entry and releases the pointer.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace ALRINOR.Zeno
{
    public class ComObject<T> : ComObjectRoot
    {
        /// <summary>
        /// The logger is fetched for ComObjectRoot rather than for the generic type, so messages
        /// from every ComObject&lt;T&gt; appear under that one logger name.
        /// </summary>
        static log4net.ILog log = log4net.LogManager.GetLogger(typeof(ComObjectRoot));
        protected ComObject()
        {
        }

        /// <summary>
        /// Native create functions return an HRESULT and write the new interface pointer to the out
        /// parameter.
        /// </summary>
        protected delegate Int32 dlgCoCreateInstance(out nint ipInterface);

        /// <summary>
        /// Runs on the finalizer thread, so it takes the same lock as the lookups on other threads
        /// before it edits the shared cache.
        /// </summary>
        ~ComObject()
        {
            try
            {
                lock (m_dicInterface2Object)
                {

                    List<InterfaceItem> interfaces;
                    // If the pointer is not cached, this logs and returns early, but the finally
                    // block still releases the pointer and clears the fields.
                    if (!m_dicInterface2Object.TryGetValue(m_ip, out interfaces))
                    {
                        log.Error(String.Format("{0}: Interface pointer: {1} / type: {2} not cached.", "ComObjectRoot.QueryInterface", ((IntPtr)m_ip).ToInt64(), this.GetType()));
                        return;
                    }

                    if (interfaces != null)
                    {
                        {
                            int index;//interfaces has been double checked is not null
                            // Only the first entry equal to m_item is removed, so other wrappers
                            // that share the same pointer keep their entries.
                            if ((index = interfaces.FindIndex(x => x.Equals(m_item))) >= 0)
                            {
                                interfaces.RemoveAt(index);
                            }
                            // Once the last entry for a pointer is gone, the key itself is
                            // dropped, so a later lookup of a pointer with the same value builds a
                            // fresh list.
                            if (interfaces.Count() == 0)
                            {
                                m_dicInterface2Object.Remove(m_ip);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                // Release happens on every path, whether the cache update succeeded, threw or
                // returned early. The fields are zeroed afterward so this wrapper no longer holds
                // the released pointer.
                Release(m_ip);
                m_item = null;
                m_ip = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Callers must already hold the lock on m_dicInterface2Object. Returns the cached entry
        /// whose pointer equals ipInterface and whose wrapper target is an I. It returns null when
        /// the pointer has no list or no entry matches, which includes an entry whose target is
        /// null.
        /// </summary>
        private static ComObjectRoot.InterfaceItem SearchObject<I>(nint ipInterface)
        {
            ComObjectRoot.InterfaceItem i = null;
            List<InterfaceItem> interfaces;
            if (m_dicInterface2Object.TryGetValue(ipInterface, out interfaces))
            {
                i = interfaces.Find(x =>
                    {
                        return (IntPtr)x.m_ip == ipInterface && x.objWrapper.Target is I;
                    });
            }
            return i;
        }

        /// <summary>
        /// Callers must hold the lock. Builds a wrapper of typeOfInterface through its
        /// parameterless constructor and gives it ipInterface. It then appends the wrapper's entry
        /// to lstItems, creating the list when null, and stores that list under the pointer.
        /// Returns null, and leaves the cache unchanged, when the type is not a ComObjectRoot.
        /// </summary>
        private static ComObjectRoot.InterfaceItem CreateObject(nint ipInterface, Type typeOfInterface, List<InterfaceItem> lstItems)
        {
            var wrapper = Activator.CreateInstance(typeOfInterface) as ComObjectRoot;
            if (wrapper == null)
            {
                log.Error(String.Format("{0}: Could not create an instance of: {1}", "CreateObject", typeOfInterface));
                return null;
            }

            wrapper.m_ip = ipInterface;

            ComObjectRoot.InterfaceItem i = new InterfaceItem(typeOfInterface, wrapper);
            if (lstItems == null)
                lstItems = new List<InterfaceItem>();

            lstItems.Add(i);
            // The list is written back even when the key exists, because lstItems may be a new
            // list made just above.
            if (m_dicInterface2Object.ContainsKey(ipInterface))
                m_dicInterface2Object[ipInterface] = lstItems;
            else
                m_dicInterface2Object.Add(ipInterface, lstItems);

            return i;
        }

        /// <summary>
        /// The delegate writes straight into m_ip. A nonzero HRESULT or a zero pointer throws
        /// before anything is cached. On success this object is registered under typeof(I), and a
        /// missing list, or a null one, is replaced by a new empty list first.
        /// </summary>
        protected void CreateInstance<I>(dlgCoCreateInstance dlg)
        {
            var hRes = dlg(out m_ip);
            if (hRes != 0 || m_ip == IntPtr.Zero)
                throw new COMException("Failed to create COM object.", hRes);
            lock (m_dicInterface2Object)
            {
                List<ComObjectRoot.InterfaceItem> list = null;
                if (!m_dicInterface2Object.ContainsKey(m_ip))
                {
                    list = new List<ComObjectRoot.InterfaceItem>();
                    m_dicInterface2Object.Add(m_ip, list);
                }
                else
                {
                    list = m_dicInterface2Object[m_ip];
                    if (list == null)
                    {
                        list = new List<ComObjectRoot.InterfaceItem>();
                        m_dicInterface2Object[m_ip] = list;
                    }
                }
                list.Add(new InterfaceItem(typeof(I), this));
            }
        }

        protected delegate Int32 dlgGetByteProperty(nint ipI, out byte val);

        /// <summary>
        /// Each GetProperty/SetProperty overload follows the same pattern. It passes m_ip to the
        /// native delegate and treats any result other than 0 as failure, so positive codes such as
        /// S_FALSE (1) also throw. The method wrappers in derived classes throw only on negative
        /// results.
        /// </summary>
        protected byte GetProperty(dlgGetByteProperty dlg)
        {
            byte val;
            var hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return val;
        }

        protected delegate Int32 dlgSetByteProperty(nint ipI, Byte val);

        protected void SetProperty(dlgSetByteProperty dlg, byte val)
        {
            var hRes = dlg(m_ip, val);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetShortProperty(nint ipI, out Int16 val);

        protected short GetProperty(dlgGetShortProperty dlg)
        {
            Int16 val;
            var hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return val;
        }

        protected delegate Int32 dlgSetShortProperty(nint ipI, Int16 val);

        protected void SetProperty(dlgSetShortProperty dlg, Int16 val)
        {
            var hRes = dlg(m_ip, val);

            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetIntProperty(nint ipI, out Int32 val);

        protected int GetProperty(dlgGetIntProperty dlg)
        {
            Int32 val;
            var hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return val;
        }

        protected delegate Int32 dlgSetIntProperty(nint ipI, Int32 val);

        protected void SetProperty(dlgSetIntProperty dlg, Int32 val)
        {
            var hRes = dlg(m_ip, val);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetLongProperty(nint ipI, out Int64 val);

        protected Int64 GetProperty(dlgGetLongProperty dlg)
        {
            Int64 val;
            var hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return (Int64)val;
        }

        protected delegate Int32 dlgSetLongProperty(nint ipI, Int64 val);

        protected void SetProperty(dlgSetLongProperty dlg, Int64 val)
        {
            var hRes = dlg(m_ip, val);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetBoolProperty(nint ipI, out bool val);

        protected bool GetProperty(dlgGetBoolProperty dlg)
        {
            bool val;
            var hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return val;
        }

        protected delegate Int32 dlgSetBoolProperty(nint ipI, bool val);

        protected void SetProperty(dlgSetBoolProperty dlg, bool val)
        {
            var hRes = dlg(m_ip, val);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetDoubleProperty(nint ipI, out double val);

        protected double GetProperty(dlgGetDoubleProperty dlg)
        {
            double val;
            var hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return val;
        }

        protected delegate Int32 dlgSetDoubleProperty(nint ipI, Double val);

        protected void SetProperty(dlgSetDoubleProperty dlg, Double val)
        {
            var hRes = dlg(m_ip, val);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetStringProperty(nint ipI, out String val);

        protected string GetProperty(dlgGetStringProperty dlg)
        {
            String val;
            Int32 hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return val;
        }

        protected delegate Int32 dlgSetStringProperty(nint ipI, String val);

        protected void SetProperty(dlgSetStringProperty dlg, String val)
        {
            var hRes = dlg(m_ip, val);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetObjectProperty(nint ipI, out Object val);

        /// <summary>
        /// The native side fills val through the delegate's marshaling; the initial null is only
        /// what the local holds before the call.
        /// </summary>
        protected object GetProperty(dlgGetObjectProperty dlg)
        {
            Object val = null;
            Int32 hRes = dlg(m_ip, out val);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return val;
        }

        protected delegate Int32 dlgSetObjectProperty(nint ipI, Object val);

        protected void SetProperty(dlgSetObjectProperty dlg, Object val)
        {
            var hRes = dlg(m_ip, val);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        protected delegate Int32 dlgGetInterfaceProperty(nint ipI, out nint ipVal);

        protected I GetProperty<I>(dlgGetInterfaceProperty dlg)
        {
            nint ipVal;
            var hRes = dlg(m_ip, out ipVal);
            if (hRes != 0)
                throw new COMException("Failed to get property.", hRes);

            return GetInstance<I>(ipVal);
        }

        protected delegate Int32 dlgSetInterfaceProperty(nint ipI, nint ipVal);

        /// <summary>
        /// The type argument is not used. The pointer is passed as given, and the cache is not
        /// touched.
        /// </summary>
        protected void SetProperty<I>(dlgSetInterfaceProperty dlg, nint ipInterface)
        {
            var hRes = dlg(m_ip, ipInterface);
            if (hRes != 0)
                throw new COMException("Failed to set property.", hRes);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Any object that is not a ComObject&lt;T&gt; fails the cast and yields false, and so does
        /// null. Two wrappers are equal only when they share the same pointer and the exact same
        /// runtime type, so an IPersist and a _IPersist over one pointer differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            ComObject<T> that;
            try
            {
                that = (ComObject<T>)obj;
            }
            catch
            {
                return false;
            }

            if (that != null && m_ip == that.m_ip)
            {
                return this.GetType() == obj.GetType();
            }

            return false;
        }

        /// <summary>
        /// Any exception from QueryInterface, such as an uncached pointer or a failed native QI, is
        /// reported as false.
        /// </summary>
        public override bool TryCast<I>()
        {
            try
            {
                return (this.QueryInterface<I>() != null);
            }
            catch { return false; }
        }

        public override I QueryInterface<I>()
        {
            InterfaceItem item;
            
            lock (m_dicInterface2Object)
            {
                if ((item = SearchObject<I>(m_ip)) != null)
                {
                    return (I)item.objWrapper.Target;
                }

                List<InterfaceItem> interfaces;
                if (!m_dicInterface2Object.TryGetValue(m_ip, out interfaces))
                {
                    log.Error(String.Format("{0}: Interface pointer: {1} not cached.", "ComObjectRoot.QueryInterface", ((IntPtr)m_ip).ToInt64()));
                    throw new Exception("The underlying COM object has been disconnected from the managed object.");
                }

                nint ipInterface = new nint();
                var attr = typeof(I).GetTypeInfo().GetCustomAttribute<GuidAttribute>();
                var riid = new IID(attr.Value);
                // The returned pointer may differ from m_ip and may already be cached under
                // another wrapper.
                var hRes = QueryInterface(m_ip, ref riid, out ipInterface);
                if (hRes != 0 || ipInterface == IntPtr.Zero)
                    throw new COMException("QI for interface failed", hRes);

                if ((item = SearchObject<I>(ipInterface)) == null)
                {
                    // The list passed in is the one cached for ipInterface, or null when none
                    // exists yet.
                    List<InterfaceItem> lstQueried;
                    m_dicInterface2Object.TryGetValue(ipInterface, out lstQueried);
                    item = CreateObject(ipInterface, typeof(I), lstQueried);
                }
                else
                    Release(ipInterface);
            }
            
            
            // item is null here only when CreateObject could not build the wrapper type.
            if (item != null)
                return (I)item.objWrapper.Target;

            return default(I);
        }


        public static I GetInstance<I>(nint ipInterface)
        {
            InterfaceItem item = null;

            lock (m_dicInterface2Object)
            {
                if (ipInterface != IntPtr.Zero)
                {
                    if ((item = SearchObject<I>(ipInterface)) == null)
                    {
                        List<InterfaceItem> interfaces;
                        m_dicInterface2Object.TryGetValue(ipInterface, out interfaces);

                        item = CreateObject(ipInterface, typeof(I), interfaces);
                    }
                    else
                        Release(ipInterface);
                }
            }

            if (item != null)
                return (I)item.objWrapper.Target;

            return default(I);
        }
    }
}
