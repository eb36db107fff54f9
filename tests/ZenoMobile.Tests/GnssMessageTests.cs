/*
 * Builds receiver binary frames and payloads by hand and checks how NovatelBinaryMsgFormat decodes
 * them and converts them into measurement-database records; the PtyReceiver in the job tests sends
 * the same frames. P lays out typed values as a payload padded with zeros to a size, Frame wraps
 * that payload in the 28-byte header and appends the CRC, and Decode turns the bytes back into a
 * message of the expected type. MdbStorageTests then stores records in a temporary file and finds
 * them again by record type.
 */
using System;
using System.IO;
using System.Text;
using ALRINOR.Zeno.Data;
using ALRINOR.Zeno.GNSS;
using Xunit;

namespace ZenoMobile.Tests
{
	public class GnssMessageTests
	{
		// A receiver frame: 28-byte header, payload, CRC32 (0xEDB88320, start 0) over both.
		internal static byte[] Frame(ushort id, byte[] payload, ushort week = 2200, uint ms = 345600000, byte sync = 0x44)
		{
			var ms1 = new MemoryStream();
			var w = new BinaryWriter(ms1);
			// The header adds up to the 28 written here as its length: 4 bytes on this line, 6 on
			// the next, then 10, then 8.
			w.Write(new byte[] { 0xAA, sync, 0x12, 28 });
			w.Write(id); w.Write((byte)0); w.Write((byte)0x20); w.Write((ushort)payload.Length);
			w.Write((ushort)0); w.Write((byte)0); w.Write((byte)180); w.Write(week); w.Write(ms);
			w.Write(0x00000020u); w.Write((ushort)0); w.Write((ushort)0);
			w.Write(payload);
			byte[] body = ms1.ToArray();
			uint crc = 0;
			// The CRC covers header and payload, the bytes taken into body before it is written.
			foreach (byte b in body)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			// BinaryWriter puts the CRC little-endian after the body, so the frame is 28 + payload
			// length + 4 bytes long.
			w.Write(crc);
			return ms1.ToArray();
		}

		// Payload of the given values, then zeros up to size (the parser must land on the CRC).
		internal static byte[] P(int size, params object[] values)
		{
			var ms1 = new MemoryStream();
			var w = new BinaryWriter(ms1);
			foreach (object v in values)
			{
				// A value of any type not listed here is skipped without writing anything.
				switch (v)
				{
					case uint u: w.Write(u); break;
					case int n: w.Write(n); break;
					case double d: w.Write(d); break;
					case float f: w.Write(f); break;
					case ushort s: w.Write(s); break;
					case byte b: w.Write(b); break;
					// Strings are padded to 16 bytes with NULs; a longer string keeps its full
					// length.
					case string t: w.Write(Encoding.ASCII.GetBytes(t.PadRight(16, '\0'))); break;
				}
			}
			// Math.Max keeps the padding from going negative when the values already pass size.
			// For example, six floats, an int and two uints come to 36 bytes, so P(36, …) adds
			// nothing.
			w.Write(new byte[Math.Max(0, size - (int)ms1.Length)]);
			return ms1.ToArray();
		}

		static T Decode<T>(ushort id, byte[] payload) where T : NovatelMessage
		{
			NovatelMessage msg;
			Assert.True(NovatelBinaryMsgFormat.Read(Frame(id, payload), out msg));
			// IsType needs exactly T, so a subclass of T would fail the test.
			return Assert.IsType<T>(msg);
		}

