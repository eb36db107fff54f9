namespace ALRINOR.Zeno.GNSS
{
	using System;
	using System.Runtime.InteropServices;
	using ALRINOR.Zeno.Framework;

	/// <summary>
	/// Defines antenna code for supported antennas.<br/>
	/// Mapping GNSSAntennaCode - IGNSSAntenna:
	/// <list type="bullet">
	///		<item>AT501: GPS510</item>
	///		<item>AT502: GPS530</item>
	///		<item><see cref="GNSSAntennaCode.AX1202GG"/>: AX1202 GG</item>
	///		<item><see cref="GNSSAntennaCode.AX1203Plus"/> AX1203+Glonass</item>
	///		<item><see cref="GNSSAntennaCode.AS05"/>: AS05</item>
	///		<item><see cref="GNSSAntennaCode.AS10"/>: AS10</item>
	///		<item><see cref="GNSSAntennaCode.GS08"/>: GPS 900</item>
	///		<item><see cref="GNSSAntennaCode.GS0506"/>: SMART 500_6 L1, SMART 500_6 L1/L2,
	///			GPS 1200/1200+/1200+L1, SMART 300_6 prototype, GNSS Spider prototype</item>
	///		<item><see cref="GNSSAntennaCode.GG02plus"/>: GG02plus
	///			V1.00 - AX1201 GG
	///			V1.10 - AX1205 GG
	///			V1.20 - SMART antenna part of GPS1200 Spider prototype
	///		</item>
	///		<item><see cref="GNSSAntennaCode.GG03"/>: GG03
	///			GG03 - SMART 500_6 L1/L2 Spider prototype with Piccolo, GG03 V1.00 early prototype versions</item>
	///		<item><see cref="GNSSAntennaCode.Helix"/> independent of version number: 
	///			GG03 V1.00 - SmartPole 300_6 L1/Frame L1/L2/SmartPole 500_6 L1
	///			GG03 V2.00 - SmartPole 500_6 L1/L2 Spider v2.0
	///		</item>
	///		<item><see cref="GNSSAntennaCode.Zeno20"/>: SmartAntenna 300 internal</item>		
	///		<item><see cref="GNSSAntennaCode.GG04"/>: SmartAntenna 300_6 L1	(Code 151)</item>
	/// </list>
	/// </summary>
	/// <remarks>
	///<para>AntennaCodes have been obtained from a publication of 'StandardsForExchange.doc' Rev. H, page 9:</para>
	///<para>Definition of antenna code:<br/> 
	///Lower 8 Bits Constaint 
	///<c>0x100 &gt; GPSAntennaType</c> or <c>==0</c>given by specific treatment in <c>GPSRingBuffer</c>. 
	///<list type="">
	///<item>Values, 0,1,0x3,0x7,0x9,0x11,0x1F,0x21,0x25,0x29,0x2D,0x31,0x4F,0x51,0x51,0x83,0x84,0xC0,0x8C,0x8F,0x91,0x97,0xFF. </item>
	///<item><b>Reserved not to be used for valid antenna code: 9, 12-27, 31-43, 78-79, 90-94, 110, 111, 127, 140, 151, 253, 254, 255</b></item>
	///</list>
	///</para>
	///<para>Criteria for the lower 8 bits:<br/>
	///      * 1-9: value obtained from SLX info<br/>
	///      * 10-14: reserved for v1.x-based antennae<br/>
	///      * 15 * n + 1 for n in [1,23]: values starting at a vendor offset<br/>
	///      * 15 * n + 11 for n in [1,23]: reserved for future use within vendor offsets<br/>
	///The following vendors and their corresponding codes are available (vendor offset)<br/>
	///      * 1-255 NovAtel<br/>
	///      * 256-126 TrimbleDSM<br/>
	///      * 372-669 AlrinorGeosystems<br/>
	///      * 670-939 GeoExpCorp.<br/>
	///      * 940-960 MacDonaldDettwilerAssociates<br/>
	///      * 961-1254 JAVAD GNSS<br/>
	///      * 1255-1269 MiliTax<br/>
	///      * 1270-1539 GarminInternational<br/>
	///      * 1540-1555 SiNav<br/>
	///		  * 1740-1755 GPSGermany<br/>
	/// </para>
	/// </remarks>
	
	[Guid("66A99671-2F6C-429D-9DB4-6ED685E0DD3F")]
	[ComVisible(true)]
	public enum GNSSAntennaCode
	{
		/// <summary>
		///  Undefined, not set or dummy.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// LGS Survey TriM GPS-501. 
		/// GPS Alrinor 501 old version without Radai report.
		/// </summary>
		AT501 = 6,

		/// <summary>
		/// LGS Survey TriM GPS-502. 
		/// GPS Alrinor 502 old version without Radai report.
		/// </summary>
		AT502 = 8,

		/// <summary>
		/// LGS Survey TriM GPS-504, AX1201 GG from NovAtel.
		/// GG, LGS GPS 1200/1200+/1200+L1, LGS SmartTrack Antenna 500_6 L1, LGS SmartTrack Antenna 500_6 L1/L2,
		/// LGS spider for 500_6 SmartTrack L1/L2 prototype. This code obsolete with command v1.03.
		/// Used up from v1.00 to v1.10.
		/// </summary>
		AX1202GG = 28,

		/// <summary>
		/// LGS System 1200 GPS antenna; AX1203+Glonass.
		/// </summary>
		AX1203Plus = 58,

		/// <summary>
		/// LGS Survey TriM GPS-509; AS05 Trimble.
		/// Antenna model name: AS05.
		/// </summary>
		AS05 = 78,

		/// <summary>
		/// Antenna model name: AS10.
		/// </summary>
		AS10 = 81,

		/// <summary>
		/// LGS SmartTrack antenna GPS900 used in some countries;
		/// GPS Navigator Antenna: GPS 900_5 L1/L2.
		/// </summary>
		GS08 = 83,

		/// <summary>
		/// LGS GPS 900 antenna; Smart 500-6 L1; Smart 500-6 L1/L2; GPS 1200/1200+/1200+L1; 
		/// prototype Smart 300-6 antennas and Tuev Antenna Model: GNSS Spider.
		/// Code 90: choke ring cavity antenna - Spider Antenna.
		/// </summary>
		GS0506 = 90,

		/// <summary>
		/// Smart antenna (AX1201 GG); 
		/// V1.00: AX1201 GG, 
		/// V1.10: AX1205 GG, 
		/// V1.20: Smart antenna used in prototype GPS1200 Spider.
		/// </summary>
		GG02plus = 108,

		/// <summary>
		/// Smart 500_6 GG antenna with Spider or Piccolo. 
		/// V1.03 Glonass firmware: First version with an optimized Glonass phase center table. 
		/// All previous versions had no Glonass corrections.
		/// </summary>
		GG03 = 131,

		/// <summary>
		/// Antennas supporting Helix antenna powering.
		/// Unfortunately, this means different hardware versions of the same antenna code.
		/// V1.00: Active antenna AX1201 GG,
		///	V2.0: AX1201GG with Helix support,
		/// LGS Survey TriM GPS-504 with Helix support, 
		/// LGS SmartTrack Antenna 500_6 L1, 
		/// LGS SmartTrack Antenna 500_6 L1/L2, 
		/// Spider antenna.
		/// </summary>
		Helix = 132,

		/// <summary>
		/// SmartAntenna 300 internal antenna.
		/// Antenna internal to Zeno 20.
		/// </summary>
		Zeno20 = 141,


		/// <summary>
		/// LGS SmartAntenna 300_6 L1.
		/// </summary>
		GG04 = 151,
		/// <summary>
		/// Antenna code of the internal antenna of SirfstarIV receivers (GS12).
		/// This number was chosen to match with Alrinor's deviceprofile definitions.
		/// </summary>
		SirfStarIV = 1000,

		AT504GG = 201,
		AX1201 = 202,
		GAX1202 = 203,
		GGA20 = 204,
		GGA20M = 205,
		GGA21 = 206,
		MNA0_GPSIMU = 207,
		MNA1_GSPE = 208,
		ME4GIS_Internal = 209,
		NOV702 = 210,
		NOV702GG = 211,
		NOV702GGL1 = 212,
		Receiver_VeriposExtended = 213,
		Receiver_VeripostJ23D = 214,
		Receiver_VeripostRTK = 215,
		AlrinorReceiver_VeripostRTK9 = 216,
		SF3050 = 217,
		eRTK_42_1_INTICO_V3 = 218,
		kLEIAS115 = 219
	}

	/// <summary>
	/// Defines the type (frequency) of a GNSS antenna.
	/// </summary>
	[Guid("B51DAE04-1A18-468B-AF31-44884A3152F2")]
	[ComVisible(true)]
	public enum GNSSAntennaType
	{
		/// <summary>
		/// Undefined, not set or dummy.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// L1.
		/// </summary>
		L1 = 1,

		/// <summary>
		/// L2.
		/// </summary>
		L2 = 2,

		/// <summary>
		/// L1 and L2.
		/// </summary>
		L1L2 = 3,

		/// <summary>
		/// L5.
		/// </summary>
		L5 = 4,

		/// <summary>
		/// External antenna.
		/// </summary>
		External = 8,

		All = 7,
		Interference_Fail = 16
	}

	/// <summary>
	/// Supported measure event logging output formats.
	/// </summary>
	[Guid("9C5DD4D1-BB0F-4F5A-809F-C7680230B22A")]
	[ComVisible(true)]
	public enum GNSSLoggingFormat
	{
		/// <summary>
		/// Output data in Novatel binary format.
		/// </summary>
		Novatel = 1,

		/// <summary>
		/// Output data in Alrinor's MDB file format.
		/// </summary>
		AlrinorMeasurementDatabase = 2
	}

	/// <summary>
	/// Defines the format of observations. 
	/// </summary>
	[Guid("1AAD37C6-4B78-4E52-B9D5-4619D9AA3383")]
	[ComVisible(true)]
	public enum GNSSMessageFormat
	{
		/// <summary>
		/// Novatel OEM 4/V vendor specific binary messages.
		/// </summary>
		Novatel
	};

	/// <summary>
	/// Describes the observation logging state.
	/// </summary>
	[Guid("F2CD5DBD-FB3A-4511-BD22-F2784AA1147A")]
	[ComVisible(true)]
	public enum GNSSObservationLoggingState
	{
		/// <summary>
		/// Undefined state.
		/// </summary>
		Unknown = 1,

		/// <summary>
		/// Logging is in static mode.
		/// </summary>
		Static,

		/// <summary>
		/// Logging is in kinematic mode.
		/// </summary>
		Kinematic,

		PointOccupation,
		PointFinished
	}
}
