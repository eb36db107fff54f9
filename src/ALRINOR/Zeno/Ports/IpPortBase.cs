/*
 * Gives IP ports a receive buffer and line reading on top of it. Subclasses append received bytes
 * with WriteToBuffer and may override the ReadBytes methods to pull from their sockets first.
 * Every read path consumes from the front of _dataBuffer by advancing _handledBytes, then lets
 * CleanUp compact the stream. ReadLine splits on the single NewLine character, carrying an
 * unfinished line across calls in _lineBuilder and returning bytes read past the newline to the
 * buffer front. Open and Close set the open flag, and Close also empties the receive buffer.
 */
#region using

using System;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Reflection;

#endregion

namespace ALRINOR.Zeno.Ports
{
    /// <summary>
    /// Received bytes are appended to _dataBuffer; _handledBytes counts those consumed and not yet discarded, and
    /// BytesToRead is the difference.
    /// </summary>
    internal abstract class IpPortBase : IVirtualPort2
    {

        /// <summary>
        /// This object is used for logging.
        /// </summary>
        protected static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected IpPortBase()
        {
            _dataBuffer = new MemoryStream(153600);
            _lineBuilder = new MemoryStream(153600);
            // _newLine is still null here, and null + '\r' yields "\r", so the default line end is
            // a carriage return and passes the one-character check.
            NewLine += '\r';
        }

        #region IVirtualPort2 Member

        public string PortName { get; set; }

        public string Logfile { get; set; }

        public string NewLine
        {
            get
            {
                return _newLine;
            }
            set
            {
                // ReadLine compares single bytes against NewLine[0], hence the length rule.
                if (value.Length != 1) throw new Exception("only on character line endings are supported");
                _newLine = value;

            }
        }

        private string _newLine;

        public virtual void Close()
        {
            if (IsOpen)
            {
                _isOpen = false;
                _dataBuffer.SetLength(0);
                _dataBuffer.Position = 0;
                _handledBytes = 0;
            }
        }

        public System.Text.Encoding Encoding
        {
            get;
            set;
        }

        public virtual int BytesToRead
        {
            get
            {
                // Counts only bytes already in _dataBuffer; subclasses add what their sockets have
                // waiting.
                return (int)_dataBuffer.Length - _handledBytes;
            }
        }

        public abstract void DiscardInBuffer();

        public virtual bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set { _isOpen = value; }
        }

        public int ReadTimeout { get; set; }

        public virtual void Open()
        {
            IsOpen = true;
        }

        public virtual int ReadByte()
        {

            // GetBuffer returns the whole backing array, which can be longer than Length, so the
            // index is checked against Length and not the array size.
            if (_handledBytes >= _dataBuffer.Length) return -1;
            byte by = _dataBuffer.GetBuffer()[_handledBytes++];
            CleanUp();
            return by;
        }

