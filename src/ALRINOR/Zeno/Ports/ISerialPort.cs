using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Ports
{
    /// <summary>
    /// This GUID is referenced by INMEALoggingPort.Settings and must remain stable.
    /// </summary>
    [ComVisible(true)]
    [Guid("926F13D2-4A8B-4b4d-AEF4-D6E3FD731415")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISerialPort
    {
        /// <summary>
        /// Gets or sets the port for communications, including but not limited to all available COM ports.
        /// </summary>
        string PortName { get; set; }

        /// <summary>
        /// Values are stored as given, and the valid ranges depend on the port implementation.
        /// </summary>
        int BaudRate { get; set; }

        int DataBits { get; set; }

        SerialPortParity Parity { get; set; }

        SerialPortStopBits StopBits { get; set; }

        SerialPortHandshake Handshake { get; set; }
    }
}
