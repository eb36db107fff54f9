using System;
using System.Collections.Generic;
using ALRINOR.Zeno.GNSS.Utilities;

namespace ALRINOR.Zeno.GNSS
{
    internal class NovatelRangeCompact4Message : NovatelObservationMessage
    {
        /// <summary>
        /// Utility class for bit manipulation
        /// </summary>
        public class BitReader
        {
            private int m_nNumBits;
            private byte[] m_arrData;
            private bool m_bLittleEndian = false;

            /// <summary>
            /// Initializes a new instance of the <see cref="BitReader"/> class.
            /// </summary>
            public BitReader()
            {
            }

            /// <summary>
            /// Gets or sets the index.
            /// </summary>
            /// <value>The index.</value>
            public int Index { get; set; }
            /// <summary>
            /// Sets a value indicating whether this <see cref="BitReader"/> is little endian.
            /// </summary>
            /// <value><c>true</c> if little endian; otherwise, <c>false</c>.</value>
            public bool LittleEndian
            {
                set
                {
                    m_bLittleEndian = value;
                }
            }

            /// <summary>
            /// Determines whether this instance is little endian.
            /// </summary>
            /// <returns><c>true</c> if this instance is little endian; otherwise, <c>false</c>.</returns>
            public bool IsLittleEndian()
            {
                return m_bLittleEndian;
            }

            /// <summary>
            /// Gets or sets the data.
            /// </summary>
            /// <value>The data.</value>
            public byte[] Data
            {
                get
                {
                    return m_arrData;
                }
                set
                {
                    m_arrData = value;
                    m_nNumBits = m_arrData.Length * 8;
                }
            }

            /// <summary>
            /// Reads the specified number bits.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <param name="bSigned">if set to <c>true</c> [b signed].</param>
            /// <returns>byte[].</returns>
            /// <exception cref="System.Exception">InvalidDataException</exception>
            /// <seealso cref="LittleEndian"/>
            public byte[] Read(int nNumBits, bool bSigned)
            {
                int nStart = Index;
                int nEnd = Index + nNumBits - 1;

                // A zero or negative width gives nEnd < nStart and throws, as does any read
                // reaching past the last bit of Data. Index is left unchanged on a throw.
                if (nEnd < nStart || nEnd >= m_nNumBits)
                {
                    throw new Exception("InvalidDataException");
                }

                // Example: Index 13 starts in byte 1. Each output byte takes the top 3 bits of
                // that byte (shift right 5) and the low 5 bits of the next byte (shift left 3).
                int nArrayStart = nStart / 8, nArrayEnd = nEnd / 8, nShiftRight = nStart % 8, nShiftLeft = 8 - nShiftRight;

                // Rounded up to whole bytes, so 11 bits take 2 bytes. The top byte then holds 3
                // stray bits that are cleared or sign-filled below.
                int nLength = (int)Math.Ceiling(nNumBits / 8.0);
                // no matter the endian-ness of the machine, we need to store extracted bits
                // as big endian, so when we check the high bit, we are actually checking the 
                // left -most bit serially in the block of bytes we are going to return
                byte[] arrDataValue = new byte[nLength];

                // extract the bits into our artificial block of bytes we are going to return
                // each byte can be composed of at most bits that are in two arrays
                // so we assume we are off a byte, we will need to take the bits from the first
                // to the right, and the remaining bits will come 'shifted' to the left from the
                // second byte we are looking at
                // Example:
                // array: AAA-BBBBB
                // extracting: EEEEE
                // so the second E would be made of the single A in the first array (and that occupies the right most position)
                // plus the remaining 4 B's in the second array
                // that will results as 'shifted' 8-4 (the length we are extracting) bits to the left
                {
                    int arrayIndex = 0, currentArrayStart = nArrayStart;
                    while (arrayIndex < nLength)
                    {
                        // With LittleEndian set, the first extracted byte (lowest source bits)
                        // lands at index 0, so the returned array is least-significant byte first.
                        // Otherwise the order is reversed.
                        arrDataValue[IsLittleEndian() ? arrayIndex : nLength - 1 - arrayIndex] = (byte)((m_arrData[currentArrayStart] >> nShiftRight) |
                            (nShiftRight == 0 || currentArrayStart == nArrayEnd ? 0 : (m_arrData[currentArrayStart + 1] << nShiftLeft)));
                        arrayIndex++; currentArrayStart++;
                    }
                }

                // Count of meaningful bits in the most significant output byte. It is 0 when the
                // width is a multiple of 8, and no masking is needed then.
                int nDelta = nNumBits % 8;

                // we need to clear the bits we are not using
                if (nDelta != 0)
                {
                    byte bTemp = 0;
                    // The most significant byte is picked by host endianness. With LittleEndian
                    // set on a little-endian host, this is the last byte.
                    int nIndex = BitConverter.IsLittleEndian ? nLength - 1 : 0;

                    // if signed and negative, ex: 1111 0000

                    if (bSigned && (arrDataValue[nIndex] & (1 << (nDelta - 1))) != 0)
                    {
                        // Sign extension fills the unused upper 8 - nDelta bits with ones. For
                        // nDelta 3 the mask is 0xF8.
                        for (int i = 0; i < (8 - nDelta); i++)
                        {
                            bTemp = (byte)((bTemp >> 1) | 0x80);
                        }

                        arrDataValue[nIndex] |= bTemp;
                    }
                    else
                    {
                        // Otherwise only the low nDelta bits are kept. For nDelta 3 the mask is
                        // 0x07.
                        for (int i = 0; i < nDelta; i++)
                        {
                            bTemp = (byte)((bTemp << 1) | 1);
                        }

                        arrDataValue[nIndex] &= bTemp;
                    }
                }

                // Index advances only after a successful read, so consecutive calls consume the
                // stream strictly in order.
                Index += nNumBits;

                return arrDataValue;
            }

