/*
 * Port abstraction that measurement devices use to talk to their instrument, in the style of a
 * serial port. It is opened and closed, reads by byte, by line or up to a delimiter, and writes
 * text, lines or raw bytes. It also has a read timeout, an input buffer discard, a count of
 * received bytes waiting, a newline string, a text encoding and a log file name.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ALRINOR.Zeno.Ports
{
    [ComVisible(true)]
    [Guid("F615D90E-5152-4d0a-9FB3-8F3842229C41")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IVirtualPort
    {
        string PortName { get; set; }

        string Logfile { get; set; }

        string NewLine { get; set; }

        Encoding Encoding { get; set; }

        /// <summary>
        /// Represents the number of bytes available in the receive buffer.
        /// </summary>
        int BytesToRead { get; }

        bool IsOpen { get; }

        int ReadTimeout { get; set; }

        void Open();

        void Close();

        void DiscardInBuffer();

        int ReadByte();

        string ReadLine();

        string ReadTo(string strTo);

        void WriteText(string strText);

        void WriteLine(string strText);

        void WriteBytes(byte[] byBuffer,
                        int nOffset,
                        int nCount);
    }
}
