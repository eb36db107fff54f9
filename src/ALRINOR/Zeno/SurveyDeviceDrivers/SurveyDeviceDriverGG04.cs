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
    /// Implements the GPS gyro antenna GG04 device driver class.
    /// </summary>
    internal class SurveyDeviceDriverGG04 : ISurveyDeviceDriver, ISurveyDeviceDriverEx, IGNSSDeviceDriver
    {
    	private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
    		
        /// <summary>
        /// Constructor, creates a new SurveyDeviceDriverGG04 object.
        /// </summary>
        public SurveyDeviceDriverGG04()
        {
        }

        /// <summary>
        /// The unique ID for the device driver.
        /// </summary>
        public Guid ID
        {
            get{ return AlrinorSurveyDeviceDriverIDs.GNSS.GG04; }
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
			get{ return "GG04"; }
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
			// Clearing the old log is best effort. Errors are swallowed so that device creation is
			// never blocked by the file.
			try { File.Delete( eLogfile ); }
			catch { }

			// connection settings like baudrate, parity pins, etc., may be modified in each device!
            var device = new GNSSNovatelDevice( GNSSSensorType.GG04, GNSSMeasurementEngine.LogfileRequired ? eLogfile : null );
            // The port is assigned after construction. Connection settings may then be changed per
            // device without affecting other devices.
            device.Port = GNSS.AppUtilities.GetNewPort();
			return device;
		}

        /// <summary>
        /// The antennas, supported by this driver
        /// </summary>
        public IGNSSAntenna[] SupportedAntennas
        {
            get
            {
                // A new array is created on each access, so callers cannot alter what the driver
                // reports.
                return new IGNSSAntenna[]{ 
					new GNSSAntenna( GNSSAntennaCode.GG04 ) };
            }
        }
	
		/// <summary>
		/// Is the entered antenna supported, for example from an ATR driver?
		/// </summary>
		public bool IsAntennaNameValid( String strName )
		{
			// A plain case-sensitive "GG04" substring is accepted. The "plus" variants are decided
			// by GNSS.AppUtilities.IsGG04PlusAntenna. A null name throws on IndexOf.
			var bGG04 = ( strName.IndexOf( "GG04" ) >= 0 || GNSS.AppUtilities.IsGG04PlusAntenna( strName ) );
			return bGG04;
		}

		/// <summary>
		/// The given port will be queried and compared to supported antennas from this driver
		/// </summary>
		public bool IsConnectedAntennaSupported( IVirtualPort vtPort, out String strAntennaName )
		{
			strAntennaName = "";
			var device = new GNSSNovatelDevice( GNSSSensorType.GG04 );
			// The enum is cast to int on both sides, which matches the enum comparison exactly.
			var eAnt = (int)device.QueryConnectedAntenna( vtPort );
			if( (int)GNSSAntennaCode.GG04 == eAnt)
				strAntennaName = "GG04";
			// This is true only when the port reports the GG04 code, and in that case the out name
			// is "GG04".
			return !string.IsNullOrEmpty( strAntennaName );        
		}
    }
}