        internal virtual byte[] ReadBytes()
        {
            // Returns at most 1024 bytes per call; an empty buffer yields an empty array.
            var buffer= new byte[_dataBuffer.Length - _handledBytes < 1024? (int)_dataBuffer.Length - _handledBytes : 1024];
            ReadBytesFromBuffer(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Returns null until a full line is available. Each call takes one chunk, and if the chunk
        /// has no newline it is stored in _lineBuilder for a later call. Example: for chunk
        /// "ab\rcd" with NewLine "\r", counter stops at 3, "ab" (after anything stored earlier) is
        /// returned without the newline, and "cd" goes back to the buffer front for the next call.
        /// Text is decoded as ASCII regardless of the Encoding property.
        /// </summary>
        public string ReadLine()
        {
            String str = null;
            if (IsOpen && BytesToRead > 0)
            {
                byte[] bar = ReadBytes();
                log.Debug(Encoding.ASCII.GetString(bar, 0, bar.Length));
                int counter = 0;
                for (int index = 0; index < bar.Length; index++)
                {
                    counter++;
                    if (bar[index] == NewLine[0])
                    {
                        _lineBuilder.Write(bar, 0, index);
                        str = Encoding.ASCII.GetString(_lineBuilder.GetBuffer(), 0, (int)_lineBuilder.Position);
                        _lineBuilder.Position = 0;
                        _lineBuilder.SetLength(0);
                        break;
                    }
                }
                if (str == null)
                {
                    _lineBuilder.Write(bar, 0, bar.Length);
                }
                if (bar.Length - counter > 0)
                {
                    PutBack(bar, counter, bar.Length - counter);
                    log.Debug("wrote to buffer: " + Encoding.ASCII.GetString(bar, counter, bar.Length - counter));
                }
            }
            return str;
        }

        /// <summary>
        /// Compacts only once the consumed part is at least as large as the unread part, so each
        /// compaction copies no more bytes than it discards. Example: with Length 10 and 6 handled,
        /// 4 bytes move to the front; with 3 handled, nothing moves. Position is set to the new
        /// Length so the next WriteToBuffer appends.
        /// </summary>
        void CleanUp()
        {
            int remaining = (int)_dataBuffer.Length - _handledBytes;
            if (_handledBytes == 0 || _handledBytes < remaining) return;
            byte[] buf = _dataBuffer.GetBuffer();
            Buffer.BlockCopy(buf, _handledBytes, buf, 0, remaining);
            _dataBuffer.SetLength(remaining);
            _dataBuffer.Position = remaining;
            _handledBytes = 0;
        }

        /// <summary>
        /// Rebuilds the stream as the put-back bytes followed by the still-unread ones, so the
        /// put-back bytes are read first.
        /// </summary>
        private void PutBack(byte[] b, int offSet, int count)
        {
            int remaining = (int)_dataBuffer.Length - _handledBytes;
            byte[] rest = new byte[remaining];
            Array.Copy(_dataBuffer.GetBuffer(), _handledBytes, rest, 0, remaining);
            _dataBuffer.SetLength(0);
            _dataBuffer.Position = 0;
            _handledBytes = 0;
            _dataBuffer.Write(b, offSet, count);
            _dataBuffer.Write(rest, 0, remaining);
        }

        protected void WriteToBuffer(byte b)
        {
             _dataBuffer.WriteByte(b);
        }

        protected void WriteToBuffer(byte[] b)
        {
            _dataBuffer.Write(b, 0, b.Length);
        }

        protected void WriteToBuffer(byte[] b, int offSet, int count)
        {
            _dataBuffer.Write(b, offSet, count);
        }

        /// <summary>
        /// Index of the first unread byte in _dataBuffer; everything before it is consumed and
        /// waits for CleanUp.
        /// </summary>
        protected int _handledBytes;

        public int WriteTimeout { get; set; }

        /// <summary>
        /// Copies at most the unread count and returns how many bytes were copied, 0 when the
        /// buffer is empty.
        /// </summary>
        private int ReadBytesFromBuffer(byte[] byBuffer, int nOffset, int nCount)
        {

            nCount = nCount > _dataBuffer.Length - _handledBytes
                             ? (int)_dataBuffer.Length - _handledBytes
                             : nCount;
            System.Array.Copy(_dataBuffer.GetBuffer(), _handledBytes, byBuffer, nOffset, nCount);
            _handledBytes += nCount;
            CleanUp();

            return nCount;
        }

        public virtual int ReadBytes(byte[] byBuffer, int nOffset, int nCount)
        {

            return ReadBytesFromBuffer(byBuffer, nOffset, nCount);
        }

        public abstract string ReadTo(string strTo);

        public abstract void WriteText(string strText);

        public abstract void WriteLine(string strText);

        public abstract void WriteBytes(byte[] byBuffer, int nOffset, int nCount);

        public abstract void WriteByte(byte by);

        public abstract void DiscardOutBuffer();

        #endregion

        private bool _isOpen;

        #region fields

        protected MemoryStream _dataBuffer;
        protected MemoryStream _lineBuilder;

        #endregion
    }
}
