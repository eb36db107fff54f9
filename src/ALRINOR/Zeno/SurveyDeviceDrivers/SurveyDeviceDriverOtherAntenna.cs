using System;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using log4net;
using System.Reflection;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno;

namespace ALRINOR.Zeno.SurveyDeviceDrivers
{
	/// <summary>
	/// Implements the device driver class for other GNSS antennas.
	/// </summary>
	internal class SurveyDeviceDriverOtherAntenna : ISurveyDeviceDriver, ISurveyDeviceDriverEx, IGNSSDeviceDriver
	{
		#region Member variables

		private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
		
		#endregion


		#region ISurveyDeviceDriver Members  and ISurveyDeviceDriverEx 

		/// <summary>
		/// Creates a SurveyDeviceDriverOtherAntenna object.
		/// </summary>
		public SurveyDeviceDriverOtherAntenna()
		{
		}

		/// <summary>
		/// The unique ID for the device driver.
		/// </summary>
		public Guid ID
		{
			// This ID is what selects this catch-all driver, because it recognises no antenna by
			// name or by query.
			get{ return AlrinorSurveyDeviceDriverIDs.GNSS.OtherAntenna; }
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
			get{ return Strings.GNSSAntenna; }
		}

		/// <summary>
		/// A description of the driver.
		/// </summary>
		public string Description
		{
			// Description is displayed in a dialog box for registeration	
			get{ return Strings.OtherGNSSAntenna; }
		}

		/// <summary>
		/// The name of the device manufacturer.
		/// </summary>
		/// 
		public string Manufacturer
		{
			get{ return "Alrinor Geosystems AG";}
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
		/// The antennas, supported by this driver
		/// </summary>
		public IGNSSAntenna[] SupportedAntennas
		{
			// This returns null rather than an empty array, so callers must check for null before
			// iterating.
			get{ return null; }
		}
	
		/// <summary>
		/// Is the entered antenna supported, for example from an ATR driver?
		/// </summary>
		public bool IsAntennaNameValid( String strName )
		{
			// This is false for every name, so name matching never picks this driver.
			return false; //don't support any antenna explicitly
		}

		/// <summary>
		/// The given port will be queried and compared to supported antennas from this driver
		/// </summary>
		public bool IsConnectedAntennaSupported( IVirtualPort vtPort, out String strAntennaName )
		{
			// The out parameter must still be assigned, and it is left empty to match the false
			// result.
			strAntennaName = "";
			return false; //don't support any antenna explicitly
		}

		/// <summary>
		/// Creates a ISurveyDevice object. 
		/// A new object is created each time this call is made.
		/// </summary>
		public ISurveyDevice CreateDevice()
		{
			// There is no device object for this driver. Callers of CreateDevice must handle a
			// null result.
			return null; //don't support any antenna explicitly
		}

		#endregion
	}
}
