/*
 * Reads and writes LLQ sentences, which carry grid easting and northing with unit M, height, time,
 * date, a numeric quality, satellite count and a 3D standard deviation. IsValid loads the fields
 * from a received sentence. The setters and SetCoordinates change fields and null the cached text,
 * which the Message getter rebuilds through CreateMessage. Unlike GGQ, quality is kept as the raw
 * number from the sentence and is only mapped from a solution type when building from a GGA
 * message.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
	internal class LLQMessage : NMEAMessage, ILLQMessage
	{
		private DateTime m_dtPositionTime;
		/// <summary>
		/// NaN marks an absent value, and CreateMessage writes an empty field for it.
		/// </summary>
		private double m_dStdDev3D = Double.NaN;
		private int m_nNumUsedSatellites;
		/// <summary>
		/// Raw quality number: -1 after parsing an empty field, 0 to 3 when converted from a GGA
		/// message.
		/// </summary>
		private long m_lPositionQuality;
		private double m_dEasting = Double.NaN;
		private double m_dNorthing = Double.NaN;
		private double m_dHeight = Double.NaN;

		#region Constructors
		public LLQMessage(string strMsg)
		{
			Message = strMsg;
		}

		/// <summary>
		/// Copies only time, satellite count and quality from a GGA message. The GGA latitude and
		/// longitude are not used, so easting, northing, height and standard deviation remain NaN.
		/// </summary>
		public LLQMessage(GGAMessage gga)
		{
			m_strNMEAMessage = null;
			m_dtPositionTime = gga.PositionTime;
			m_nNumUsedSatellites = gga.NumUsedSatellites;
			m_lPositionQuality = 0;
			// Same folding as GGQ's SolutionType: GPSFix gives 1; differential, RTK float, precise
			// and WAAS give 2; RTK fixed gives 3; anything else gives 0.
			switch (gga.PositionSolution)
			{
				case NMEAPosSolutionType.NoFix:
					m_lPositionQuality = 0;
					break;
				case NMEAPosSolutionType.GPSFix:
					m_lPositionQuality = 1;
					break;
				case NMEAPosSolutionType.DifferentialGPSFix:
				case NMEAPosSolutionType.RTKFloatingSolution:
				case NMEAPosSolutionType.PrecisePositionFix:
				case NMEAPosSolutionType.WAASSolution:
					m_lPositionQuality = 2;
					break;
				case NMEAPosSolutionType.RTKFixedSolution:
					m_lPositionQuality = 3;
					break;
				default:
					m_lPositionQuality = 0;
					break;
			}
		}

		public LLQMessage()
		{
		}
		#endregion

		#region NMEAMessage
		public override bool IsValid(string strMsg)
		{
			bool bValid = true;

			try
			{
				// The expected layout is
				// $GPLLQ,time,date,easting,M,northing,M,quality,sats,std,height,M*cs, so the grid
				// values sit at [3] and [5], and the unit fields at [4] and [6] are not checked.
				string[] parsedMsg = strMsg.Split(new char[] { ',', '*' });

				if (!CheckMessageIdentifier(parsedMsg[0], MessageIdentifier))
				{
					return false;
				}

				if (!CheckChecksum(strMsg, parsedMsg[parsedMsg.Length - 1]))
				{
					return false;
				}

				//Extract the easting and northing from the NMEA sentence and convert it to a double format
				m_dEasting = parsedMsg[3] == "" ? Double.NaN : Double.Parse(parsedMsg[3], m_nfi);
				// Too few fields throw here or below, and IsValid returns false. Fields already
				// assigned keep their new values.
				m_dNorthing = parsedMsg[5] == "" ? Double.NaN : Double.Parse(parsedMsg[5], m_nfi);

				//extract the Height
				m_dHeight = parsedMsg[10] == "" ? Double.NaN : Double.Parse(parsedMsg[10], m_nfi);

				//extract the standard deviation
				m_dStdDev3D = parsedMsg[9] == "" ? Double.NaN : Double.Parse(parsedMsg[9], m_nfi);
				
				//extract the number of used satellites
				m_nNumUsedSatellites = parsedMsg[8] == "" ? 0 : Int32.Parse(parsedMsg[8], m_nfi);

				//extract the solution type
				m_lPositionQuality = parsedMsg[7] == "" ? -1 : Int32.Parse(parsedMsg[7], m_nfi);

				// Cuts the time to nine characters for HHmmss.ff, e.g. 123519.123 becomes
				// 123519.12.
				if (parsedMsg[1].Length > 9)
				{
					parsedMsg[1] = parsedMsg[1].Remove(9, parsedMsg[1].Length - 9);
				}

				DateTime dtTime = parsedMsg[1] == "" ? DateTime.UtcNow : DateTime.ParseExact(parsedMsg[1], @"HHmmss.ff", null);
				DateTime dtDate = parsedMsg[2] == "" ? DateTime.UtcNow : DateTime.ParseExact(parsedMsg[2], @"MMddyy", null);

				// Combined to whole seconds, so hundredths are dropped. Empty time or date fields
				// took the current UTC clock above.
				m_dtPositionTime = new DateTime(dtDate.Year, dtDate.Month, dtDate.Day, dtTime.Hour, dtTime.Minute, dtTime.Second);
			}
			catch (Exception)
			{
				bValid = false;
			}

			return bValid;
		}

		#region Properties

		public override NMEAMessageType MessageType
		{
			get { return NMEAMessageType.LLQ;  }
		}
		#endregion
		#endregion

		#region LLQMessage

		public double Easting
		{
			get
			{
				return m_dEasting;
			}

			set
			{
				m_dEasting = value;
				m_strNMEAMessage = null;
			}
		}

		public double Northing
		{
			get
			{
				return m_dNorthing;
			}

			set
			{
				m_dNorthing = value;
				m_strNMEAMessage = null;
			}
		}

		public double Height
		{
			get
			{
				return m_dHeight;
			}

			set
			{
				m_dHeight = value;
				m_strNMEAMessage = null;
			}
		}

		public double StdDev3D
		{
			get
			{
				return m_dStdDev3D;
			}

			set
			{
				m_dStdDev3D = value;
				m_strNMEAMessage = null;
			}
		}
		
		public DateTime PositionTime
		{
			get
			{
				return m_dtPositionTime;
			}

			set
			{
				m_dtPositionTime = value;
				m_strNMEAMessage = null;
			}
		}
		
		public int NumUsedSatellites
		{
			get
			{
				return m_nNumUsedSatellites;
			}

			set
			{
				m_nNumUsedSatellites = value;
				m_strNMEAMessage = null;
			}
		}

		public long PositionQuality
		{
			get
			{
				return m_lPositionQuality;
			}

			set
			{
				m_lPositionQuality = value;
				m_strNMEAMessage = null;
			}

		}
		/// <summary>
		/// Expects at least three elements in the order easting, northing, height. A shorter array
		/// throws.
		/// </summary>
		public void SetCoordinates(ref double[] arrCrd)
		{
			m_dEasting = arrCrd[0];
			m_dNorthing = arrCrd[1];
			m_dHeight = arrCrd[2];
			m_strNMEAMessage = null;
		}
		#endregion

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

		/// <summary>
		/// Clears grid coordinates and height and sets quality 0. Time, satellite count and
		/// standard deviation are kept.
		/// </summary>
		public override void InvalidatePosition()
		{
			m_dEasting = Double.NaN;
			m_dNorthing = Double.NaN;
			m_dHeight = Double.NaN;
			m_lPositionQuality = 0;
			m_strNMEAMessage = null;
		}

		/// <summary>
		/// message string identifier
		/// </summary>
		public static string MessageIdentifier
		{
			get { return "LLQ"; }
		}

		private string CreateMessage()
		{
			// The unit M after easting and northing is fixed in the format and appears even when
			// the value is empty, while the height unit is written only with a height. Quality is
			// written as stored, so a -1 from an empty input field comes out as -1.
			string strMsg = String.Format(m_nfi,
				"${0}LLQ,{1},{2},{3},M,{4},M,{5},{6},{7},{8},{9}",
				m_strTalkerID,
				m_dtPositionTime.ToString(@"HHmmss.ff"),
				m_dtPositionTime.ToString(@"MMddyy"),
				Double.IsNaN(m_dEasting) ? "" : String.Format(m_nfi, "{0:0.000}", m_dEasting),
				Double.IsNaN(m_dNorthing) ? "" : String.Format(m_nfi, "{0:0.000}", m_dNorthing),
				m_lPositionQuality,
				m_nNumUsedSatellites,
				Double.IsNaN(m_dStdDev3D) ? "" : String.Format(m_nfi, "{0:0.000}", m_dStdDev3D),
				Double.IsNaN(m_dHeight) ? "" : String.Format(m_nfi,"{0:0.000}", m_dHeight),
				Double.IsNaN(m_dHeight) ? "" : "M"
				);
			// Works on the finished sentence, so it must stay after formatting.
			AddChecksum(ref strMsg);

			return strMsg;
		}
	}
}
