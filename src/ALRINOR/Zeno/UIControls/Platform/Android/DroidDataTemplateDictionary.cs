/*
 * Type-to-template map whose lookup also accepts subclasses of a registered type.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.UIControls.Platform.Android
{
    public class DroidDataTemplateDictionary : Dictionary<System.Type, int>, IDataTemplateDictionary
    {
        public bool TryGetValue(System.Type type, out int result)
        {
            // Walks up the base types, e.g. C derives from B and only B is registered, so C gets
            // B's id; a null type returns false and 0.
            while (type != null)
            {
                if (ContainsKey(type))
                    return base.TryGetValue(type, out result);
                type = type.BaseType;
            }

            result = default(int);
            return false;
        }
    }
}
