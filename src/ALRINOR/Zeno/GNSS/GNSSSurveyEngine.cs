namespace ALRINOR.Zeno.GNSS
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Globalization;
    using ALRINOR.Zeno.AppCore;
    using ALRINOR.Zeno.SpatialReferences;
    using ALRINOR.Zeno.GNSS.Realtime;
    using ALRINOR.Zeno.GNSS.Devices;
    using ALRINOR.Zeno.Utilities;
    using ALRINOR.Zeno.Framework;
   
    using log4net;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This is the entry class for GPS survey engine.
    /// </summary>
    [ProgId("ALRINOR.Zeno.GNSS.GNSSSurveyEngine")]
    [Guid("4D68FC19-D5E2-45BF-A18C-3AEDD3057CF4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class GNSSSurveyEngine : ISurveyEngine2, ISurveyEngine, ISurveyEngineUI, ISurveyEngineSettings,
                                                   IGNSSSurveyEngine, IGNSSRealtimeEngine,
                                                   IGNSSRawDataLogging, IGNSSRealtimeCorrections,
                                                   IInspectQualityGates,
                                                   ISurveyEngineEvents, IGNSSCorrectionDataProviderEvents
    {
        /// <summary>
        /// The log used by log
        /// </summary> 
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
       
        /// <summary>
        /// The single shared engine handed out by GetInstance; the private constructor below leaves
        /// GetInstance as the only way to obtain one.
        /// </summary>
        private static GNSSSurveyEngine m_SurveyEngine;

        private GNSSSurveyEngine() { }

        /// <summary>
        /// Returns an instance of the survey engine class.
        /// </summary>
        /// <returns></returns>
        public static GNSSSurveyEngine GetInstance()
        {
            // Created on the first call and returned unchanged on every later call.
            if (m_SurveyEngine == null)
            {
                m_SurveyEngine = new GNSSSurveyEngine();
            }
            return m_SurveyEngine;
        }

        /// <summary>
        /// Relays the measurement engine's RTK connect notification as
        /// OnConnectedToCorrectionProvider. Exceptions from subscribers are discarded, so they
        /// never propagate back into the measurement engine that raised the notification.
        /// </summary>
        private void OnRTKConnected()
        {
            try
            {
                // The event field is null while nobody is subscribed, and invoking it then would
                // throw.
                if (this.OnConnectedToCorrectionProvider != null)
                {
                    this.OnConnectedToCorrectionProvider();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Counterpart of OnRTKConnected for the disconnect notification, with the same null check
        /// and exception swallowing.
        /// </summary>
        private void OnRTKDisconnected()
        {
            try
            {
                if (this.OnDisconnectedFromCorrectionProvider != null)
                {
                    this.OnDisconnectedFromCorrectionProvider();
                }
            }
            catch
            { }
        }

        #region Events that fire the OnSurveyDevice events
        /// <summary>
        /// Fires the OnDeviceChanged event
        /// </summary>
        /// <param name="dev"></param>
        public void FireOnSurveyDeviceChanged(ISurveyDevice dev)
        {
           // If one handler throws, the handlers after it in the invocation list are not called,
           // and the exception is discarded.
           try
            {
                if (this.OnSurveyDeviceChanged != null)
                {
                    this.OnSurveyDeviceChanged(dev);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Fires the OnDeviceConnected event.
        /// </summary>
        public void FireOnSurveyDeviceConnected()
        {
            try
            {

                if (this.OnSurveyDeviceConnected != null)
                {
                    this.OnSurveyDeviceConnected();
                }
            }

            catch
            { }
        }

        /// <summary>
        /// Fires the OnDeviceDisconnected event.
        /// </summary>
        public void FireOnSurveyDeviceDisconnected()
        {
            try
            {

                if (this.OnSurveyDeviceDisconnected != null)
                {
                    this.OnSurveyDeviceDisconnected();
                }
            }
            catch
            {}
        }
        #endregion Events that fire the OnDeviceConnected, OnDeviceDisconnected and OnDeviceChanged events

        #region Specific part of the ISurveyEngine interface
        /// <summary>
        /// Get/Set access to the device
        /// </summary>
        public ISurveyDevice Device
        {
            get
            {
                // All state lives in the static GNSSMeasurementEngine; this class keeps none of
                // its own and only forwards.
                return GNSSMeasurementEngine.Device;
            }
            set
            {
                // The 'as' cast stores null for a device that is not an IGNSSDevice instead of
                // throwing.
                GNSSMeasurementEngine.Device = value as IGNSSDevice;
            }
        }

        /// <summary>
        /// Starts the survey engine.
        /// </summary>
        public void Startup()
        {
            // The engine is started before the RTK handlers are attached, so RTK notifications
            // raised during Startup itself are not relayed.
            GNSSMeasurementEngine.Startup(IntPtr.Zero, 0);
            GNSSMeasurementEngine.OnRTKConnected += new GNSSMeasurementEngine.OnRTKConnectedEventHandler(OnRTKConnected);
            GNSSMeasurementEngine.OnRTKDisconnected += new GNSSMeasurementEngine.OnRTKDisconnectedEventHandler(OnRTKDisconnected);
        }

        /// <summary>
        /// Performs the cleanup of the survey engine.
        /// </summary>
        public void Shutdown()
        {
            // The handlers are still attached while Shutdown runs, so RTK notifications raised
            // during shutdown are still relayed.
            GNSSMeasurementEngine.Shutdown();
            // Removing a fresh delegate works because delegate equality compares target and
            // method, so it matches the handler added in Startup.
            GNSSMeasurementEngine.OnRTKConnected -= new GNSSMeasurementEngine.OnRTKConnectedEventHandler(OnRTKConnected);
            GNSSMeasurementEngine.OnRTKDisconnected -= new GNSSMeasurementEngine.OnRTKDisconnectedEventHandler(OnRTKDisconnected);
        }

        /// <summary>
        /// Returns the spatial reference associated with the survey engine.
        /// </summary>
        public ISpatialReference SpatialReference 
        { 
            get
            {
                return GNSSMeasurementEngine.SpatialReference;
            }
            // The setter is internal; from outside the assembly, changes go through
            // ChangeSpatialReference.
            internal set
            {
                GNSSMeasurementEngine.SpatialReference = value;
            }
        }

        /// <summary>
        /// Returns the datum transformation associated with the survey engine.
        /// </summary>
        public IDatumTransformation DatumTransformation
        {
            get
            {
                return GNSSMeasurementEngine.DatumTransformation;
            }
            internal set
            {
                GNSSMeasurementEngine.DatumTransformation = value;
            }
        }

        /// <summary>
        /// Aplies the new spatial reference
        /// </summary>
        /// <param name="spatialRef">The spatial reference to aplly</param>
        /// <param name="datumTrf">The datum transformation to apply</param>
        public void ChangeSpatialReference(ISpatialReference spatialRef, IDatumTransformation datumTrf)
        {
            // The reference is set before the transformation. In between, the engine briefly pairs
            // the new reference with the old transformation.
            SpatialReference = spatialRef;
            DatumTransformation = datumTrf;
        }

        /// <summary>
        /// Get/Set LCID
        /// </summary>
        public int LCID
        {
            get
            {
                return GNSSMeasurementEngine.CurrentUICulture.LCID;
            }
            set
            {
                // The CultureInfo constructor throws for an LCID that does not name a known
                // culture, and the current culture is then left unchanged.
                GNSSMeasurementEngine.CurrentUICulture = new CultureInfo(value);
            }
        }

        /// <summary>
        /// Returns a reference to the status bar interface
        /// </summary>
        public ISurveyStatusbar Statusbar
        {
            get
            {
                // A direct cast: it throws InvalidCastException if the status bar does not
                // implement ISurveyStatusbar.
                return (ISurveyStatusbar)GNSSMeasurementEngine.StatusBar;
            }
        }
        #endregion

        #region Specific part of ISurveyEngineUI interface
        /// <summary>
        /// Shows the about dialog of the engine in this case about page of MesaureEngine
        /// </summary>
        /// <param name="hwnd">Parent mindow handler</param>
        public void ShowAboutDialog(IntPtr hwnd)
        {
            // The parent window handle is not passed on.
            GNSSMeasurementEngine.ShowAboutDialog();
        }
        
        /// <summary>
        /// Shows the settings dialog of the engine in this case settings page of MeasurementEngine.
        /// </summary>
        /// <param name="hwnd">Parent mindow handler</param>
        public void ShowSettingsDialog(IntPtr hwnd)
        {
            // The handle is ignored here too; the settings dialog gets null.
            GNSSMeasurementEngine.ShowSettingsDialog(null);
        }
        #endregion

        #region Specific part of ISurveyEngineSettings interface
        /// <summary>
        /// Pass-through; the meaning of nID and the type of objData are defined by
        /// GNSSMeasurementEngine.Settings.
        /// </summary>
        public void Set(int nID, object objData)
        {
            GNSSMeasurementEngine.Settings.Set(nID, objData);
        }

        public void Get(int nID, out object objData)
        {
            GNSSMeasurementEngine.Settings.Get(nID, out objData);
        }
        #endregion

        #region Specific part of IGNSSEngine interface
        /// <summary>
        /// Get/Set the antenna height. The antenna height is assumed to represent a vertical distance, 
        /// measured from the reference station survey mark to the antenna phase center.
        /// </summary>
        public double AntennaHeight
        {
            get
            {
                // The device must implement IGNSSPositioningSystem, otherwise
                // InvalidCastException; a null device gives NullReferenceException.
                return ((IGNSSPositioningSystem)GNSSMeasurementEngine.Device).AntennaHeight;
            }
            set
            {
                ((IGNSSPositioningSystem)GNSSMeasurementEngine.Device).AntennaHeight = value;
            }
        }

        /// <summary>
        /// Get/Set the current rover antenna
        /// </summary>
        public IGNSSAntenna RoverAntenna
        {
            get
            {
                return GNSSMeasurementEngine.Device.RoverAntenna;
            }
            set
            {
                GNSSMeasurementEngine.Device.RoverAntenna = value;
            }
        }

        /// <summary>
        /// Get/Set the current Base station antenna. Most of the time it is used in
        /// conjunction with Realtime engine.
        /// </summary>
        public IGNSSAntenna ReferenceAntenna
        {
            get
            {
                return GNSSMeasurementEngine.Device.ReferenceAntenna;
            }
            set
            {
                GNSSMeasurementEngine.Device.ReferenceAntenna = value;
            }
        }

        /// <summary>
        /// Waits for the user to select a new antenna to be used as rover. The method is asynchronous.
        /// The calling process needs to use a proper mechanism to check when the search has been finished.
        /// </summary>
        /// <returns>True if the search has succeeded.</returns>
        public bool SearchAntenna()
        {
            return GNSSMeasurementEngine.SearchAntenna();
        }

        /// <summary>
        /// Restart the current antenna
        /// </summary>
        public void Reset()
        {
            GNSSMeasurementEngine.RestartAntenna();
        }
        #endregion

        #region Specific part of the IGNSSRawDataLogging interface

        /// <summary>
        /// The raw-data logging members are explicit interface implementations, so they are
        /// reachable only through an IGNSSRawDataLogging reference.
        /// </summary>
        void IGNSSRawDataLogging.AbortPointOccupation()
        {
            GNSSMeasurementEngine.DataLogger.AbortPointOccupation();
        }

        GNSSLoggingFormat IGNSSRawDataLogging.CurrentLoggingFormat
        {
            get
            {
                return GNSSMeasurementEngine.DataLogger.CurrentLoggingFormat;
            }
            set
            {
                GNSSMeasurementEngine.DataLogger.CurrentLoggingFormat = value;
            }
        }

        Double IGNSSRawDataLogging.EstimatedPositionAccuracy
        {
            get
            {
                return GNSSMeasurementEngine.DataLogger.EstimatedPositionAccuracy;
            }
        }

        Boolean IGNSSRawDataLogging.IsLogging()
        {
            return GNSSMeasurementEngine.DataLogger.IsLogging();
        }

        Double IGNSSRawDataLogging.LoggingRateKinematic
        {
            get
            {
                return GNSSMeasurementEngine.DataLogger.LoggingRateKinematic;
            }
            set
            {
                GNSSMeasurementEngine.DataLogger.LoggingRateKinematic = value;
            }
        }

        Double IGNSSRawDataLogging.LoggingRateStatic
        {
            get
            {
                return GNSSMeasurementEngine.DataLogger.LoggingRateStatic;
            }
            set
            {
                GNSSMeasurementEngine.DataLogger.LoggingRateStatic = value;
            }
        }

        GNSSObservationLoggingState IGNSSRawDataLogging.LoggingState
        {
            get
            {
                return GNSSMeasurementEngine.DataLogger.LoggingState;
            }
        }

        void IGNSSRawDataLogging.StartLogging()
        {
            GNSSMeasurementEngine.DataLogger.StartLogging();
        }

        /// <summary>
        /// Keep this condition identical to the one in StopPointOccupation. An occupation started
        /// on the device must be stopped on the device, and one started on the data logger must be
        /// stopped there.
        /// </summary>
        void IGNSSRawDataLogging.StartPointOccupation()
        {
            // If the rover does not log raw data, the device handles the point occupation itself;
            // otherwise the data logger does it
            if (GNSSMeasurementEngine.ApplicationType == ProductType.Rover && !(GNSSMeasurementEngine.Settings.General.LogRawData) )
            {
                ((IGNSSPositioningSystem)Device).StartPointOccupation();
            }
            else
            {
                // Reached for any non-rover application type, and for a rover that logs raw data.
                GNSSMeasurementEngine.DataLogger.StartPointOccupation();
            }
        }

        void IGNSSRawDataLogging.StopLogging()
        {
            GNSSMeasurementEngine.DataLogger.StopLogging();
        }

        /// <summary>
        /// Same branching as StartPointOccupation; see the rule there.
        /// </summary>
        void IGNSSRawDataLogging.StopPointOccupation(UInt32 ulPointNum, String strPointID, out IGNSSPosition Pos, out IGNSSObservation Obs)
        {
            // If the rover does not log raw data, the device handles the point occupation itself;
            // otherwise the data logger does it
            if (GNSSMeasurementEngine.ApplicationType == ProductType.Rover && GNSSMeasurementEngine.Settings.General.LogRawData == false)
            {
                ((IGNSSPositioningSystem)Device).StopPointOccupation(out Pos, out Obs);
            }
            else
            {
                // The point number and ID are used only on this path; the device path ignores
                // them.
                GNSSMeasurementEngine.DataLogger.StopPointOccupation(ulPointNum, strPointID, out Pos, out Obs);
            }
        }

        String IGNSSRawDataLogging.StorageName
        {
            get
            {
                return GNSSMeasurementEngine.DataLogger.StorageName;
            }
            set
            {
                GNSSMeasurementEngine.DataLogger.StorageName = value;
            }
        }

        GNSSLoggingFormat[] IGNSSRawDataLogging.SupportedLoggingFormats
        {
            get 
            {
                return GNSSMeasurementEngine.DataLogger.SupportedLoggingFormats;
            }
        }

        GNSSMessageFormat[] IGNSSRawDataLogging.SupportedMessageFormats
        {
            get
            {
                return GNSSMeasurementEngine.DataLogger.SupportedMessageFormats;
            }
        }

        #endregion

        #region Specific part of IGNSSRealtimeCorrections interface

        /// <summary>
        /// Connection outcomes reach subscribers through OnRTKConnected and OnRTKDisconnected, and
        /// only after Startup has attached them.
        /// </summary>
        public void Connect()
        {
            GNSSMeasurementEngine.ConnectRTKSource();
        }

        public void Disconnect()
        {
            GNSSMeasurementEngine.DisconnectRTKSource();
        }

        public bool IsConnected()
        {
            return GNSSMeasurementEngine.IsRTKSourceConnected();
        }
        #endregion

        #region IInspectQualityGates members

        public IQualityGatesInspector QualityGatesInspector
        {
            get
            {
                return GNSSMeasurementEngine.QualityGatesInspector;
            }
            set
            {
                GNSSMeasurementEngine.QualityGatesInspector = value;
            }
        }
        #endregion

        #region ISurveyEngineEvents members

        /// <summary>
        /// Raised when a survey device is connected to the engine.
        /// </summary>
        public event SurveyEngineEvents.OnSurveyDeviceConnectedEventHandler OnSurveyDeviceConnected;

        /// <summary>
        /// Raised when the survey device of the engine has changed.
        /// </summary>
        public event SurveyEngineEvents.OnSurveyDeviceChangedEventHandler OnSurveyDeviceChanged;

        /// <summary>
        /// Raised when a survey device is disconnected from the engine.
        /// </summary>
        public event SurveyEngineEvents.OnSurveyDeviceDisconnectedEventHandler OnSurveyDeviceDisconnected;
        #endregion ISurveyEngine events

        #region IGNSSCorrectionDataProviderEvents members

        /// <summary>
        /// Raised when we have successfully connected to the correction provider.
        /// </summary>
        public event GNSSCorrectionDataProviderEvents.OnConnectedEventHandler OnConnectedToCorrectionProvider;

        /// <summary>
        /// Raised when we have disconnected from the correction provider.
        /// </summary>
        public event GNSSCorrectionDataProviderEvents.OnDisconnectedEventHandler OnDisconnectedFromCorrectionProvider;

        #endregion

    }
}
