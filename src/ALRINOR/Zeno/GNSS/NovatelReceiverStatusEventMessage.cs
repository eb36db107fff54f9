/*
 * Decodes a receiver status event log into the status word, bit position and event type, then
 * reads and discards a 32-byte text field before the CRC check.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// RXSTATUSEVENT log: a status word bit that was set or cleared.
    /// </summary>
    internal class NovatelReceiverStatusEventMessage : NovatelMessage
    {
        public uint ulStatusWord;
        public uint ulBitPosition;
        public uint ulEventType;

        public NovatelReceiverStatusEventMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.ReceiverStatusEvent; }
        }

        public override void Read()
        {
            base.Read();

            ulStatusWord = m_BinaryReader.ReadUInt32();
            ulBitPosition = m_BinaryReader.ReadUInt32();
            ulEventType = m_BinaryReader.ReadUInt32();
            // ReadString throws end-of-stream if fewer than 32 bytes remain.
            ReadString(32);

            ReadCRC();
        }
    }
}
