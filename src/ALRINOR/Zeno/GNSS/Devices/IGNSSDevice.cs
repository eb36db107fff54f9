using System;
using ALRINOR.Zeno.Ports;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
	/// <summary>
	/// Provides characteristics and functions of a GNSS device.
	/// </summary>
    [ComVisible(true)]
    [Guid("EA06389F-04EC-433a-B79F-9F19859429F8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNSSDevice : ISurveyDevice
	{
		/// <summary>
		/// Returns the type of the sensor since ModelName containts the device name.
		/// </summary>
		GNSSSensorType SensorType
		{
			// The name can vary, so code should branch on the sensor type rather than on the name.
			get;
		}

		/// <summary>
		/// Gets/Sets the rover antenna.
		/// </summary>
		IGNSSAntenna RoverAntenna
		{
			// The rover and reference antennas are kept separately, and changing either one raises
			// its own changed event.
			get;
			set;
		}

		/// <summary>
		/// Gets/Sets the reference antenna.
		/// </summary>
		IGNSSAntenna ReferenceAntenna
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the supported satellite systems information of the instrument.
		/// </summary>
		GNSSSystemFlag SupportedSatelliteSystems
		{
			// This is a flags value; test each system with a bitwise AND.
			get;
		}

		/// <summary>
		/// Resets the GNSS instrument.
		/// </summary>
		void Reset();
	}
}