            /// <summary>
            /// Reads the byte.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.Byte.</returns>
            public byte ReadByte(int nNumBits)
            {
                unsafe
                {
                    // The private overload guarantees at least one byte, so taking element 0 is
                    // always in range.
                    fixed (byte* pValue = &Read(1, nNumBits, false)[0])
                    {
                        return *pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the s byte.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.SByte.</returns>
            public sbyte ReadSByte(int nNumBits)
            {
                unsafe
                {
                    fixed (byte* pValue = &Read(1, nNumBits, true)[0])
                    {
                        return *(sbyte*)pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the int16.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.Int16.</returns>
            public Int16 ReadInt16(int nNumBits)
            {
                unsafe
                {
                    fixed (byte* pValue = &Read(2, nNumBits, true)[0])
                    {
                        // The pointer reads the array in host byte order. That is only valid
                        // because Read(size, ...) pads the array to exactly the type's size.
                        return *(Int16*)pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the u int16.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.UInt16.</returns>
            public UInt16 ReadUInt16(int nNumBits)
            {
                unsafe
                {
                    fixed (byte* pValue = &Read(2, nNumBits, false)[0])
                    {
                        return *(UInt16*)pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the int32.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.Int32.</returns>
            public Int32 ReadInt32(int nNumBits)
            {
                unsafe
                {
                    fixed (byte* pValue = &Read(4, nNumBits, true)[0])
                    {
                        return *(Int32*)pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the u int32.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.UInt32.</returns>
            public UInt32 ReadUInt32(int nNumBits)
            {
                unsafe
                {
                    fixed (byte* pValue = &Read(4, nNumBits, false)[0])
                    {
                        return *(UInt32*)pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the int64.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.Int64.</returns>
            public Int64 ReadInt64(int nNumBits)
            {
                unsafe
                {
                    fixed (byte* pValue = &Read(8, nNumBits, true)[0])
                    {
                        return *(Int64*)pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the u int64.
            /// </summary>
            /// <param name="nNumBits">The number bits.</param>
            /// <returns>System.UInt64.</returns>
            public UInt64 ReadUInt64(int nNumBits)
            {
                unsafe
                {
                    fixed (byte* pValue = &Read(8, nNumBits, false)[0])
                    {
                        return *(UInt64*)pValue;
                    }
                }
            }

            /// <summary>
            /// Reads the specified n size of type.
            /// </summary>
            /// <param name="nSizeOfType">Size of the n type of.</param>
            /// <param name="nNumBits">The n number bits.</param>
            /// <param name="bSigned">if set to <c>true</c> [b signed].</param>
            /// <returns>System.Byte[].</returns>
            /// <exception cref="System.Exception">InvalidDataException</exception>
            private byte[] Read(int nSizeOfType, int nNumBits, bool bSigned)
            {
                // A width larger than the target type throws; for example, 17 bits into an Int16
                // is refused.
                if (nNumBits > (8 * nSizeOfType))
                {
                    throw new Exception("InvalidDataException");
                }

                // A signed value comes back already sign-filled within its top byte. The padding
                // below extends that sign into the remaining whole bytes.
                byte[] arrDataValue = Read(nNumBits, bSigned);

                if (nSizeOfType <= arrDataValue.Length)
                {
                    return arrDataValue;
                }

                // Bytes are copied to the low indices, and the added high bytes start as zero.
                // This gives zero extension for unsigned reads.
                byte[] arrDataValueExtended = new byte[nSizeOfType];

                for (int i = 0; i < arrDataValue.Length; i++)
                {
                    arrDataValueExtended[i] = arrDataValue[i];
                }

                if (bSigned)
                {
                    int nIndex = BitConverter.IsLittleEndian ? arrDataValue.Length - 1 : 0;

                    // if negative, ex: 1111 0000
                    if ((arrDataValueExtended[nIndex] & 0x80) != 0)
                    {
                        // The sign is taken from bit 7 of the top copied byte, which
                        // Read(nNumBits, true) has already sign-filled. Example: a 20-bit negative
                        // read as Int32 gets 0xFF in byte 3.
                        for (int i = arrDataValue.Length; i < arrDataValueExtended.Length; i++)
                            arrDataValueExtended[i] = 0xff;
                    }
                }
                return arrDataValueExtended;
            }
        }
        /// <summary>
        /// unPRN is the adjusted satellite id. lstSignals holds one entry per signal present for
        /// that satellite, in signal-mask order.
        /// </summary>
        private struct SatSignalInfo
        {
            public UInt16 unPRN;
            public List<FrequencyType> lstSignals;
        }
        /// <summary>
        /// The m_d primary doppler
        /// </summary>
        private double m_dPrimaryDoppler = 0;
  
        /// <summary>
        /// The m_d primary pseudorange
        /// </summary>
        private double m_dPrimaryPseudorange = 0;

        /// <summary>
        /// Prevents a default instance of the <see cref="NovatelRangeCompact4Message"/> class from being created.
        /// </summary>
        private NovatelRangeCompact4Message()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NovatelRangeCompact4Message"/> class.
        /// </summary>
        /// <param name="Msg">The MSG.</param>
        public NovatelRangeCompact4Message(byte[] Msg) : base(Msg) { }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public override MessageType Type
        {
            get
            {
                return MessageType.RangeCompact4;
            }
        }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        public override void Read()
        {
            ReadHeader();

            // The list is rebuilt on every Read, so a reused instance never accumulates results
            // from earlier messages.
            m_lstSatInfo = new List<SatelliteRangeInfo>();

            // The declared length is clamped to the bytes actually left in a seekable stream. With
            // the clamp, a short buffer makes the BitReader throw instead of ReadBytes
            // over-reading.
            int nDataLength = m_BinaryReader.ReadInt32();

            if (m_BinaryReader.BaseStream.CanSeek)
            {
                long lRemaining = m_BinaryReader.BaseStream.Length - m_BinaryReader.BaseStream.Position;
                if (nDataLength > lRemaining)
                    nDataLength = (int)Math.Max(0L, lRemaining);
            }

            BitReader bitReader = new BitReader
            {
                Data = m_BinaryReader.ReadBytes(nDataLength),
                LittleEndian = true
            };

            // Bit n of the 16-bit system mask selects system code n. Codes with no mapping become
            // SatelliteSystem.Unknown, but a block is still read for them.
            UInt64 ulBitMask = 0x0001;

            UInt16 u16SystemMask = bitReader.ReadUInt16(16);

            List<SatelliteSystem> lstSampleSatSys = new List<SatelliteSystem>();

            for (byte by = 0; by < 16; by++)
            {
                if ((u16SystemMask & ulBitMask) != 0)
                    lstSampleSatSys.Add(ConvertSatSys(by));

                ulBitMask <<= 1;
            }
            // The stream order must be followed exactly: for each system, satellite and signal
            // masks come first, then one measurement record per satellite. Any miscount shifts
            // every later field.
            foreach (SatelliteSystem satSys in lstSampleSatSys)
            {
                List<SatSignalInfo> lstSignalInfo = ReadSatelliteSignalBlock(satSys, bitReader);

                foreach (SatSignalInfo info in lstSignalInfo)
                {
                    // Differential Reference Indicator (DRI) not explained in Novatel manual
                    if (bitReader.ReadByte(1) == 1)
                        throw new NotSupportedException("Differential Measurement Blocks not supported");

                    bitReader.ReadByte(3); // space for future extension
                    // The 5-bit GLONASS frequency offset is present only for GLONASS. It is stored
                    // as read, and 7 is subtracted when the wavelength is looked up.
                    byte byGlonassFreqOffset = satSys == SatelliteSystem.Glonass ? bitReader.ReadByte(5) : (byte)0;
                    // The first signal of each satellite is the primary record, with full-width
                    // fields. Later signals carry deltas from the primary pseudorange and Doppler.
                    bool bFirstBlock = true;

                    foreach (FrequencyType freqType in info.lstSignals)
                    {
                        SatelliteRangeInfo satInfo = new SatelliteRangeInfo
                        {
                            unPRN = info.unPRN,
                            nGlonassFreqChannelNo = byGlonassFreqOffset
                        };

                        ReadMeasurementSignalBlock(satSys, bFirstBlock, freqType, ref satInfo, bitReader);

                        bFirstBlock = false;

                        m_lstSatInfo.Add(satInfo);
                    }
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Converts the sat sys.
        /// </summary>
        /// <param name="eSatSys">The e sat sys.</param>
        /// <returns>System.Byte.</returns>
        private byte ConvertSatSys(SatelliteSystem eSatSys)
        {
            // Unmapped systems fall back to SatelliteSystemOther.
            byte byRetVal = (byte)SatSystemType.SatteliteSystemType_Other;

            switch (eSatSys)
            {
                case SatelliteSystem.GPS:
                    byRetVal = (byte)SatSystemType.SatteliteSystemType_GPS;
                    break;
                case SatelliteSystem.Glonass:
                    byRetVal = (byte)SatSystemType.SatteliteSystemType_Glonass;
                    break;
                case SatelliteSystem.SBAS:
                    byRetVal = (byte)SatSystemType.SatteliteSystemType_SBAS;
                    break;
                case SatelliteSystem.Galileo:
                    byRetVal = (byte)SatSystemType.SatteliteSystemType_Galileo;
                    break;
                case SatelliteSystem.BeiDou:
                    byRetVal = (byte)SatSystemType.SatteliteSystemType_BeiDou;
                    break;
                case SatelliteSystem.QZSS:
                    byRetVal = (byte)SatSystemType.SatteliteSystemType_QZSS;
                    break;
            }

            return byRetVal;
        }

        /// <summary>
        /// Converts the sat sys.
        /// </summary>
        /// <param name="bySatSys">The by sat sys.</param>
        /// <returns>SatelliteSystem.</returns>
        private SatelliteSystem ConvertSatSys(byte bySatSys)
        {
            // Only codes 0, 1, 2, 5, 6 and 7 are mapped; every other code yields Unknown.
            SatelliteSystem eRetVal = SatelliteSystem.Unknown;

            switch (bySatSys)
            {
                case 0:
                    eRetVal = SatelliteSystem.GPS;
                    break;
                case 1:
                    eRetVal = SatelliteSystem.Glonass;
                    break;
                case 2:
                    eRetVal = SatelliteSystem.SBAS;
                    break;
                case 5:
                    eRetVal = SatelliteSystem.Galileo;
                    break;
                case 6:
                    eRetVal = SatelliteSystem.BeiDou;
                    break;
                case 7:
                    eRetVal = SatelliteSystem.QZSS;
                    break;
            }

            return eRetVal;
        }

        /// <summary>
        /// Adjusts the sat ids.
        /// </summary>
        /// <param name="eSatSys">The e sat sys.</param>
        /// <param name="nSatId">The n sat id.</param>
        /// <returns>System.UInt16.</returns>
        private UInt16 AdjustSatIds(SatelliteSystem eSatSys, UInt16 nSatId)
        {
            // Converts a mask bit position to a PRN. GLONASS 0 becomes 38 and 24 becomes 25. SBAS
            // 0..38 becomes 120..158, 53..58 becomes 183..188, and anything else becomes 0. QZSS 0
            // becomes 193. Every other system adds 1.
            switch (eSatSys)
            {
                case SatelliteSystem.Glonass:
                    // Glonass :  1-24  <- 65-88 <- 39-62
                    nSatId = (UInt16)(nSatId < 24 ? nSatId + 38 : (nSatId + 1));
                    break;
                case SatelliteSystem.SBAS:
                    // SBAS    :120-158 <-120-158 <-  0-38
                    if (nSatId <= 38)
                        nSatId += 120;
                    else if (nSatId >= 53 && nSatId <= 58)
                        nSatId += 130;
                    else
                        nSatId = 0;
                    break;
                case SatelliteSystem.QZSS:
                    // QZSS    :183-187 <-193-197 <-  0-4
                    nSatId += 193;
                    break;
                default:
                    // Galileo : 1- 36 <-  2- 37 <-  1-36
                    // BeiDou  : 1- 37 <-  2- 38 <-  1-37
                    // GPS     : 1- 32 <-  2- 33 <-  1-32
                    nSatId++;
                    break;
            }

            return nSatId;
        }

        /// <summary>
        /// Converts the frequency to signal type.
        /// </summary>
        /// <param name="eSatSys">The e sat sys.</param>
        /// <param name="eFreqType">Type of the e frequency.</param>
        /// <returns>System.Byte.</returns>
        private byte ConvertFrequencyToSignalType(SatelliteSystem eSatSys, FrequencyType eFreqType)
        {
            // Combinations not listed keep SignalType.Reserved.
            byte bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.Reserved;
            switch (eSatSys)
            {
                case SatelliteSystem.GPS:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GPSL1CA;
                            break;
                        case FrequencyType.L2PY:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GPSL2PY;
                            break;
                        case FrequencyType.L2C:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GPSL2C;
                            break;
                        case FrequencyType.L2P:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GPSL2P;
                            break;
                        case FrequencyType.L5:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GPSL5Q;
                            break;
                    }
                    break;
                case SatelliteSystem.Glonass:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GLONASSL1CA;
                            break;
                        case FrequencyType.L2C:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GLONASSL2CA;
                            break;
                        case FrequencyType.L2P:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GLONASSL2P;
                            break;
                    }
                    break;
                case SatelliteSystem.SBAS:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.SBASL1CA;
                            break;
                    }
                    break;
                case SatelliteSystem.Galileo:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.GALILEOE1;
                            break;
                        case FrequencyType.L1P:
                            // The Galileo and BeiDou cases below assign raw numeric signal codes
                            // rather than named enum values.
                            bRetVal = 12;
                            break;
                        case FrequencyType.L2P:
                            bRetVal = 17;
                            break;
                        case FrequencyType.L2PY:
                            bRetVal = 20;
                            break;
                    }
                    break;
                case SatelliteSystem.BeiDou:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.BEIDOU_B1I;
                            break;
                        case FrequencyType.L2P:
                            bRetVal = 1;
                            break;
                    }
                    break;
                case SatelliteSystem.QZSS:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.QZSS_L1CA;
                            break;
                        case FrequencyType.L2C:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.QZSS_L2C;
                            break;
                        case FrequencyType.L5:
                            bRetVal = (byte)NovatelBinaryMsgFormat.SignalType.QZSS_L5Q;
                            break;
                    }
                    break;
            }

            return bRetVal;
        }

        /// <summary>
        /// Converts the signal bit to frequency type.
        /// </summary>
        /// <param name="eSatSys">The e sat sys.</param>
        /// <param name="nSignal">The n signal.</param>
        /// <returns>FrequencyType.</returns>
        private FrequencyType ConvertSignalBitToFrequencyType(SatelliteSystem eSatSys, int nSignal)
        {
            // Bit positions not listed, and the explicitly listed ones, both yield
            // FrequencyType.Unknown. A record is still read for them.
            FrequencyType eRetVal = FrequencyType.Unknown;
            switch (eSatSys)
            {
                case SatelliteSystem.GPS:
                    switch (nSignal)
                    {
                        case 1:
                            eRetVal = FrequencyType.L1CA;
                            break;
                        case 4:
                            eRetVal = FrequencyType.L2PY;
                            break;
                        case 5:
                            eRetVal = FrequencyType.L2C;
                            break;
                        case 6:
                            eRetVal = FrequencyType.L2P;
                            break;
                        case 7:
                            eRetVal = FrequencyType.L5;
                            break;
                        case 15:
                            eRetVal = FrequencyType.Unknown;
                            break;
                    }
                    break;
                case SatelliteSystem.Glonass:
                    switch (nSignal)
                    {
                        case 1:
                            eRetVal = FrequencyType.L1CA;
                            break;
                        case 3:
                            eRetVal = FrequencyType.L2C;
                            break;
                        case 4:
                            eRetVal = FrequencyType.L2P;
                            break;
                        case 6:
                            eRetVal = FrequencyType.Unknown;
                            break;
                    }
                    break;
                case SatelliteSystem.SBAS:
                    switch (nSignal)
                    {
                        case 1:
                            eRetVal = FrequencyType.L1CA;
                            break;
                        case 2:
                            eRetVal = FrequencyType.Unknown;
                            break;
                    }
                    break;
                case SatelliteSystem.Galileo:
                    switch (nSignal)
                    {
                        case 1:
                            eRetVal = FrequencyType.L1CA;
                            break;
                        case 2:
                            eRetVal = FrequencyType.L1P;
                            break;
                        case 3:
                            eRetVal = FrequencyType.L2P;
                            break;
                        case 4:
                            eRetVal = FrequencyType.L2PY;
                            break;
                    }
                    break;
                case SatelliteSystem.BeiDou:
                    switch (nSignal)
                    {
                        case 1:
                        case 2:
                            eRetVal = FrequencyType.L1CA;
                            break;
                        case 3:
                        case 4:
                            eRetVal = FrequencyType.L2P;
                            break;
                        case 5:
                        case 6:
                            eRetVal = FrequencyType.Unknown;
                            break;
                    }
                    break;
                case SatelliteSystem.QZSS:
                    switch (nSignal)
                    {
                        case 1:
                            eRetVal = FrequencyType.L1CA;
                            break;
                        case 3:
                            eRetVal = FrequencyType.L2C;
                            break;
                        case 4:
                            eRetVal = FrequencyType.L5;
                            break;
                        case 8:
                            eRetVal = FrequencyType.Unknown;
                            break;
                    }
                    break;
            }
            return eRetVal;
        }

        /// <summary>
        /// Reads the satellite signal block.
        /// </summary>
        /// <param name="eSatSys">The e sat sys.</param>
        /// <param name="bitReader">The bit reader.</param>
        /// <returns>List&lt;SatSignalInfo&gt;.</returns>
        private List<SatSignalInfo> ReadSatelliteSignalBlock(SatelliteSystem eSatSys, BitReader bitReader)
        {
            UInt64 ulBitMask = 0x0001;
            // Bit n of the 64-bit mask marks satellite n present. The list order follows ascending
            // bit position, and measurement records arrive in that same order.
            UInt64 ulSatIdMask = bitReader.ReadUInt64(64);

            List<SatSignalInfo> lstSampleSignals = new List<SatSignalInfo>();
            for (ushort unSatIdBit = 0; unSatIdBit < 64; unSatIdBit++)
            {
                if ((ulSatIdMask & ulBitMask) != 0)
                    lstSampleSignals.Add(new SatSignalInfo { unPRN = AdjustSatIds(eSatSys, unSatIdBit), lstSignals = new List<FrequencyType>() });

                ulBitMask <<= 1;
            }

            ulBitMask = 0x0001;

            List<byte> lstSignalBits = new List<byte>();
            // Bit positions set in the signal mask are collected in ascending order. Their count
            // sets the width of each satellite's signal bitmap.
            UInt16 u16SignalMask = bitReader.ReadUInt16(16);

            for (byte b = 0; b < 16; b++)
            {
                if ((u16SignalMask & ulBitMask) != 0)
                    lstSignalBits.Add(b);

                ulBitMask <<= 1;
            }

            int nNumBits = lstSignalBits.Count;

            for (int nSampleIndex = 0; nSampleIndex < lstSampleSignals.Count; nSampleIndex++)
            {
                ulBitMask = 0x0001;

                // Each satellite has an nNumBits-wide bitmap over the collected signals. Example:
                // if mask bits 1 and 5 are set, a value of 0b10 means only signal 5. A zero-width
                // mask makes this read throw.
                UInt16 u16SignalBit = bitReader.ReadUInt16(nNumBits);

                for (int nSignalIndex = 0; nSignalIndex < lstSignalBits.Count; nSignalIndex++)
                {
                    if ((u16SignalBit & ulBitMask) != 0)
                        lstSampleSignals[nSampleIndex].lstSignals.Add(ConvertSignalBitToFrequencyType(eSatSys, lstSignalBits[nSignalIndex]));

                    ulBitMask <<= 1;
                }
            }

            return lstSampleSignals;
        }

        /// <summary>
        /// Reads the measurement signal block.
        /// </summary>
        /// <param name="eSatSys">The e sat sys.</param>
        /// <param name="bFirstBlock">if set to <c>true</c> [b is primary block].</param>
        /// <param name="eFreqType">Type of the e frequency.</param>
        /// <param name="satInfo">The sat information.</param>
        /// <param name="bitReader">The bit reader.</param>
        private void ReadMeasurementSignalBlock(SatelliteSystem eSatSys, bool bFirstBlock, FrequencyType eFreqType, ref SatelliteRangeInfo satInfo, BitReader bitReader)
        {
            // Field widths are 1+1+11+4+4+4 bits, then pseudorange, phase and Doppler. That totals
            // 111 bits for a primary record (37/23/26) and 82 bits for a secondary (20/23/14).
            byte byParity = bitReader.ReadByte(1);
            bitReader.ReadByte(1);
            UInt16 u16CNR = bitReader.ReadUInt16(11);
            byte byLocktime = bitReader.ReadByte(4);
            byte byPRStdDev = bitReader.ReadByte(4);
            byte byCPStdDev = bitReader.ReadByte(4);
            // The primary pseudorange is read unsigned at 37 bits; secondary deltas are signed at
            // 20 bits. The width depends on bFirstBlock, so the flag must match the record
            // actually in the stream.
            Int64 nPseudorange = bFirstBlock ? (Int64)bitReader.ReadUInt64(37) : bitReader.ReadInt32(20);
            Int32 nCarrierPhase = bitReader.ReadInt32(23);
            Int32 nDoppler = bFirstBlock ? bitReader.ReadInt32(26) : bitReader.ReadInt16(14);

            double dWavelength = FrequencyManager.GetWaveLength(eSatSys, eFreqType, (short)(satInfo.nGlonassFreqChannelNo - 7));

            // Each count is 0.05; for example, 900 gives 45.0.
            satInfo.fCarrierToNoiseRatio = 0.05f * u16CNR;
            // Index 15 and above use the last lock-time entry. The table value is divided by 1000.
            satInfo.fLocktime = (float)(((byLocktime < 15) ? NovatelBinaryMsgFormat.s_arrLockTime[byLocktime] : NovatelBinaryMsgFormat.s_arrLockTime[15]) / 1000.0);
            // A code of 15 is reported as the last table value plus 1.
            satInfo.fStdDevCycles = (float)((byCPStdDev < 15) ? NovatelBinaryMsgFormat.s_arrCycle[byCPStdDev] : (NovatelBinaryMsgFormat.s_arrCycle[14] + 1));
            satInfo.fStdDevPseudorange = (float)((byPRStdDev < 15) ? NovatelBinaryMsgFormat.s_arrStdDev[byPRStdDev] : (NovatelBinaryMsgFormat.s_arrStdDev[14] + 1));

            // Set up tracking status
            NovatelBinaryMsgFormat.ChannelTrackingStatus channelStatus;
            channelStatus = new NovatelBinaryMsgFormat.ChannelTrackingStatus();
            channelStatus.bySatelliteSystem = this.ConvertSatSys(eSatSys);
            channelStatus.bySignalType = this.ConvertFrequencyToSignalType(eSatSys, eFreqType);
            channelStatus.sbySVChannelNumber = 0;

            // Code Locked Flag:
            channelStatus.bCodeLockedFlag = (bFirstBlock && nPseudorange != 0x1FFFFFFFFFL)
                || (!bFirstBlock && nPseudorange != -0x80000L);

            // Set Phase lock
            channelStatus.bPhaseLockFlag = !(nCarrierPhase == -0x400000);

            // Parity known
            channelStatus.bParityKnownFlag = (byParity == 1 && bFirstBlock && nDoppler != -0x2000000)
                || (!bFirstBlock && nDoppler != -0x2000);

            NovatelBinaryMsgFormat.ConvertChannelTrackingStatus(channelStatus, ref satInfo.ulChannelTrackingStatus);

            if (bFirstBlock)
            {
                // The scale is 0.0005 per count, so 2,000,000 counts gives 1000.0. The primary
                // value is kept for the secondary records that follow.
                if (channelStatus.bCodeLockedFlag)
                    satInfo.dPseudorange = m_dPrimaryPseudorange = 0.0005 * nPseudorange;

                // The primary Doppler is stored before the wavelength division below, so secondary
                // deltas are added in the same unscaled units.
                satInfo.fDopplerFrequency = (float)(m_dPrimaryDoppler = 0.0001 * nDoppler);
            }
            else
            {
                if (channelStatus.bCodeLockedFlag)
                    satInfo.dPseudorange = (m_dPrimaryPseudorange + 0.0005 * nPseudorange);

                satInfo.fDopplerFrequency = (float)(m_dPrimaryDoppler + 0.0001 * nDoppler);
            }

            // The division runs after the primary or delta value is formed, and only when the
            // parity-known flag is set.
            if (channelStatus.bParityKnownFlag)
                satInfo.fDopplerFrequency /= (-1f) * (float)dWavelength;

            // This depends on dPseudorange having been set above, so it must stay after the
            // pseudorange step. The phase is scaled by 0.0001 per count.
            if (channelStatus.bCodeLockedFlag && channelStatus.bPhaseLockFlag)
                satInfo.dCycles = (satInfo.dPseudorange + 0.0001 * nCarrierPhase) / dWavelength;
        }
        #endregion
    }
}
