/*
 * Driver for an embedded GNSS receiver: fixed identity properties, plus CreateDevice, which builds
 * a Novatel device for the Zeno20 sensor on a USB port.
 */
using System;
using System.IO;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;

namespace ALRINOR.Zeno.SurveyDeviceDrivers
{
    /// <summary>
    /// The driver of the handheld's own GNSS receiver, reached over its internal USB port.
    /// </summary>
    internal class SurveyDeviceDriverZeno20 : ISurveyDeviceDriver, ISurveyDeviceDriverEx, IGNSSDeviceDriver
    {
        public Guid ID
        {
            get{ return AlrinorSurveyDeviceDriverIDs.GNSS.Zeno20; }
        }

        public SurveyDeviceDriverType Type
        {
            get{ return SurveyDeviceDriverType.GNSS; }
        }

		public string Name
		{
			get{ return "Zeno 20"; }
		}

		public string Description
		{
			get{ return "Zeno 20"; }
		}

		public string Manufacturer
		{
			get{return "Alrinor Geosystems AG";}
		}

		public bool IsDeviceEmbedded()
		{
			return true;
		}

		public bool IsDriverInstalled()
		{
			return true;
		}

		public ISurveyDevice CreateDevice()
		{
			string eLogfile = SurveyDeviceDriverFactory.DeviceDriverLogfile;
			// Clears the shared driver log so each created device starts a fresh one; any deletion
			// error is swallowed so creation still goes on.
			try { File.Delete( eLogfile ); }
			catch { }

            // The device gets the log path only when GNSSMeasurementEngine.LogfileRequired is set,
            // otherwise null.
            var device = new GNSSNovatelDevice( GNSSSensorType.Zeno20, GNSSMeasurementEngine.LogfileRequired ? eLogfile : null );
            device.Port = new USBPort( new NovatelUSBAdapter() );
			return device;
		}

        public IGNSSAntenna[] SupportedAntennas
        {
            get
            {
                return new IGNSSAntenna[]{ new GNSSAntenna( GNSSAntennaCode.GGA21 ), new GNSSAntenna( GNSSAntennaCode.GGA20 ), new GNSSAntenna( GNSSAntennaCode.GGA20M ) };
            }
        }

		public bool IsAntennaNameValid( String strName )
		{
			// Case-sensitive substring test: a name containing "Zeno" anywhere passes; a null name
			// throws.
			return strName.IndexOf( "Zeno" ) >= 0;
		}

		public bool IsConnectedAntennaSupported( IVirtualPort vtPort, out String strAntennaName )
		{
			// Never detects a connected antenna; the name stays empty.
			strAntennaName = "";
			return false;
		}
    }
}
