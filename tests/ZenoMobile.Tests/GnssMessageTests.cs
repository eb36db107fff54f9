using System;
using System.IO;
using System.Text;
using ALRINOR.Zeno.Data;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.NMEA;
using Xunit;

namespace ZenoMobile.Tests
{
	public class GnssMessageTests
	{
		// A receiver frame: 28-byte header, payload, CRC32 (0xEDB88320, start 0) over both.
		internal static byte[] Frame(ushort id, byte[] payload, ushort week = 2200, uint ms = 345600000)
		{
			var ms1 = new MemoryStream();
			var w = new BinaryWriter(ms1);
			w.Write(new byte[] { 0xAA, 0x44, 0x12, 28 });
			w.Write(id); w.Write((byte)0); w.Write((byte)0x20); w.Write((ushort)payload.Length);
			w.Write((ushort)0); w.Write((byte)0); w.Write((byte)180); w.Write(week); w.Write(ms);
			w.Write(0x00000020u); w.Write((ushort)0); w.Write((ushort)0);
			w.Write(payload);
			byte[] body = ms1.ToArray();
			uint crc = 0;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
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
				switch (v)
				{
					case uint u: w.Write(u); break;
					case int n: w.Write(n); break;
					case double d: w.Write(d); break;
					case float f: w.Write(f); break;
					case ushort s: w.Write(s); break;
					case byte b: w.Write(b); break;
					case string t: w.Write(Encoding.ASCII.GetBytes(t.PadRight(16, '\0'))); break;
				}
			}
			w.Write(new byte[Math.Max(0, size - (int)ms1.Length)]);
			return ms1.ToArray();
		}

		static T Decode<T>(ushort id, byte[] payload) where T : NovatelMessage
		{
			NovatelMessage msg;
			Assert.True(NovatelBinaryMsgFormat.Read(Frame(id, payload), out msg));
			return Assert.IsType<T>(msg);
		}

