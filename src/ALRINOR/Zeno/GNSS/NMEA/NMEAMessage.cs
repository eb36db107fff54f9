using System;
using System.Globalization;

namespace ALRINOR.Zeno.GNSS.NMEA
{
	/// <summary>
	/// An NMEA 0183 sentence: "$" + talker ID + message identifier, comma separated fields and
	/// "*" + the two-digit hexadecimal XOR checksum of the characters between "$" and "*".
	/// </summary>
	internal abstract class NMEAMessage : INMEAMessage
	{
		protected string m_strNMEAMessage;
		protected string m_strTalkerID = "GP";
		protected NumberFormatInfo m_nfi = CultureInfo.InvariantCulture.NumberFormat;

		#region INMEAMessage
		public virtual string Message
		{
			get { return m_strNMEAMessage; }
			set
			{
				m_strNMEAMessage = value;
				if (value != null && value.Length > 3 && value[0] == '$')
				{
					m_strTalkerID = value.Substring(1, 2);
				}
				IsValid(value);
			}
		}

		public abstract bool IsValid(string strMsg);

		public abstract NMEAMessageType MessageType { get; }
		#endregion

		/// <summary>
		/// Talker ID of the sentence, for example "GP" or "GN". Setting it rebuilds the sentence.
		/// </summary>
		public string TalkerID
		{
			get { return m_strTalkerID; }
			set
			{
				m_strTalkerID = value;
				m_strNMEAMessage = null;
			}
		}

		/// <summary>
		/// Marks the position of the message as invalid.
		/// </summary>
		public virtual void InvalidatePosition()
		{
		}

		/// <summary>
		/// Creates the message for a received sentence. Unknown identifiers and sentences that do
		/// not parse (wrong checksum, bad fields) give null.
		/// </summary>
		public static NMEAMessage CreateObject(string strMsg)
		{
			if (strMsg == null)
				return null;
			strMsg = strMsg.Trim();
			if (strMsg.Length < 6 || strMsg[0] != '$')
				return null;

			NMEAMessage msg;
			switch (strMsg.Substring(3, 3))
			{
				case "GGA": msg = new GGAMessage(); break;
				case "GSA": msg = new GSAMessage(); break;
				case "GST": msg = new GSTMessage(); break;
				case "GLL": msg = new GLLMessage(); break;
				case "GGQ": msg = new GGQMessage(); break;
				case "LLQ": msg = new LLQMessage(); break;
				default: return null;
			}

			if (!msg.IsValid(strMsg))
				return null;

			msg.m_strNMEAMessage = strMsg;
			msg.m_strTalkerID = strMsg.Substring(1, 2);
			return msg;
		}

		/// <summary>
		/// Appends "*" and the checksum to a sentence that starts with "$".
		/// </summary>
		public static void AddChecksum(ref string strMsg)
		{
			strMsg += "*" + ComputeChecksum(strMsg, strMsg.Length).ToString("X2");
		}

		private static int ComputeChecksum(string strMsg, int nEnd)
		{
			int nChecksum = 0;
			for (int i = strMsg.IndexOf('$') + 1; i < nEnd; i++)
				nChecksum ^= strMsg[i];
			return nChecksum;
		}

		protected bool CheckChecksum(string strMsg, string strChecksum)
		{
			int nStar = strMsg.IndexOf('*');
			int nChecksum;
			if (nStar < 0 || !int.TryParse(strChecksum.Trim(), NumberStyles.HexNumber, m_nfi, out nChecksum))
				return false;
			return ComputeChecksum(strMsg, nStar) == nChecksum;
		}

		protected bool CheckMessageIdentifier(string strAddress, string strIdentifier)
		{
			return strAddress.Length == 6 && strAddress[0] == '$' && strAddress.EndsWith(strIdentifier, StringComparison.Ordinal);
		}

		/// <summary>
		/// Converts "ddmm.mmmm" (or "dddmm.mmmm") and its hemisphere letter to signed decimal
		/// degrees; an empty field gives NaN.
		/// </summary>
		protected double ExtractGeographicPosition(string strValue, string strHemisphere)
		{
			if (strValue == "")
				return Double.NaN;

			double dValue = Double.Parse(strValue, m_nfi);
			double dDegrees = Math.Floor(dValue / 100.0);
			dDegrees += (dValue - dDegrees * 100.0) / 60.0;

			return (strHemisphere == "S" || strHemisphere == "W") ? -dDegrees : dDegrees;
		}

		/// <summary>
		/// Formats decimal degrees as degrees and minutes (ddmm.mmmm) without sign; NaN gives an
		/// empty field.
		/// </summary>
		protected string CompileGeographicPosition(double dDegrees, string strFormat)
		{
			if (Double.IsNaN(dDegrees))
				return "";

			dDegrees = Math.Abs(dDegrees);
			double dWholeDegrees = Math.Floor(dDegrees);
			return String.Format(m_nfi, strFormat, dWholeDegrees * 100.0 + (dDegrees - dWholeDegrees) * 60.0);
		}
	}
}
