/*
 * Reports whether an object can be cast to T, asking a ComObjectRoot through TryCast.
 */
using System;

namespace ALRINOR.Zeno
{
    public class trycast<T> where T : class
    {
        public static bool obj(Object obj)
        {
            if (obj is ComObjectRoot)
            {
                return ((ComObjectRoot)obj).TryCast<T>();
            }
            else
            {
                return obj is T;
            }
        }
    }
}
