using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
	/// <summary>
	/// Implemented by <see cref="ISurveyDevice"/> implementations.
	/// </summary>
	[ComVisible(true)]
    [Guid("44301439-4791-46C4-AA2D-3047C726695A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ISurveyDeviceEvents
	{
		/// <summary>
		/// Fires when the survey device connect operation is started.
		/// </summary>
		event SurveyDeviceEvents.OnConnectEventHandler OnConnect;
		
		/// <summary>
		/// Fires when the survey device is connected.
		/// </summary>
		event SurveyDeviceEvents.OnConnectedEventHandler OnConnected;
		
		/// <summary>
		/// Fires when the survey device disconnect operation is started.
		/// </summary>
		event SurveyDeviceEvents.OnDisconnectEventHandler OnDisconnect;

		/// <summary>
		/// Fires when the survey device is disconnected.
		/// </summary>
		event SurveyDeviceEvents.OnDisconnectedEventHandler OnDisconnected;
	} 

    /// <summary>
    /// Implemented by <see cref="ISurveyDevice"/> implementations.
    /// </summary>
    public interface ISurveyDeviceEvents2 : ISurveyDeviceEvents
    {
        /// <summary>
        /// Fires when the connection to a device gets lost.
        /// </summary>
        event SurveyDeviceEvents.OnConnectionLostEventHandler OnConnectionLost;
    }

}
