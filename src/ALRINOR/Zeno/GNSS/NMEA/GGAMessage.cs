/*
 * Turns GGA sentences into position fields and builds them back. IsValid splits the text, checks
 * identifier and checksum, then fills the fields; the base Message setter and
 * NMEAMessage.CreateObject both go through it. The Message getter builds the sentence from the
 * fields only when the cached text is null, and each setter clears that cache so the next read
 * reflects the change. Doubles start as NaN, and NaN fields come out as empty fields with no unit
 * or hemisphere letter.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
	/// <summary>
	/// GGA sentence: time, position, fix quality, satellites used, HDOP, height above the geoid,
	/// geoid undulation, age of differential data and reference station ID.
	/// </summary>
	internal class GGAMessage : NMEAMessage, IGGAMessage
	{
		private DateTime m_dtPositionTime;
		/// <summary>
		/// NaN means "not given": CreateMessage then writes an empty value and no hemisphere
		/// letter.
		/// </summary>
		private double m_dLongitude = Double.NaN;
		private double m_dLatitude = Double.NaN;
		private double m_dHeight = Double.NaN;
		private double m_dGeoidUndulation = Double.NaN;
		private double m_dHDOP = Double.NaN;
		private int m_nNumUsedSatellites;
		private int m_nAgeOfDifferentialData;
		private string m_strReferenceStationId = "";
		private NMEAPosSolutionType m_ePositionSolution;

		#region Constructors
		public GGAMessage()
		{
		}
		#endregion

		#region NMEAMessage
		public override bool IsValid(string strMsg)
		{
			bool bValid = true;

			try
			{
				// Fields: 1 time, 2/3 latitude and hemisphere, 4/5 longitude and hemisphere,
				// 6 quality, 7 satellites, 8 HDOP, 9/10 height and unit, 11/12 undulation and
				// unit, 13 age of differential data, 14 station ID, then the checksum.
				string[] parsedMsg = strMsg.Split(new char[] { ',', '*' });

				// CheckMessageIdentifier wants exactly six characters starting with "$" and ending
				// in GGA, so any two-letter talker ID passes.
				if (!CheckMessageIdentifier(parsedMsg[0], MessageIdentifier))
				{
					return false;
				}

				// After splitting on "*" too, the last element holds the checksum text.
				if (!CheckChecksum(strMsg, parsedMsg[parsedMsg.Length - 1]))
				{
					return false;
				}

				// E.g. "4807.038","N" gives 48 + 7.038 / 60 = 48.1173; a sentence too short for
				// any index used below throws and is rejected by the catch.
				m_dLatitude = ExtractGeographicPosition(parsedMsg[2], parsedMsg[3]);
				m_dLongitude = ExtractGeographicPosition(parsedMsg[4], parsedMsg[5]);

				// The quality code 0..9 follows the order of NMEAPosSolutionType after Unknown.
				int nQuality = parsedMsg[6] == "" ? -1 : Int32.Parse(parsedMsg[6], m_nfi);
				// E.g. quality "4" becomes (NMEAPosSolutionType)5; an empty or out-of-range code
				// becomes Unknown.
				m_ePositionSolution = (nQuality >= 0 && nQuality <= 9) ? (NMEAPosSolutionType)(nQuality + 1) : NMEAPosSolutionType.Unknown;

				m_nNumUsedSatellites = parsedMsg[7] == "" ? 0 : Int32.Parse(parsedMsg[7], m_nfi);
				m_dHDOP = parsedMsg[8] == "" ? Double.NaN : Double.Parse(parsedMsg[8], m_nfi);
				m_dHeight = parsedMsg[9] == "" ? Double.NaN : Double.Parse(parsedMsg[9], m_nfi);
				m_dGeoidUndulation = parsedMsg[11] == "" ? Double.NaN : Double.Parse(parsedMsg[11], m_nfi);
				// Parsed as a double and truncated, so an age of "2.7" is stored as 2.
				m_nAgeOfDifferentialData = parsedMsg[13] == "" ? 0 : (int)Double.Parse(parsedMsg[13], m_nfi);
				m_strReferenceStationId = parsedMsg[14];

				// Cuts the time to nine characters, e.g. "123519.123" to "123519.12", because the
				// format below allows at most two fraction digits.
				if (parsedMsg[1].Length > 9)
				{
					parsedMsg[1] = parsedMsg[1].Remove(9, parsedMsg[1].Length - 9);
				}
				// The sentence has no date: the time is taken on today's UTC date.
				DateTime dtTime = parsedMsg[1] == "" ? DateTime.UtcNow : DateTime.ParseExact(parsedMsg[1].Length > 6 ? parsedMsg[1] : parsedMsg[1] + ".00", @"HHmmss.FF", null);
				DateTime dtDate = DateTime.UtcNow;
				// A six-character time such as "123519" gets ".00" appended to match "HHmmss.FF".
				m_dtPositionTime = new DateTime(dtDate.Year, dtDate.Month, dtDate.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
			}
			catch (Exception)
			{
				bValid = false;
			}

			return bValid;
		}

		public override NMEAMessageType MessageType
		{
			get { return NMEAMessageType.GGA; }
		}

		public override string Message
		{
			get
			{
				// Built only on demand; parsed sentences keep their received text until a setter
				// clears it.
				if (m_strNMEAMessage == null)
				{
					m_strNMEAMessage = CreateMessage();
				}
				return m_strNMEAMessage;
			}

			set
			{
				// The base setter stores the text, takes the talker ID from characters 1 and 2 and
				// reparses it; its IsValid result is not returned.
				base.Message = value;
			}
		}

		public override void InvalidatePosition()
		{
			// Clearing the cache makes the next Message read rebuild the sentence with the changed
			// quality code.
			m_ePositionSolution = NMEAPosSolutionType.NoFix;
			m_strNMEAMessage = null;
		}
		#endregion

		#region GGAMessage
		public double Longitude
		{
			get { return m_dLongitude; }
			set { m_dLongitude = value; m_strNMEAMessage = null; }
		}

		public double Latitude
		{
			get { return m_dLatitude; }
			set { m_dLatitude = value; m_strNMEAMessage = null; }
		}

		public double Height
		{
			get { return m_dHeight; }
			set { m_dHeight = value; m_strNMEAMessage = null; }
		}

		public double GeoidUndulation
		{
			get { return m_dGeoidUndulation; }
			set { m_dGeoidUndulation = value; m_strNMEAMessage = null; }
		}

		public double HDOP
		{
			get { return m_dHDOP; }
			set { m_dHDOP = value; m_strNMEAMessage = null; }
		}

		public DateTime PositionTime
		{
			get { return m_dtPositionTime; }
			set { m_dtPositionTime = value; m_strNMEAMessage = null; }
		}

		public int NumUsedSatellites
		{
			get { return m_nNumUsedSatellites; }
			set { m_nNumUsedSatellites = value; m_strNMEAMessage = null; }
		}

		/// <summary>
		/// Age and station ID have no setters; only parsing changes them.
		/// </summary>
		public int AgeOfDifferentialData
		{
			get { return m_nAgeOfDifferentialData; }
		}

		public string ReferenceStationId
		{
			get { return m_strReferenceStationId; }
		}

		public NMEAPosSolutionType PositionSolution
		{
			get { return m_ePositionSolution; }
			set { m_ePositionSolution = value; m_strNMEAMessage = null; }
		}
		#endregion

		public static string MessageIdentifier
		{
			get { return "GGA"; }
		}

		private string CreateMessage()
		{
			string NS = "";
			string EW = "";

			if (!Double.IsNaN(m_dLatitude))
			{
				// The sign picks the hemisphere letter, because CompileGeographicPosition writes
				// the absolute value.
				NS = m_dLatitude >= 0.0 ? "N" : "S";
			}
			if (!Double.IsNaN(m_dLongitude))
			{
				EW = m_dLongitude >= 0.0 ? "E" : "W";
			}

			// Quality is written as the enum value − 1 (Unknown as 0), the inverse of parsing;
			// latitude 48.1173 gives "4807.0380000", and {7:00} pads 8 satellites to "08".
			string strMsg = String.Format(m_nfi,
				"${0}GGA,{1},{2},{3},{4},{5},{6},{7:00},{8},{9},{10},{11},{12},{13},{14}",
				m_strTalkerID,
				m_dtPositionTime.ToString(@"HHmmss.ff"),
				CompileGeographicPosition(m_dLatitude, "{0:0000.0000000}"),
				NS,
				CompileGeographicPosition(m_dLongitude, "{0:00000.0000000}"),
				EW,
				m_ePositionSolution == NMEAPosSolutionType.Unknown ? 0 : (int)m_ePositionSolution - 1,
				m_nNumUsedSatellites,
				Double.IsNaN(m_dHDOP) ? "" : String.Format(m_nfi, "{0:0.0}", m_dHDOP),
				Double.IsNaN(m_dHeight) ? "" : String.Format(m_nfi, "{0:0.000}", m_dHeight),
				Double.IsNaN(m_dHeight) ? "" : "M",
				Double.IsNaN(m_dGeoidUndulation) ? "" : String.Format(m_nfi, "{0:0.000}", m_dGeoidUndulation),
				Double.IsNaN(m_dGeoidUndulation) ? "" : "M",
				m_nAgeOfDifferentialData == 0 ? "" : m_nAgeOfDifferentialData.ToString(m_nfi),
				m_strReferenceStationId
				);
			// Appends "*" and the XOR checksum of everything after "$".
			AddChecksum(ref strMsg);

			return strMsg;
		}
	}
}
