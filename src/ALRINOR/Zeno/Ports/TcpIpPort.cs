/*
 * Connects a TCP client to IPAddress:PortNumber and reads through the base buffer. Each read first
 * moves whatever the socket has available into _dataBuffer, then serves the oldest buffered bytes,
 * so reads don't block on an empty socket. Writes go straight to the network stream, with text
 * sent as ASCII. Discarding buffers, ReadTo and WriteByte throw NotSupportedException.
 */
#region using

using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

#endregion

namespace ALRINOR.Zeno.Ports
{
    internal class TcpIpPort : IpPortBase, ITcpIpPort
    {
        private readonly TcpClient _tcpClient;

        public TcpIpPort(IPAddress adress, int tcpEventPort)
        {
            IPAddress = adress;
            PortName = adress.ToString();
            PortNumber = tcpEventPort;
            _tcpClient = new TcpClient(AddressFamily.InterNetwork);
            
        }

        /// <summary>
        /// Overrides the base chunk read so ReadLine also takes in pending socket data; the result
        /// is trimmed to the bytes actually delivered.
        /// </summary>
        internal override byte[] ReadBytes()
        {
            byte[] buffer = new byte[1024];
            int count = ReadBytes(buffer, 0, buffer.Length);
            var tmp = new byte[count];
            Array.Copy(buffer,tmp,count);
            return tmp;
        }

        #region Overrides of IpPortBase

        /// <summary>
        /// Bytes waiting in the socket plus unread buffered ones; 0 when closed or disconnected.
        /// </summary>
        public override int BytesToRead
        {
            get
            {
                if (IsOpen)
                {
                    return _tcpClient.Client.Available + base.BytesToRead;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        public IPAddress IPAddress { get; set; }

        public int PortNumber { get; set; }

        public override void Close()
        {
            // The base flag, not IsOpen: after a failed connect or a lost connection the socket no
            // longer reports Connected, and the flag must still be cleared and the client disposed.
            if (base.IsOpen)
            {
                base.Close();
                // base.Close checks the overridden IsOpen, which is false once the socket has
                // disconnected, so the flag is cleared here explicitly.
                base.IsOpen = false;
                _tcpClient.Close();
            }
        }

        public override void DiscardInBuffer()
        {
            throw new NotSupportedException();
        }

        public override void DiscardOutBuffer()
        {
            throw new NotSupportedException();
        }

        public override bool IsOpen
        {
            get
            {
                return base.IsOpen && _tcpClient.Client.Connected;
            }
        }

        public override void Open()
        {
            if (!IsOpen)
            {
                base.Open();
                // Blocks until the connection is made, or throws.
                _tcpClient.Connect(IPAddress, PortNumber);
            }
        }

        public override int ReadByte()
        {
            if (_tcpClient.Client.Available > 0)
            {
                WriteToBuffer((byte)_tcpClient.GetStream().ReadByte());
            }

            return base.ReadByte();
        }

        public override int ReadBytes(byte[] byBuffer, int nOffset, int nCount)
        {
            if (_tcpClient.Client.Available > 0)
            {
                // Runs only when data is waiting, so Read doesn't block. It uses the caller's
                // buffer as scratch, and the base read then overwrites that buffer with the oldest
                // buffered bytes.
                int count = _tcpClient.GetStream().Read(byBuffer, nOffset, nCount);
                WriteToBuffer(byBuffer, nOffset, count);
            }
            return base.ReadBytes(byBuffer, nOffset, nCount);
        }

        public override string ReadTo(string strTo)
        {
            throw new NotSupportedException();
        }

        public override void WriteByte(byte by)
        {
            throw new NotSupportedException();
        }

        public override void WriteBytes(byte[] byBuffer, int nOffset, int nCount)
        {
            _tcpClient.GetStream().Write(byBuffer, nOffset, nCount);
        }

        public override void WriteLine(string strText)
        {
            WriteText(strText + NewLine);
        }

        public override void WriteText(string strText)
        {
            // Always ASCII, ignoring the Encoding property; characters outside ASCII are sent as
            // '?'.
            var bytes = System.Text.Encoding.ASCII.GetBytes(strText);
            _tcpClient.GetStream().Write(bytes, 0, bytes.Length);
        }
    }
}
