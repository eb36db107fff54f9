using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    /// <summary>
    /// This describes one message type's rate and logging state.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("B00C6CDB-E7C4-4e87-91D9-5711B161FCA4")]
    public interface INMEALoggingInfo
    {
        double LoggingRate { get; }
        NMEAMessageType MessageType { get; }

        /// <summary>
        /// Returns the logging state for the concerned message type.
        /// </summary>
        /// <returns>True - if the concerned message type is logging, false otherwise </returns>
        bool IsLogging();
    }
}