		[Fact]
		public void EachBinaryLogTheDeviceReadsDecodesIntoItsValues()
		{
			var pos = Decode<NovatelBestPositionMessage>(42, P(72, 0u, 50u, 47.5, 8.25, 512.5, 48.0f, 61u, 0.01f, 0.02f, 0.03f, (byte)'0', (byte)'1', (byte)'2', (byte)'3', 1.5f, 0f, (byte)14, (byte)12));
			Assert.Equal((uint)NovatelPositionType.NarrowInt, pos.ulPositionType);
			Assert.Equal(47.5, pos.dLat); Assert.Equal(8.25, pos.dLong); Assert.Equal(512.5, pos.dHeight);
			Assert.Equal(0.03f, pos.fStdDevHeight); Assert.Equal("0123", pos.strRefStationId);
			Assert.Equal(14, pos.byNumSatsTracked); Assert.Equal(12, pos.byNumSatsUsed);
			Assert.Equal(2200, pos.MsgHdr.MsgTime.unGPSweek); Assert.Equal(345600000u, pos.MsgHdr.MsgTime.ulGPSMilliSeconds);

			var ver = Decode<NovatelVersionMessage>(37, P(4 + 2 * 108, 2, 1u, "D2LR0RCCR", "BFN11110123", "OEM615-2.00", "OEM060600RN0000"));
			Assert.Equal("D2LR0RCCR", ver.strModel); Assert.Equal("BFN11110123", ver.strSerialNumber);
			Assert.Equal("OEM615-2.00", ver.strHardwareVersion); Assert.Equal("OEM060600RN0000", ver.strFirmwareVersion);

			var range = Decode<NovatelObservationMessage>(43, P(4 + 44, 1, (ushort)5, (ushort)0, 21000000.5, 0.05f, -110000000.25, 0.01f, -1200.5f, 45.5f, 100f, 0x08109C04u));
			var sat = Assert.Single(range.m_lstSatInfo);
			Assert.Equal(5, sat.unPRN); Assert.Equal(21000000.5, sat.dPseudorange); Assert.Equal(-110000000.25, sat.dCycles);
			Assert.Equal(45.5f, sat.fCarrierToNoiseRatio); Assert.Equal(0x08109C04u, sat.ulChannelTrackingStatus);

			var sats = Decode<NovatelBestSatellitesMessage>(1194, P(4 + 2 * 16, 2, 0u, 5u, 0u, 3u, 1u, 45u, 0x1Au, 3u));
			Assert.Equal(1u, sats.arrSatInfo[1].ulSystem); Assert.Equal(0x1Au, sats.arrSatInfo[1].ulStatus);

			var gps = Decode<NovatelGPSEphemerisMessage>(7, P(224, 17u, 345600.0, 0u, 10u, 10u, 2200u, 2200u, 345600.0, 26560000.0));
			Assert.Equal(17u, gps.ulPRN); Assert.Equal(2200u, gps.ulGPSWeek); Assert.Equal(26560000.0, gps.dRootSemiMajorAxis);
			Assert.Equal(17u, Decode<NovatelQZSSEphemerisMessage>(1336, P(228, 17u)).ulPRN);
			Assert.Equal(11u, Decode<NovatelBDSEphemerisMessage>(1696, P(196, 11u, 860u)).ulSatID);
			var inav = Decode<NovatelGalileoINAVEphemerisMessage>(1309, P(180, 19u, (byte)1, (byte)0, (byte)2, (byte)1, (ushort)77));
			Assert.Equal(19u, inav.ulSatID); Assert.Equal(2, inav.byE1bHealth); Assert.Equal(77, inav.unIODNav);
			Assert.Equal(77, Decode<NovatelGalileoFNAVEphemerisMessage>(1310, P(172, 19u, (byte)0, (byte)0, (byte)0, (byte)0, (ushort)77)).unIODNav);
			var glo = Decode<NovatelGlonassEphemerisMessage>(723, P(144, (ushort)45, (ushort)8));
			Assert.Equal(45, glo.unSlotInfo); Assert.Equal(8, glo.unFreqChannelOffset);
			var alm = Decode<NovatelGlonassAlmanacMessage>(718, P(4 + 76, 1, 2200u, 3600u, (byte)3, (byte)0xF9));
			Assert.Equal(3, alm.arrAlmanacInfo[0].bySlotNumber); Assert.Equal(0xF9, alm.arrAlmanacInfo[0].byFrequencyNumber);
			var iono = Decode<NovatelIonoUtcMessage>(8, P(108, 1.1176e-8));
			Assert.Equal(1.1176e-8, iono.dAlpha0);
			Assert.Equal(32u, Decode<NovatelReceiverStatusMessage>(93, P(12, 0u, 1u, 32u)).ulReceiverStatus);
			var evt = Decode<NovatelReceiverStatusEventMessage>(94, P(44, 1u, 5u, 0u));
			Assert.Equal(5u, evt.ulBitPosition);
			Assert.Equal(MessageType.CutOffAngleGlonass, Decode<NovatelCutOffAngleMessage>(735, P(4, 12.5f)).Type);
			Assert.Equal(12.5f, Decode<NovatelCutOffAngleMessage>(50, P(4, 12.5f)).fCutOffAngle);
			Assert.Equal(2, Decode<NovatelChannelConfigMessage>(1148, P(12, 2u, 1u, 0u)).byConfigurationType);
			Assert.Equal(100, Decode<NovatelAntennaTypeMessage>(1147, P(4, 100u)).byAntennaType);
			var dop = Decode<NovatelPseudoRangeDOPMessage>(174, P(36, 2.0f, 1.8f, 0.9f, 1.0f, 0.7f, 10f, 2, 5u, 40u));
			Assert.Equal(0.9f, dop.dop.fHDOP); Assert.Equal(1, dop.TrackedGPSSatellites);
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
			frame[40] ^= 0x01;
			NovatelMessage msg;
			Assert.False(NovatelBinaryMsgFormat.Read(frame, out msg));       // CRC check fails
			Assert.Null(msg);
			frame = Frame(42, P(72));
			frame[1] = 0x45;
			Assert.False(NovatelBinaryMsgFormat.Read(frame, out msg));       // no sync
			Assert.False(NovatelBinaryMsgFormat.Read(Frame(9999, P(4)), out msg));    // unknown log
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
			stm.WriteByte(0x55);
			record.Save(stm);
			byte[] bytes = stm.ToArray();
			Assert.Equal(new byte[] { 0x9c, 0xae }, new[] { bytes[1], bytes[2] });
			Assert.Equal(bytes.Length - 3, BitConverter.ToUInt16(bytes, 3));   // from the length field to the end
			Assert.Equal((byte)MdbRecordType.Observation, bytes[5]);
		}

