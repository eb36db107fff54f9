/*
 * Maps exact runtime types to actions. Case adds one action per type, and a duplicate throws;
 * Switch runs the action for x.GetType().
 */
using System;
using System.Collections.Generic;

namespace ALRINOR.Zeno
{
    public class TypeSwitch
    {
        Dictionary<Type, Action<object>> matches = new Dictionary<Type, Action<object>>();
        public TypeSwitch Case<T>(Action<T> action) { matches.Add(typeof(T), (x) => action((T)x)); return this; }
        public void Switch(object x) { matches[x.GetType()](x); }
    }

}
