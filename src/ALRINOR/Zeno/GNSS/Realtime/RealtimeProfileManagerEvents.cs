/*
 * Holds the delegate signatures for profile-manager events: one passes the new current profile,
 * the other passes a profile with a scan progress message.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    /// <summary>
    /// Summary description for RealtimeProfileManager.
    /// </summary>
    abstract class RealtimeProfileManagerEvents
    {
        protected RealtimeProfileManagerEvents()
        {
        }

        public delegate void OnCurrentProfileChangedEventHandler(IRealtimeProfile Profile);
        public delegate void OnProfileScanProgressEventHandler(IRealtimeProfile Profile, string strMsg);
    }
}
