/*
 * Parses and builds GSA sentences: fix mode, fix type, twelve satellite slots and three DOP
 * values. The caching works as in the other NMEA messages: Message builds the text only while the
 * cache is null, and the PosFixType setter, the only setter here, clears it. The satellite slots
 * are kept as raw strings, so a rebuilt sentence keeps the received empty slots in their columns.
 */
using System;
using System.Collections.Generic;

namespace ALRINOR.Zeno.GNSS.NMEA
{
	/// <summary>
	/// GSA sentence: fix mode, fix type, the satellites used (12 fields) and PDOP, HDOP, VDOP.
	/// </summary>
	internal class GSAMessage : NMEAMessage, IGSAMessage
	{
		private const int NUM_SATELLITE_FIELDS = 12;

		private NMEAPosFixMode m_ePosFixMode;
		private NMEAPosFixType m_ePosFixType;
		/// <summary>
		/// Twelve raw slot strings, empty where the receiver lists no satellite; String.Join writes
		/// them back in place.
		/// </summary>
		private string[] m_arrSatelliteFields = new string[NUM_SATELLITE_FIELDS];
		/// <summary>
		/// Null when the sentence has no system ID, and CreateMessage then appends nothing.
		/// </summary>
		private string m_strSystemId;
		private double m_dPDOP = Double.NaN;
		private double m_dHDOP = Double.NaN;
		private double m_dVDOP = Double.NaN;

		#region NMEAMessage
		public override bool IsValid(string strMsg)
		{
			bool bValid = true;

			try
			{
				// Fields: 1 mode (M/A), 2 fix type (1/2/3), 3..14 satellites, 15 PDOP, 16 HDOP,
				// 17 VDOP, an optional system ID (NMEA 4.1), then the checksum.
				string[] parsedMsg = strMsg.Split(new char[] { ',', '*' });

				if (!CheckMessageIdentifier(parsedMsg[0], MessageIdentifier))
				{
					return false;
				}

				if (!CheckChecksum(strMsg, parsedMsg[parsedMsg.Length - 1]))
				{
					return false;
				}

				switch (parsedMsg[1])
				{
					case "M": m_ePosFixMode = NMEAPosFixMode.Manual; break;
					case "A": m_ePosFixMode = NMEAPosFixMode.Automatic; break;
					default: m_ePosFixMode = NMEAPosFixMode.Unknown; break;
				}
				// An empty or non-numeric fix type throws here and makes the sentence invalid.
				m_ePosFixType = (NMEAPosFixType)Int32.Parse(parsedMsg[2], m_nfi);

				// Copies elements 3 to 14 into the twelve slots.
				Array.Copy(parsedMsg, 3, m_arrSatelliteFields, 0, NUM_SATELLITE_FIELDS);

				m_dPDOP = parsedMsg[15] == "" ? Double.NaN : Double.Parse(parsedMsg[15], m_nfi);
				m_dHDOP = parsedMsg[16] == "" ? Double.NaN : Double.Parse(parsedMsg[16], m_nfi);
				m_dVDOP = parsedMsg[17] == "" ? Double.NaN : Double.Parse(parsedMsg[17], m_nfi);
				// Without a system ID the split gives 19 elements (address, 1 to 17, checksum);
				// with one it gives 20, so index 18 is the ID only then.
				m_strSystemId = parsedMsg.Length > 19 ? parsedMsg[18] : null;
			}
			catch (Exception)
			{
				bValid = false;
			}

			return bValid;
		}

		public override NMEAMessageType MessageType
		{
			get { return NMEAMessageType.GSA; }
		}

		public override string Message
		{
			get
			{
				if (m_strNMEAMessage == null)
				{
					m_strNMEAMessage = CreateMessage();
				}
				return m_strNMEAMessage;
			}

			set
			{
				base.Message = value;
			}
		}
		#endregion

		#region GSAMessage
		public double PDOP
		{
			get { return m_dPDOP; }
		}

		public double HDOP
		{
			get { return m_dHDOP; }
		}

		public double VDOP
		{
			get { return m_dVDOP; }
		}

		public NMEAPosFixMode PosFixMode
		{
			get { return m_ePosFixMode; }
		}

		public NMEAPosFixType PosFixType
		{
			get { return m_ePosFixType; }
			set { m_ePosFixType = value; m_strNMEAMessage = null; }
		}

		public IEnumerable<int> UsedSatellites
		{
			get
			{
				// Parsing happens while the caller enumerates, so a non-numeric slot throws there
				// rather than in IsValid.
				foreach (string strSatellite in m_arrSatelliteFields)
				{
					if (!string.IsNullOrEmpty(strSatellite))
						yield return Int32.Parse(strSatellite, m_nfi);
				}
			}
		}
		#endregion

		public static string MessageIdentifier
		{
			get { return "GSA"; }
		}

		private string CreateMessage()
		{
			// Any mode other than Manual, Unknown included, is written as "A"; the joined slots
			// fill twelve comma-separated fields.
			string strMsg = String.Format(m_nfi,
				"${0}GSA,{1},{2},{3},{4},{5},{6}",
				m_strTalkerID,
				m_ePosFixMode == NMEAPosFixMode.Manual ? "M" : "A",
				(int)m_ePosFixType,
				String.Join(",", m_arrSatelliteFields),
				Double.IsNaN(m_dPDOP) ? "" : String.Format(m_nfi, "{0:0.0}", m_dPDOP),
				Double.IsNaN(m_dHDOP) ? "" : String.Format(m_nfi, "{0:0.0}", m_dHDOP),
				Double.IsNaN(m_dVDOP) ? "" : String.Format(m_nfi, "{0:0.0}", m_dVDOP)
				);
			if (m_strSystemId != null)
			{
				strMsg += "," + m_strSystemId;
			}
			AddChecksum(ref strMsg);

			return strMsg;
		}
	}
}
