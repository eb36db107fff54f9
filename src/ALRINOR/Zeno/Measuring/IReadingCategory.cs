/*
 * A named group of reading definitions, so a device can declare a category of values it supports.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("096F41B1-1FE7-4366-8678-C4DAD71B1257")]
    public interface IReadingCategory
    {
        string Name { get; }

        IEnumerable<IReadingDefinition> SupportedValues { get; }
    }
}
