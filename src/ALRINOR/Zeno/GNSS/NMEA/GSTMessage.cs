/*
 * Parses and builds GST sentences with pseudorange error statistics. IsValid fills seven deviation
 * values, with NaN for empty fields, and keeps the raw time text next to a DateTime placed on
 * today's UTC date. CreateMessage writes the raw time text back unchanged and formats each value
 * to three decimals, empty for NaN. Only the latitude, longitude and height deviations have
 * setters, and each one clears the cached sentence.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
	/// <summary>
	/// GST sentence: pseudorange error statistics, i.e. RMS of the range inputs, the error
	/// ellipse and the standard deviations of latitude, longitude and height.
	/// </summary>
	internal class GSTMessage : NMEAMessage, IGSTMessage
	{
		private DateTime m_dtPositionTime;
		/// <summary>
		/// Raw time field as received; rebuilt sentences reuse it, so an empty time stays empty
		/// even though PositionTime is set from the clock.
		/// </summary>
		private string m_strTime = "";
		private double m_dStdDevRangeInputs = Double.NaN;
		private double m_dStdDevSemiMajorAxis = Double.NaN;
		private double m_dStdDevSemiMinorAxis = Double.NaN;
		private double m_dOrientationSemiMajorAxis = Double.NaN;
		private double m_dStdDevLat = Double.NaN;
		private double m_dStdDevLon = Double.NaN;
		private double m_dStdDevHeight = Double.NaN;

		#region NMEAMessage
		public override bool IsValid(string strMsg)
		{
			bool bValid = true;

			try
			{
				// Fields: 1 time, 2 RMS, 3 semi-major, 4 semi-minor, 5 orientation, 6 latitude,
				// 7 longitude, 8 height deviation, then the checksum.
				string[] parsedMsg = strMsg.Split(new char[] { ',', '*' });

				if (!CheckMessageIdentifier(parsedMsg[0], MessageIdentifier))
				{
					return false;
				}

				if (!CheckChecksum(strMsg, parsedMsg[parsedMsg.Length - 1]))
				{
					return false;
				}

				// ParseDouble maps an empty field to NaN, so absent statistics round-trip as empty
				// fields.
				m_dStdDevRangeInputs = ParseDouble(parsedMsg[2]);
				m_dStdDevSemiMajorAxis = ParseDouble(parsedMsg[3]);
				m_dStdDevSemiMinorAxis = ParseDouble(parsedMsg[4]);
				m_dOrientationSemiMajorAxis = ParseDouble(parsedMsg[5]);
				m_dStdDevLat = ParseDouble(parsedMsg[6]);
				m_dStdDevLon = ParseDouble(parsedMsg[7]);
				m_dStdDevHeight = ParseDouble(parsedMsg[8]);

				m_strTime = parsedMsg[1];
				// "HHmmss.FFF" allows up to three fraction digits; a time with more does not match
				// and the sentence is rejected, while "123519" gets ".00" appended.
				DateTime dtTime = m_strTime == "" ? DateTime.UtcNow : DateTime.ParseExact(m_strTime.Length > 6 ? m_strTime : m_strTime + ".00", @"HHmmss.FFF", null);
				DateTime dtDate = DateTime.UtcNow;
				// The sentence carries no date, so the date comes from the UTC clock at parse
				// time.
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
			get { return NMEAMessageType.GST; }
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

		#region GSTMessage
		public double StdDevLat
		{
			get { return m_dStdDevLat; }
			// Clearing the cache makes the next Message read rebuild the sentence with the new
			// value.
			set { m_dStdDevLat = value; m_strNMEAMessage = null; }
		}

		public double StdDevLon
		{
			get { return m_dStdDevLon; }
			set { m_dStdDevLon = value; m_strNMEAMessage = null; }
		}

		public double StdDevHeight
		{
			get { return m_dStdDevHeight; }
			set { m_dStdDevHeight = value; m_strNMEAMessage = null; }
		}

		public double OrientationSemiMajorAxis
		{
			get { return m_dOrientationSemiMajorAxis; }
		}

		public double StdDevSemiMajorAxis
		{
			get { return m_dStdDevSemiMajorAxis; }
		}

		public double StdDevSemiMinorAxis
		{
			get { return m_dStdDevSemiMinorAxis; }
		}

		public double StdDevRangeInputs
		{
			get { return m_dStdDevRangeInputs; }
		}

		public DateTime PositionTime
		{
			get { return m_dtPositionTime; }
		}
		#endregion

		public static string MessageIdentifier
		{
			get { return "GST"; }
		}

		private double ParseDouble(string strValue)
		{
			return strValue == "" ? Double.NaN : Double.Parse(strValue, m_nfi);
		}

		private string FormatDouble(double dValue)
		{
			// E.g. 0.0256 becomes "0.026"; NaN becomes an empty field.
			return Double.IsNaN(dValue) ? "" : String.Format(m_nfi, "{0:0.000}", dValue);
		}

		private string CreateMessage()
		{
			string strMsg = String.Format(m_nfi,
				"${0}GST,{1},{2},{3},{4},{5},{6},{7},{8}",
				m_strTalkerID,
				m_strTime,
				FormatDouble(m_dStdDevRangeInputs),
				FormatDouble(m_dStdDevSemiMajorAxis),
				FormatDouble(m_dStdDevSemiMinorAxis),
				FormatDouble(m_dOrientationSemiMajorAxis),
				FormatDouble(m_dStdDevLat),
				FormatDouble(m_dStdDevLon),
				FormatDouble(m_dStdDevHeight)
				);
			AddChecksum(ref strMsg);

			return strMsg;
		}
	}
}
