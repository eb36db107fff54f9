/*
 * COM-visible IUnknown release record: version string, release date and product type.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    [ComVisible(true)]
    [Guid("6AB471A7-B27D-4992-B582-BB1047B1F14D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IReleaseInfo
    {
        string Version { get; }

        DateTime ReleaseDate { get; }

        ProductType ProductType { get; }
    }
}
