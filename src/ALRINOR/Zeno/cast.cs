/*
 * Casts an object to T, querying the interface when it is a ComObjectRoot; returns null instead of
 * throwing when the cast fails or the input is null.
 */
using System;

namespace ALRINOR.Zeno
{
    public class cast<T> where T : class
    {
        public static T obj(Object obj)
        {
            T o = default(T);
            if (obj is ComObjectRoot)
            {
                try
                {
                    o = ((ComObjectRoot)obj).QueryInterface<T>();
                }
                catch
                {
                }
            }
            else
            {
                o = obj as T;
            }
            return o;
        }
    }
}
