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


    /// <summary>
    /// This class defines the event handlers for application events
    /// </summary>
    public sealed class ApplicationEvents
    {
        /// <summary>
        /// Event handler for application terminating event
        /// </summary>
        public delegate void OnShutdownEventHandler();

        /// <summary>
        /// Event handler for application initialized event
        /// </summary>
        public delegate void OnInitializedEventHandler();
    }
}
