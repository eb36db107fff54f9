namespace ALRINOR.Zeno.Ports
{
    /// <summary>
    /// This interface defines the methods to encapsulate platform specific
    /// implementations to send data over a serial port.
    /// </summary>
    internal interface ISerialDataTransfer
    {
        /// <summary>
        /// The windows platform specific implementation expects the QCN-serial-sdk driver
        /// to access the internal serial port hardware.
        /// </summary>
        string PortName { get; set; }

        /// <summary>
        /// This function needs to be called prior to the function Open.
        /// Since Init can take substantial time, it needs to be performed lazily.
        /// </summary>
        void Init();

        /// <summary>
        /// Opens the serial port
        /// </summary>
        void Open();

        /// <summary>
        /// Closes the serial port
        /// </summary>
        void Close();

        /// <summary>
        /// Returns true if the serial port is open, otherwise false.
        /// </summary>
        bool IsOpen();

        /// <summary>
        /// The return value is the number of bytes actually transferred, which may be less than
        /// nCount.
        /// </summary>
        int Read(byte[] byBuffer,
                 int nOffset,
                 int nCount);

        int Write(byte[] byBuffer,
                  int nOffset,
                  int nCount);
    }
}
