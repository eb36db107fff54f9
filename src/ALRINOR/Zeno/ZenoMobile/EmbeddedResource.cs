/*
 * Opens embedded resources of this assembly by name, using the resource name list cached once in
 * the static constructor.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public static class EmbeddedResource
    {
        static readonly Assembly assembly;
        static readonly string[] resources;

        static EmbeddedResource()
        {
            assembly = typeof(EmbeddedResource).GetTypeInfo().Assembly;
            resources = assembly.GetManifestResourceNames();
        }

        public static Stream Load(string name)
        {
            name = $"{name}";
            // Suffix match: a bare file name finds its namespaced resource; if several share the
            // suffix, the first wins.
            name = resources.FirstOrDefault(n => n.EndsWith(name));

            Stream s = null;
            if (name != null)
            {
                s = assembly.GetManifestResourceStream(name);
            }

            // Null when nothing matches.
            return s;
        }
    }
}
