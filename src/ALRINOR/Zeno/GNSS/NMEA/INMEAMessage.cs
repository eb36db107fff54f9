/*
 * Common base of the NMEA sentence interfaces: raw message text, message type, and a validity
 * check on a string.
 */
namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface INMEAMessage
    {
        string Message { get; }

        bool IsValid(string strMsg);

        NMEAMessageType MessageType { get; }
    }
}
