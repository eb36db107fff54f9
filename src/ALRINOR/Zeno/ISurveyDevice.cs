using System;
using ALRINOR.Zeno.Ports;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
	/// <summary>
	/// Defines a survey device, which is e.g. a rover.
	/// </summary>
    [ComVisible(true)]
    [Guid("C5A1A04D-8607-449b-9ED8-A21CC590ABFD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISurveyDevice
	{
		/// <summary>
		/// Returns the name of the survey device
		/// </summary>
		string Name
		{
			// The name comes from the device, so it may be unavailable before Connect.
			get;
		}

        /// <summary>
        /// Returns the serial number of the survey device.
        /// </summary>
        string SerialNumber
        {
            get;
        }

        /// <summary>
		/// Returns/Sets the virtual port that is used to communicate to the survey device.
		/// </summary>
		IVirtualPort Port
		{
			// The port must be set before Connect, because it is the only channel to the device.
			get;
			set;
		}

		/// <summary>
		/// Establishes the connection to the survey device.
		/// </summary>
		/// <remarks>
		/// After the connection has been successfully established, the survey device is reset to
		/// a defined startup state.
		/// </remarks>
		void Connect();

		/// <summary>
		/// Closes the connection to the survey device.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Checks if the survey device is connected.
		/// </summary>
		/// <returns>Returns true if the survey device is connected, otherwise false.</returns>
		bool IsConnected();
    }

    /// <summary>
    /// This is a separate COM interface, so the base interface keeps its layout while the driver ID
    /// is still exposed over COM.
    /// </summary>
    [ComVisible(true)]
    [Guid("21A234D8-339E-4C49-AE19-DD2A8C1C8D4C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISurveyDevice2 : ISurveyDevice
    {
        /// <summary>
        /// Return the driver ID of the Survey Device implementation.
        /// NOTE: Listing the Driver ID in this interface ensure that the Driver ID is exposed via COM.
        /// </summary>
        Guid DriverID
        {
            // This should equal the ID of the driver that created the device.
            get;
        }
    }
}