		[Fact]
		public void GgaSentenceParsesAsTheEngineReadsIt()
		{
			var gga = Assert.IsType<GGAMessage>(NMEAMessage.CreateObject("$GPGGA,123519,4807.038,N,01131.000,E,4,08,0.9,545.4,M,46.9,M,1,0123*73"));
			Assert.Equal(48.1173, gga.Latitude, 6);
			Assert.Equal(11.516667, gga.Longitude, 6);
			Assert.Equal(NMEAPosSolutionType.RTKFixedSolution, gga.PositionSolution);
			Assert.Equal(8, gga.NumUsedSatellites);
			Assert.Equal(0.9, gga.HDOP);
			Assert.Equal(545.4, gga.Height);
			Assert.Equal(46.9, gga.GeoidUndulation);
			Assert.Equal("0123", gga.ReferenceStationId);
			Assert.Equal(new TimeSpan(12, 35, 19), gga.PositionTime.TimeOfDay);

			// a changed height is written back into a sentence that parses to the same values
			gga.Height = 500.25;
			var again = Assert.IsType<GGAMessage>(NMEAMessage.CreateObject(gga.Message));
			Assert.Equal(500.25, again.Height);
			Assert.Equal(-48.1173, Assert.IsType<GGAMessage>(NMEAMessage.CreateObject("$GNGGA,123519,4807.038,S,01131.000,W,1,08,0.9,545.4,M,46.9,M,,*56")).Latitude, 6);
		}

		[Fact]
		public void NmeaSentencesWithBadChecksumOrUnknownIdAreDropped()
		{
			Assert.Null(NMEAMessage.CreateObject("$GPGGA,123519,4807.038,N,01131.000,E,4,08,0.9,545.4,M,46.9,M,1,0123*74"));
			Assert.Null(NMEAMessage.CreateObject("$GPGGA,123519,4807.038,N,01131.000,E,4,08,0.9,545.4,M,46.9,M,1,0123"));
			Assert.Null(NMEAMessage.CreateObject("$GPZDA,201530.00,04,07,2002,00,00*60"));

			var gsa = Assert.IsType<GSAMessage>(NMEAMessage.CreateObject("$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39"));
			Assert.Equal(new[] { 4, 5, 9, 12, 24 }, gsa.UsedSatellites);
			Assert.Equal(1.3, gsa.HDOP);
			gsa.PosFixType = NMEAPosFixType.NotAvailable;
			Assert.Equal(NMEAPosFixType.NotAvailable, Assert.IsType<GSAMessage>(NMEAMessage.CreateObject(gsa.Message)).PosFixType);

			var gst = Assert.IsType<GSTMessage>(NMEAMessage.CreateObject("$GPGST,172814.0,0.006,0.023,0.020,273.6,0.023,0.020,0.031*6A"));
			Assert.Equal(0.031, gst.StdDevHeight);
			gst.StdDevLat = 0.5;
			Assert.Equal(0.5, Assert.IsType<GSTMessage>(NMEAMessage.CreateObject(gst.Message)).StdDevLat);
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
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
			var storage = new MdbDataStorage();
			try
			{
				storage.Open(path);
				Assert.True(storage.IsNew());
				storage.Store(new AlrinorMdbJobRecord { strName = "Job 1" });
				storage.Store(new AlrinorMdbAntennaTypeRecord { strAntennaName = "GG04", strIGSAntennaName = "LEIGG04", strAntennaSerialID = "123", fOffsetV = 0.25f });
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

		[Fact]
		public void ReferenceAntennaIsLookedUpInTheShippedAntennaList()
		{
			var file = new GNSSAntennaFile(Path.Combine(AppContext.BaseDirectory, "Assets", "list.ant"));
			IGNSSAntenna antenna;
			Assert.True(file.SearchAntennaByIGSName("GPPNULLANTENNA  NONE", out antenna));
			Assert.Equal("GPPNULLANTENNA", antenna.Name);
			IGNSSAntennaOffsets l2;
			antenna.GetOffsets(GNSSAntennaType.L2, out l2);
			Assert.Equal(0.0, l2.OffsetH);
			Assert.False(file.SearchAntennaByIGSName("LEIAR25.R4      LEIT", out antenna));
			Assert.Null(antenna);
		}
	}
}
