using System;
using System.IO;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.SurveyEngines;
using log4net;
using System.Reflection;
using ALRINOR.Zeno;


namespace ALRINOR.Zeno.SurveyDeviceDrivers
{
	/// <summary>
	/// Implements the GPS gyro antenna device driver class.
	/// </summary>
	internal class SurveyDeviceDriverGG02 : ISurveyDeviceDriver, ISurveyDeviceDriverEx, IGNSSDeviceDriver
	{
		private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
		
        /// <summary>
		/// Constructor, creates a new SurveyDeviceDriverGG02 object.
		/// </summary>
		public SurveyDeviceDriverGG02()
		{
		}

		/// <summary>
		/// The unique ID for the device driver.
		/// </summary>
		public Guid ID
		{
			get{ return AlrinorSurveyDeviceDriverIDs.GNSS.GG02; }
		}

		/// <summary>
		/// The type of device driver.
		/// </summary>
		public SurveyDeviceDriverType Type
		{
			get{ return SurveyDeviceDriverType.GNSS; }
		}

		/// <summary>
		/// The common name for the device driver.
		/// Normally the name of the particular device supported by the device driver.
		/// </summary>
		public string Name
		{
			//Name is displayed in dialog for register driver method	
			get{ return "GG02 Plus"; }
		}

		/// <summary>
		/// A description of the driver.
		/// </summary>
		public string Description
		{
			// Description is displayed in a dialog box for registeration	
			get{ return Strings.GnssGisSmartAntenna; }
		}

		/// <summary>
		/// The name of the device manufacturer.
		/// </summary>
		/// 
		public string Manufacturer
		{
			get{return "Alrinor Geosystems AG";}
		}

		/// <summary> 
		///  is the device embedded
		/// </summary>
		public bool IsDeviceEmbedded()
		{
			return false; 
		}

		/// <summary>
		/// Is the driver usable? For example, a driver for built in electronic distance measurement may 
		/// not be available on an operating system that does not support EDM.
		/// </summary>
		public bool IsDriverInstalled()
		{
			return true;
		}

		/// <summary>
		/// Creates a ISurveyDevice object. 
		/// A new object is created each time this call is made.
		/// </summary>
		public ISurveyDevice CreateDevice()
		{
			//Clear old logfile
			string eLogfile = SurveyDeviceDriverFactory.DeviceDriverLogfile;
			// Deleting the previous log is best effort. Any failure is swallowed, so a locked or
			// unwritable file never stops the device from being created.
			try { File.Delete( eLogfile ); }
			catch { }

			// connection settings like baudrate, parity pins, etc., may be modified in each device!
			var device = new GNSSNovatelDevice( GNSSSensorType.GG02plus, GNSSMeasurementEngine.LogfileRequired ? eLogfile : null );
			// The port is attached after construction, so each device carries its own connection
			// settings, as the note above says.
			device.Port = GNSS.AppUtilities.GetNewPort();
			return device;
		}

		/// <summary>
		/// The antennas, supported by this driver
		/// </summary>
		public IGNSSAntenna[] SupportedAntennas
		{
			// A new array is built on each read, so a caller that changes it does not affect the
			// driver.
			get{ return new IGNSSAntenna[]{ 
					new GNSSAntenna( GNSSAntennaCode.GG02plus ) }; }
		}
	
		/// <summary>
		/// Is the entered antenna supported, for example from an ATR driver?
		/// </summary>
		public bool IsAntennaNameValid( String strName )
		{
			// This is a case-sensitive substring test, so "My GG02 Plus" and "GG 02" match but
			// "gg02" does not. A null name throws.
			var bGG02 = ( strName.IndexOf( "GG02" ) >= 0 || strName.IndexOf( "GG 02" ) >= 0 );
			return bGG02;
		}

		/// <summary>
		/// The given port will be queried and compared to supported antennas from this driver
		/// </summary>
		public bool IsConnectedAntennaSupported( IVirtualPort vtPort, out String strAntennaName )
		{
			// The out value has to be set on every path. It stays empty unless the queried code
			// matches, and the return value depends only on that.
			strAntennaName = "";
			var device = new GNSSNovatelDevice( GNSSSensorType.GG02plus );
			var eAnt = device.QueryConnectedAntenna( vtPort );
			if( GNSSAntennaCode.GG02plus == eAnt )
				strAntennaName = "GG02 plus";
			// The name reported here is "GG02 plus", which differs in case from Name ("GG02
			// Plus").
			return !string.IsNullOrEmpty( strAntennaName );
            
		}


	}
}
