/*
 * Reads and writes GGQ position sentences. IsValid splits a received sentence on commas and the
 * asterisk, checks its identifier and checksum, and loads the fields. The property setters and
 * SetCoordinates change those fields and null the cached text in m_strNMEAMessage. The Message
 * getter rebuilds that text through CreateMessage only when the cache is null, so any new code
 * that changes a field must also null the cache. Quality codes are read as ten distinct solution
 * types but written back through SolutionType as one of four codes, so a round trip can lose
 * detail.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
	internal class GGQMessage : NMEAMessage, IGGQMessage
	{
		private DateTime m_dtPositionTime;
		/// <summary>
		/// NaN marks an absent value, and CreateMessage tests for it to leave the matching field
		/// empty instead of writing a number.
		/// </summary>
		private double m_dStdDev3D = Double.NaN;
		private int m_nNumUsedSatellites;
		private double m_dLongitude = Double.NaN;
		private double m_dLatitude = Double.NaN;
		private double m_dHeight = Double.NaN;
		private NMEAPosSolutionType m_ePositionSolution;

		#region Constructors
		public GGQMessage(string strMsg)
		{
			Message = strMsg;
		}

		/// <summary>
		/// Copies position, time, satellite count and solution from a GGA message. The 3D standard
		/// deviation is not copied and stays NaN, so the built sentence leaves that field empty.
		/// </summary>
		public GGQMessage(GGAMessage gga)
		{
			// A null cache makes the first read of Message build the sentence from the copied
			// fields.
			m_strNMEAMessage = null;
			m_dtPositionTime = gga.PositionTime;
			m_nNumUsedSatellites = gga.NumUsedSatellites;
			m_dLongitude = gga.Longitude;
			m_dLatitude = gga.Latitude;
			m_dHeight = gga.Height;
			m_ePositionSolution = gga.PositionSolution;
		}

		public GGQMessage()
		{
		}
		#endregion

		#region NMEAMessage
		public override bool IsValid(string strMsg)
		{
			bool bValid = true;
			
			try
			{
				// With both ',' and '*' as separators,
				// $GPGGQ,time,date,lat,N,lon,E,q,sats,std,height,M*cs gives the identifier at [0],
				// data fields at [1] to [11] and the checksum text as the last element.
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
				m_dLatitude = ExtractGeographicPosition(parsedMsg[3], parsedMsg[4]);
				// A sentence with too few fields throws IndexOutOfRangeException here or below,
				// and the catch turns that into false. Fields assigned before the failure keep
				// their new values.
				m_dLongitude = ExtractGeographicPosition(parsedMsg[5], parsedMsg[6]);

				//extract the Height
				m_dHeight = parsedMsg[10] == "" ? Double.NaN : Double.Parse(parsedMsg[10], m_nfi);

				//extract the standard deviation
				m_dStdDev3D = parsedMsg[9] == "" ? Double.NaN : Double.Parse(parsedMsg[9], m_nfi);

				//extract the number of used satellites
				m_nNumUsedSatellites = parsedMsg[8] == "" ? 0 : Int32.Parse(parsedMsg[8], m_nfi);

				//extract the solution type
				m_ePositionSolution = NMEAPosSolutionType.Unknown;
				// An empty quality field becomes -1, which, like any code outside 0 to 9, matches
				// no case and leaves the solution Unknown.
				int nStatus = parsedMsg[7] == "" ? -1 : Int32.Parse(parsedMsg[7], m_nfi);
				switch (nStatus)
				{
					case 0:
						m_ePositionSolution = NMEAPosSolutionType.NoFix;
						break;
					case 1:
						m_ePositionSolution = NMEAPosSolutionType.GPSFix;
                        break;
					case 2:
						m_ePositionSolution = NMEAPosSolutionType.DifferentialGPSFix;
                        break;
					case 3:
						m_ePositionSolution = NMEAPosSolutionType.PrecisePositionFix;
						break;
					case 4:
						m_ePositionSolution = NMEAPosSolutionType.RTKFixedSolution;
						break;
					case 5:
						m_ePositionSolution = NMEAPosSolutionType.RTKFloatingSolution;
						break;
					case 6:
						m_ePositionSolution = NMEAPosSolutionType.Estimated;
						break;
					case 7:
						m_ePositionSolution = NMEAPosSolutionType.ManualInput;
						break;
					case 8:
						m_ePositionSolution = NMEAPosSolutionType.SimualtorMode;
						break;
					case 9:
						m_ePositionSolution = NMEAPosSolutionType.WAASSolution;
						break;
				}

				// Cuts the time to nine characters so it fits HHmmss.ff: 123519.123 becomes
				// 123519.12.
				if (parsedMsg[1].Length > 9)
				{
					parsedMsg[1] = parsedMsg[1].Remove(9, parsedMsg[1].Length - 9);
				}

				// Empty time or date fields fall back to the current UTC clock.
				DateTime dtTime = parsedMsg[1] == "" ? DateTime.UtcNow : DateTime.ParseExact(parsedMsg[1], @"HHmmss.ff", null);
				DateTime dtDate = parsedMsg[2] == "" ? DateTime.UtcNow : DateTime.ParseExact(parsedMsg[2], @"MMddyy", null);

				// Date and time are combined to whole seconds, so the hundredths parsed above are
				// dropped.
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
			get { return NMEAMessageType.GGQ;  }
		}
		#endregion
		#endregion

		#region GGQMessage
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
		/// <summary>
		/// Expects at least three elements in the order longitude, latitude, height. A shorter
		/// array throws.
		/// </summary>
		public void SetCoordinates(ref double[] arrCrd)
		{
			m_dLongitude = arrCrd[0];
			m_dLatitude = arrCrd[1];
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
		/// Clears the three coordinates and marks NoFix. Time, satellite count and standard
		/// deviation are kept.
		/// </summary>
		public override void InvalidatePosition()
		{
			m_dLongitude = Double.NaN;
			m_dLatitude = Double.NaN;
			m_dHeight = Double.NaN;
			m_ePositionSolution = NMEAPosSolutionType.NoFix;
			m_strNMEAMessage = null;
		}

		/// <summary>
		/// message string identifier
		/// </summary>
		public static string MessageIdentifier
		{
			get { return "GGQ"; }
		}

		#region helper functions
		/// <summary>
		/// Folds the solution enum into the four quality codes CreateMessage writes. For example,
		/// RTKFloatingSolution parsed from code 5 is written back as 2, and Estimated, ManualInput,
		/// SimualtorMode and Unknown all become 0.
		/// </summary>
		private int SolutionType
		{
			get
			{
				int nType = 0;
				switch (m_ePositionSolution)
				{
					case NMEAPosSolutionType.NoFix:
						nType = 0;
						break;
					case NMEAPosSolutionType.GPSFix:
						nType = 1;
						break;
					case NMEAPosSolutionType.DifferentialGPSFix:
					case NMEAPosSolutionType.RTKFloatingSolution:
					case NMEAPosSolutionType.PrecisePositionFix:
					case NMEAPosSolutionType.WAASSolution:
						nType = 2;
						break;
					case NMEAPosSolutionType.RTKFixedSolution:
						nType = 3;
						break;
					default:
						nType = 0;
						break;
				}
				return nType;
			}
		}
		#endregion helper functions

		private string CreateMessage()
		{
			string NS = "";
			string EW = "";

			// Hemisphere letters come from the sign of the stored degrees and stay empty when the
			// coordinate is NaN.
			if (!Double.IsNaN(m_dLatitude))
			{
				NS = m_dLatitude >= 0.0 ? "N" : "S";
			}
			if (!Double.IsNaN(m_dLongitude))
			{
				EW = m_dLongitude >= 0.0 ? "E" : "W";
			}
			
			// Height and its unit M are both left empty when height is NaN, which keeps eleven
			// fields after the identifier in every case.
			string strMsg = String.Format(m_nfi,
				"${0}GGQ,{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
				m_strTalkerID,
				m_dtPositionTime.ToString(@"HHmmss.ff"),
				m_dtPositionTime.ToString(@"MMddyy"),
				CompileGeographicPosition(m_dLatitude, "{0:000.0000000}"),
				NS,
				CompileGeographicPosition(m_dLongitude, "{0:00000.0000000}"),
				EW,
				SolutionType,
				m_nNumUsedSatellites,
				Double.IsNaN(m_dStdDev3D) ? "" : String.Format(m_nfi, "{0:0.000}", m_dStdDev3D),
				Double.IsNaN(m_dHeight) ? "" : String.Format(m_nfi,"{0:0.000}", m_dHeight),
				Double.IsNaN(m_dHeight) ? "" : "M"
				);
			// Works on the finished sentence, so it must stay after all formatting.
			AddChecksum(ref strMsg);

			return strMsg;
		}
	}
}
