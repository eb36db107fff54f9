/*
 * Exchanges UDP datagrams with IPAddress:PortNumber from a local socket bound to the same port
 * number. Open creates the socket. ReadBytes() waits for one datagram, drops it if it came from
 * one of this host's addresses, and otherwise appends it to the base buffer, which ReadLine then
 * splits into lines. Text sends, whole-buffer sends and ReadLine work; the other byte operations
 * throw NotSupportedException.
 */
#region using

using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

#endregion

namespace ALRINOR.Zeno.Ports
{
    internal class UdpIpPort : IpPortBase, IUdpIpPort
    {
        private IPEndPoint _endpoint;
        private UdpClient _udpClient;
        public UdpIpPort(IPAddress adress, short portNumber)
        {

            IPAddress = adress;
            PortName = adress.ToString();
            PortNumber = portNumber;
        }

        internal override byte[] ReadBytes()
        {
            var iep = new IPEndPoint(_endpoint.Address,_endpoint.Port);
            // Blocks until a datagram arrives; iep is replaced by the sender's endpoint.
            var bar = _udpClient.Receive(ref iep);
            // With broadcast on, the socket can receive its own sends. A datagram from any local
            // address is dropped and an empty chunk is returned, which ReadLine treats as no data.
            var ips = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            foreach (var address in ips )
            {
                if (address.Equals(iep.Address)) return new byte[0];

            }
            WriteToBuffer(bar);
            return base.ReadBytes();
        }

        #region Overrides of IpPortBase

        /// <summary>
        /// Throws when closed instead of returning 0; ReadLine checks IsOpen first, so it is not
        /// affected.
        /// </summary>
        public override int BytesToRead
        {
            get
            {
                if (IsOpen)
                {
                    return _udpClient.Client.Available + base.BytesToRead;
                }
                throw new Exception("port is not open");
            }
        }

        #endregion

        public IPAddress IPAddress { get; set; }

        public int PortNumber { get; set; }

        public override void Close()
        {
            if (IsOpen)
            {
                base.Close();
                _udpClient.Close();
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

        public override void Open()
        {
            if (!IsOpen)
            {
                base.Open();
                this._endpoint = new IPEndPoint(IPAddress, PortNumber);
                // Binds the local port to the same number as the remote one.
                this._udpClient = new UdpClient(PortNumber);
                // The Disto search sends its "who" to the subnet's broadcast address.
                this._udpClient.EnableBroadcast = true;
                
            }
        }

        public override int ReadByte()
        {
            throw new NotSupportedException();
        }

        public override int ReadBytes(byte[] byBuffer, int nOffset, int nCount)
        {
            throw new NotSupportedException();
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
            // This Send overload has no offset parameter and always sends from index 0.
            if (nOffset >0) throw new NotSupportedException("offset is not supported");
            this._udpClient.Send(byBuffer, nCount,_endpoint);
        }

        public override void WriteLine(string strText)
        {
            WriteText(strText + NewLine);
        }

        public override void WriteText(string strText)
        {
            // ASCII regardless of the Encoding property, sent as one datagram per call.
            var bytes = System.Text.Encoding.ASCII.GetBytes(strText);
            this._udpClient.Send(bytes, bytes.Length, _endpoint);
        }
    }
}
