namespace ALRINOR.Zeno.GNSS.Realtime {
    #region Usings
    using System.Runtime.InteropServices;
    #endregion	

    /// <summary>
    /// GNSS provider events to be notified of realtime corrections data changes.
    /// **An extended COM instance is always attached to the data range it has been invoked with. To access this extended COM instance execute:
    /// ALRINOR.Zeno.SurveyEngine.GNSS dataRange = (ALRINOR.Zeno.SurveyEngine.GNSS) Application.ActiveDataRange;
    /// </summary>
    [ComVisibleAttribute(true)]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.GuidAttribute("B929CB5E-CE3D-4B4F-94BC-7D33FC8A64E5")]
    public interface IGNSSCorrectionDataProviderEvents {
        /// <summary>
        /// Called when the GNSS provider starts to receive correction data from the real-time correction data server.
        /// </summary>
        event GNSSCorrectionDataProviderEvents.OnConnectedEventHandler OnConnectedToCorrectionProvider;
        /// <summary>
        /// Called when the GNSS provider stops to receive correction data from the real-time correction data server.
        /// </summary>
        event GNSSCorrectionDataProviderEvents.OnDisconnectedEventHandler OnDisconnectedFromCorrectionProvider;
    }
}
