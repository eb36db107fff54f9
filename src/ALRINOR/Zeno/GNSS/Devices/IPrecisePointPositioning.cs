/*
 * Describes a precise point positioning service for COM clients: its kind and subscription expiry
 * date, plus checks for support and for subscription validity.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("0A24C3C2-CD29-42D0-8B6E-3B9E83DC7959")]
    public interface IPrecisePointPositioning
    {
        DateTime ExpiryDate { get; }

        PrecisePointPositioningType Type { get; }

        bool IsSupported();

        bool IsSubscriptionValid();
    }
}
