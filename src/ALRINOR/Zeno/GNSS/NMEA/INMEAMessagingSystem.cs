using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    /// <summary>
    /// Overloads with and without MsgType act on one type or on all types. COM sees the overloads
    /// under distinct exported names.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Guid("DB82F138-1F61-44d4-B381-35F1110FC1D0")]
    public interface INMEAMessagingSystem
    {
        INMEALoggingPort[] LoggingPorts { get; set; }

        /// <summary>
        /// Returns the logging state for the NMEA messaging system.
        /// </summary>
        /// <returns>True - if the NMEA messaging system is logging, false otherwise</returns>
        bool IsLogging();

        /// <summary>
        /// Returns the logging state for a particular NMEA message type.
        /// </summary>
        /// <param name="MsgType">NMEA message type.</param>
        /// <returns> True if the NMEA message type passed is logging, false otherwise </returns>
        bool IsLogging(NMEAMessageType MsgType);

        /// <summary>
        /// Stops the logging of all the available NMEA message types.
        /// </summary>
        void StopLogging();

        /// <summary>
        /// Stops the logging of a particular NMEA message type.
        /// </summary>
        /// <param name="MsgType">NMEA message type.</param>
        void StopLogging(NMEAMessageType MsgType);

        /// <summary>
        /// Starts the logging of all the available NMEA message types.
        /// </summary>
        void StartLogging();

        /// <summary>
        /// Starts the logging of a particular NMEA message type.
        /// </summary>
        /// <param name="MsgType">NMEA message type.</param>
        void StartLogging(NMEAMessageType MsgType);

        /// <summary>
        /// Sets the logging rate of a NMEA message type.
        /// </summary>
        /// <param name="MsgType">NMEA message type.</param>
        /// <param name="Rate">Rate for the NMEA messages of type MsgType.</param>
        void SetLoggingRate(NMEAMessageType MsgType,
                            double Rate);

        INMEALoggingInfo GetLoggingInfo(NMEAMessageType MsgType);

        /// <summary>
        /// This is hidden from COM because IEnumerable of an interface type does not marshal to COM
        /// clients. Those clients use the per-type overload instead.
        /// </summary>
        [ComVisible(false)]
        IEnumerable<INMEALoggingInfo> GetLoggingInfo();
    }
}
