namespace ALRINOR.Zeno.GNSS.Realtime {
    #region Usings
    using System.Runtime.InteropServices;
    #endregion	

    /// <summary>
    /// Real-time engine of the GNSS survey engine.
    /// </summary>
    [ComVisibleAttribute(true)]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [GuidAttribute("F21DFE05-5864-4520-855C-5D0DCCB15921")]
    public interface IGNSSRealtimeEngine {
        /// <summary>
        /// Resets the real-time engine.
        /// </summary>
        void Reset();
    }
}
