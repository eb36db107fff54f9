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
	internal class SurveyDeviceDriverGG03 : ISurveyDeviceDriver, ISurveyDeviceDriverEx, IGNSSDeviceDriver
	{
		private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
		
        /// <summary>
		/// Constructor, creates a new SurveyDeviceDriverGG03 object.
		/// </summary>
		public SurveyDeviceDriverGG03()
		{
		}

		/// <summary>
		/// The unique ID for the device driver.
		/// </summary>
		public Guid ID
		{
			get{ return AlrinorSurveyDeviceDriverIDs.GNSS.GG03; }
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
			get{ return "GG03"; }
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
			// Deleting the previous log is best effort. Any failure is ignored, so device creation
			// always goes on to build the device.
			try { File.Delete( eLogfile ); }
			catch { }

			// connection settings like baudrate, parity pins, etc., may be modified in each device!
           var device = new GNSSNovatelDevice( GNSSSensorType.GG03, GNSSMeasurementEngine.LogfileRequired ? eLogfile : null );
            // The port is attached after construction, so each device keeps its own baud rate and
            // parity settings.
            device.Port = GNSS.AppUtilities.GetNewPort();
			return device;
		}

		/// <summary>
		/// The antennas, supported by this driver
		/// </summary>
		public IGNSSAntenna[] SupportedAntennas
		{
			// A fresh array is returned on every read, so changes made by a caller never reach the
			// driver.
			get{ return new IGNSSAntenna[]{ 
					new GNSSAntenna( GNSSAntennaCode.GG03 ) }; }
		}
	
		/// <summary>
		/// Is the entered antenna supported, for example from an ATR driver?
		/// </summary>
		public bool IsAntennaNameValid( String strName )
		{
            // This is a case-sensitive substring match. Names containing "GS08PLUS" are accepted
            // as well as "GG03". A null name throws.
            var bGG03 = ( strName.IndexOf("GG03") >= 0 || strName.IndexOf("GS08PLUS") >= 0 );
			return bGG03;
		}

		/// <summary>
		/// The given port will be queried and compared to supported antennas from this driver
		/// </summary>
		public bool IsConnectedAntennaSupported( IVirtualPort vtPort, out String strAntennaName )
		{
			strAntennaName = "";
            var device = new GNSSNovatelDevice( GNSSSensorType.GG03 );
			// Comparing as int gives the same result as comparing the enum values directly.
			var eAnt = (int)device.QueryConnectedAntenna( vtPort );
			if( (int)GNSSAntennaCode.GG03 == eAnt) 
				strAntennaName = "GG03";
			// This is true only when the antenna reported on the port is the Glonass variant.
			// Otherwise the name stays empty.
			return !string.IsNullOrEmpty( strAntennaName );
            
		}


	}
}
