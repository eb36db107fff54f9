namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines all events, published by Application class
    /// </summary>
    public interface IApplicationEvents
    {
        /// <summary>
        /// Is raised when the application is terminating
        /// </summary>
        event ApplicationEvents.OnShutdownEventHandler OnShutdown;

        /// <summary>
        /// Is raised when the application is initialized
        /// </summary>
        event ApplicationEvents.OnInitializedEventHandler OnInitialized;
    }
}
