/*
 * COM-visible IUnknown interface that adds a level check and a ping, which returns a
 * DistoPingResult, to ISurveyDevice.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Disto.Devices
{
    [Guid("620CD45F-351F-41E7-B78B-F9A508B5CB8F")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDistoDevice : ISurveyDevice
    {
        bool IsDeviceLeveled();

        DistoPingResult Ping();
    }
}