		[Fact]
		public void DopRangeCompactAndTerraStarLogsDecodeIntoTheirValues()
		{
			var dop = Decode<NovatelPseudoRangeDOPMessage>(174, P(36, 2.0f, 1.8f, 0.9f, 1.0f, 0.7f, 10f, 2, 5u, 40u));
			Assert.Equal(0.9f, dop.dop.fHDOP); Assert.Equal(1, dop.TrackedGPSSatellites);
			// An int and a ushort make exactly the 6 bytes asked for, so nothing is padded.
			Assert.Empty(Decode<NovatelRangeCompact4Message>(2050, P(6, 2, (ushort)0)).m_lstSatInfo);
			var terra = Decode<NovatelTerraStarInfoMessage>(1719, P(52, "ABC123", 1u, 0x400u, 45u, 2024u));
			Assert.Equal("ABC123", terra.strProductActivationCode);
			Assert.Equal(ALRINOR.Zeno.GNSS.Devices.PrecisePointPositioningType.XP, terra.eServiceType);
			Assert.Equal(new DateTime(2024, 2, 15), terra.dtServiceEndDate);
		}

		[Fact]
		public void CorruptOrForeignFramesAreRefused()
		{
			byte[] frame = Frame(42, P(72, 0u, 50u, 47.5));
			// With the 28-byte header, byte 40 is payload byte 12, which lies inside the double
			// 47.5. Flipping one of its bits breaks the CRC.
			frame[40] ^= 0x01;
			NovatelMessage msg;
			Assert.False(NovatelBinaryMsgFormat.Read(frame, out msg));       // CRC check fails
			Assert.Null(msg);
			Assert.False(NovatelBinaryMsgFormat.Read(Frame(42, P(72), sync: 0x45), out msg));       // no sync
			Assert.False(NovatelBinaryMsgFormat.Read(Frame(9999, P(4)), out msg));    // unknown log
			// Forty bytes is shorter than the 72-byte payload this log is built with elsewhere.
			Assert.False(NovatelBinaryMsgFormat.Read(Frame(42, P(40)), out msg));      // truncated
		}

		[Fact]
		public void RangeLogBecomesAnObservationRecordOfTheMeasurementDatabase()
		{
			// GPS PRN 5 L1 C/A, code and phase locked: tracking status 0x1C04 (state 4, locks, system 0, signal 0)
			var range = Decode<NovatelObservationMessage>(43, P(4 + 44, 1, (ushort)5, (ushort)0, 21000000.5, 0.05f, 110000000.25, 0.01f, -1200.5f, 42.37f, 100f, 0x1C04u));
			AlrinorMdbRecord record;
			Assert.True(NovatelBinaryMsgFormat.ConvertTo(range, out record));
			var obs = Assert.IsType<AlrinorMdbNewObservationRecord>(record);
			var data = Assert.Single(obs.lstObs);
			Assert.Equal(5, data.bySatID);
			Assert.Equal(42.35f, data.arrFreq[0].fQuality, 3);
			Assert.Equal(0x43, data.arrFreq[0].byStdDev);

			var stm = new MemoryStream();
			// Because of the leading byte, the record's own bytes start at index 1, which shows
			// Save writes at the stream's current position.
			stm.WriteByte(0x55);
			record.Save(stm);
			byte[] bytes = stm.ToArray();
			Assert.Equal(new byte[] { 0x9c, 0xae }, new[] { bytes[1], bytes[2] });
			Assert.Equal(bytes.Length - 3, BitConverter.ToUInt16(bytes, 3));   // from the length field to the end
			Assert.Equal((byte)MdbRecordType.Observation, bytes[5]);
		}

		[Fact]
		public void QzssEphemerisUraVarianceIsIndexedLikeTheGpsOne()
		{
			// QZSS PRN 193 with a URA variance of 100 m² (at offset 216): the first GPS table entry
			// >= 100 is 127.69, index 5
			byte[] payload = P(228, 193u, 345600.0);
			// P filled only the first 12 bytes (a uint and a double), so this double goes into the
			// zero padding.
			BitConverter.GetBytes(100.0).CopyTo(payload, 216);
			AlrinorMdbRecord record;
			Assert.True(NovatelBinaryMsgFormat.ConvertTo(Decode<NovatelQZSSEphemerisMessage>(1336, payload), out record));
			Assert.Equal(5, Assert.IsType<AlrinorMdbQZSSEphemerisRecord>(record).byURA);
		}

