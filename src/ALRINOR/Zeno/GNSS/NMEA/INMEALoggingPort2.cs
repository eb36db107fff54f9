/*
 * Adds writing of raw bytes, from an offset and for a length, to a logging port.
 */
namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface INMEALoggingPort2
    {
        void Write(byte[] arr,
                   int nOffset,
                   int nSize);
    }
}
