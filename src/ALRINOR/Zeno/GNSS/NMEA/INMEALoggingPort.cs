/*
 * COM-visible output port for NMEA logging. It has a fixed port name, an editable display name, an
 * active flag, a Bluetooth flag and serial settings, and it is opened, written to line by line,
 * and closed.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Ports;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Guid("48A38877-6593-4f39-B55E-9F3FC699E7FB")]
    public interface INMEALoggingPort
    {
        string PortName { get; }
        string DisplayName { get; set; }

        bool Active { get; set; }

        bool IsBluetoothPort { get; set; }

        ISerialPort Settings { get; set; }

        void Open();

        void Close();

        void WriteLine(string strMessage);
    }
}