		[Fact]
		public void DopLogGivesTheVerticalDopFromPdopAndHdop()
		{
			// PDOP 1.8 and HDOP 0.9: VDOP = sqrt(1.8² - 0.9²)
			var dop = Decode<NovatelPseudoRangeDOPMessage>(174, P(36, 2.0f, 1.8f, 0.9f, 1.0f, 0.7f, 10f, 2, 5u, 40u));
			// With PDOP 1.8 and HDOP 0.9, the vertical DOP is sqrt(3.24 − 0.81) = sqrt(2.43) ≈
			// 1.5588.
			Assert.Equal(Math.Sqrt(1.8 * 1.8 - 0.9 * 0.9), dop.dop.fVDOP, 4);
		}

		[Fact]
		public void SteadyPhaseAtTenHertzIsNotMarkedAsACycleSlip()
		{
			// GPS PRN 7 L1 C/A, code and phase locked; the phase is 1000.9 cycles off the range
			double dRange = 21000000.5;
			double dCycles = dRange / ALRINOR.Zeno.GNSS.Utilities.FrequencyManager.GetWaveLength(ALRINOR.Zeno.GNSS.Utilities.SatelliteSystem.GPS, ALRINOR.Zeno.GNSS.Utilities.FrequencyType.L1CA, 0) - 1000.9;
			// This gives four epochs, 345600000 to 345600300 ms, 100 ms apart, each with the same
			// range and phase.
			for (uint ms = 345600000; ms <= 345600300; ms += 100)
			{
				NovatelMessage msg;
				Assert.True(NovatelBinaryMsgFormat.Read(Frame(43, P(4 + 44, 1, (ushort)7, (ushort)0, dRange, 0.05f, dCycles, 0.01f, -1200.5f, 42.37f, 100f, 0x1C04u), ms: ms), out msg));
				AlrinorMdbRecord record;
				Assert.True(NovatelBinaryMsgFormat.ConvertTo(msg, out record));
				var freq = Assert.Single(((AlrinorMdbNewObservationRecord)record).lstObs).arrFreq[0];
				Assert.Equal((AlrinorMdbNewObservationRecord.FreqData.Flags)0, freq.eFlags & AlrinorMdbNewObservationRecord.FreqData.Flags.LossOfLock);
				Assert.Equal(0, freq.bySlipCount);
			}
		}
	}
}

namespace ZenoMobile.Tests
{
	public class MdbStorageTests
	{
		[Fact]
		public void StoredAntennaRecordIsFoundAgainAmongOtherRecords()
		{
			// A fresh GUID name keeps runs from sharing a file; the finally block closes and
			// deletes it.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
			var storage = new MdbDataStorage();
			try
			{
				storage.Open(path);
				Assert.True(storage.IsNew());
				storage.Store(new AlrinorMdbJobRecord { strName = "Job 1" });
				storage.Store(new AlrinorMdbAntennaTypeRecord { strAntennaName = "GG04", strIGSAntennaName = "LEIGG04", strAntennaSerialID = "123", fOffsetV = 0.25f });
				// The buffered records are flushed before they are searched.
				storage.Flush();

				AlrinorMdbRecord found;
				Assert.True(storage.FindFirst(MdbRecordType.AntennaType, out found));
				var antenna = Assert.IsType<AlrinorMdbAntennaTypeRecord>(found);
				Assert.Equal("GG04", antenna.strAntennaName);
				Assert.Equal("LEIGG04", antenna.strIGSAntennaName);
				Assert.Equal(0.25f, antenna.fOffsetV);
				Assert.False(storage.FindNext(out found));

				// only antenna records can be read back
				Assert.False(storage.FindFirst(MdbRecordType.Job, out found));
			}
			finally
			{
				storage.Close();
				File.Delete(path);
			}
		}
	}
}
