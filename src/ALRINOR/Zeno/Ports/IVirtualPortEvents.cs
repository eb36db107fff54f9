using System.IO.Ports;

namespace ALRINOR.Zeno.Ports
{
    /// <summary>Event sink for ALRINOR.Zeno.Ports.SerialPort events.</summary>
    public interface IVirtualPortEvents
    {
        /// <summary>Event raised when data is received via the port.</summary>
        event SerialDataReceivedEventHandler DataReceived;
    }
}
