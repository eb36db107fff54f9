/*
 * Reads and writes GLL sentences, which carry latitude, longitude, a time of day and a mode letter
 * but no date. IsValid fills the fields from a received sentence. The setters change fields and
 * null the cached text, so the Message getter rebuilds it through CreateMessage on the next read.
 * On output, every differential or RTK-type solution collapses to the mode letter D, so parsing a
 * written sentence back gives DifferentialGPSFix.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
	internal class GLLMessage : NMEAMessage, IGLLMessage
	{
		private DateTime m_dtPositionTime;
		private double m_dLongitude = Double.NaN;
		private double m_dLatitude = Double.NaN;
		private NMEAPosSolutionType m_ePositionSolution;

		#region Constructors
		public GLLMessage(string strMsg)
		{
			Message = strMsg;
		}

		public GLLMessage()
		{
		}
		#endregion

		#region NMEAMessage
		public override bool IsValid(string strMsg)
		{
			bool bValid = true;

			try
			{
				// The expected layout is $GPGLL,lat,N,lon,E,time,status,mode*cs. So [5] is the
				// time, [7] the mode letter and the last element the checksum, and the status
				// field at [6] is not read.
				string[] parsedMsg = strMsg.Split(new char[] { ',', '*' });

				if (!CheckMessageIdentifier(parsedMsg[0], MessageIdentifier))
				{
					return false;
				}

				if (!CheckChecksum(strMsg, parsedMsg[parsedMsg.Length - 1]))
				{
					return false;
				}

				//Extract the latitude and longitude from the NMEA sentence and convert it to a double format
				m_dLatitude = ExtractGeographicPosition(parsedMsg[1], parsedMsg[2]);
				m_dLongitude = ExtractGeographicPosition(parsedMsg[3], parsedMsg[4]);

				// Trims the time to nine characters for the HHmmss.ff pattern, e.g. 092750.000
				// becomes 092750.00. Unlike GGQ, the hundredths are kept in the stored time.
				if (parsedMsg[5].Length > 9)
				{
					parsedMsg[5] = parsedMsg[5].Remove(9, parsedMsg[5].Length - 9);
				}

				// An empty time uses the current UTC clock. Because no date field exists, only the
				// time of day comes from the sentence.
				m_dtPositionTime = parsedMsg[5] == "" ? DateTime.UtcNow : DateTime.ParseExact(parsedMsg[5], @"HHmmss.ff", null);
				// Any text other than D, A, E, S or M, including an empty field, gives NoFix. A
				// missing field throws, and IsValid returns false.
				switch (parsedMsg[7])
				{
					case "D":
						m_ePositionSolution = NMEAPosSolutionType.DifferentialGPSFix;
						break;
					case "A":
						m_ePositionSolution = NMEAPosSolutionType.GPSFix;
						break;
					case "E":
						m_ePositionSolution = NMEAPosSolutionType.Estimated;
						break;
					case "S":
						m_ePositionSolution = NMEAPosSolutionType.SimualtorMode;
						break;
					case "M":
						m_ePositionSolution = NMEAPosSolutionType.ManualInput;
						break;
					default:
						m_ePositionSolution = NMEAPosSolutionType.NoFix;
						break;
				}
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
			get { return NMEAMessageType.GLL;  }
		}
		#endregion
		#endregion

		#region GLLMessage
		public double Longitude
		{
			get
			{
				return m_dLongitude;
			}

			set
			{
				m_dLongitude = value;
				m_strNMEAMessage = null;
			}
		}

		public double Latitude
		{
			get
			{
				return m_dLatitude;
			}

			set
			{
				m_dLatitude = value;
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

		public NMEAPosSolutionType PositionSolution
		{
			get
			{
				return m_ePositionSolution;
			}

			set
			{
				m_ePositionSolution = value;
				m_strNMEAMessage = null;
			}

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

		public override void InvalidatePosition()
		{
			m_ePositionSolution = NMEAPosSolutionType.NoFix;
		}

		/// <summary>
		/// message string identifier
		/// </summary>
		public static string MessageIdentifier
		{
			get { return "GLL"; }
		}

		private string CreateMessage()
		{
			string strMsg;
			string NS = "";
			string EW = "";

			if (!Double.IsNaN(m_dLatitude))
			{
				NS = m_dLatitude >= 0.0 ? "N" : "S";
			}
			if (!Double.IsNaN(m_dLongitude))
			{
				EW = m_dLongitude >= 0.0 ? "E" : "W";
			}
			char ch;
			// For example, RTKFixedSolution becomes D, and NoFix or Unknown becomes N.
			switch (m_ePositionSolution)
			{
				case NMEAPosSolutionType.RTKFixedSolution:
				case NMEAPosSolutionType.RTKFloatingSolution:
				case NMEAPosSolutionType.WAASSolution:
				case NMEAPosSolutionType.PrecisePositionFix:
				case NMEAPosSolutionType.DifferentialGPSFix:
					ch = 'D';
					break;
				case NMEAPosSolutionType.GPSFix:
					ch = 'A';
					break;
				case NMEAPosSolutionType.Estimated:
					ch = 'E';
					break;
				case NMEAPosSolutionType.SimualtorMode:
					ch = 'S';
					break;
				case NMEAPosSolutionType.ManualInput:
					ch = 'M';
					break;
				default:
					ch = 'N';
					break;
			}
			// The status field is A only for modes A and D and V otherwise, so E, S, M and N all
			// produce V.
			strMsg = String.Format(m_nfi,
				"${0}GLL,{1},{2},{3},{4},{5},{6},{7}",
				m_strTalkerID,
				CompileGeographicPosition(m_dLatitude, "{0:000.0000000}"),
				NS,
				CompileGeographicPosition(m_dLongitude, "{0:00000.0000000}"),
                EW,
                m_dtPositionTime.ToString(@"HHmmss.ff"),
				((ch == 'A') || (ch == 'D') ? 'A' : 'V'),
				ch
				);
			AddChecksum(ref strMsg);

			return strMsg;
		}
	}
}
