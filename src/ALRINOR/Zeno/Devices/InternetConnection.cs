namespace ALRINOR.Zeno.Devices
{
    /// <summary>
    /// The protocol of a dial up connection.
    /// </summary>
    internal enum DialUpProtocol
    {
        /// <summary>
        /// Analog.
        /// </summary>
        Analog = 0,

        /// <summary>
        /// ISDN 110.
        /// </summary>
        ISDN110 = 1,

        /// <summary>
        /// ISDN 120.
        /// </summary>
        ISDN120 = 2
    }

    /// <summary>
    /// The type of an internet connection.
    /// </summary>
    internal enum InternetConnectionType
    {
        /// <summary>
        /// Dial up connection.
        /// </summary>
        DialUp = 0,

        /// <summary>
        /// Access point name.
        /// </summary>
        AccessPointName = 1,

        /// <summary>
        /// Already active connection.
        /// </summary>
        Active = 2
    }
}
