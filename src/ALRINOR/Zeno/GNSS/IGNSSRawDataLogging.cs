using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// These members are COM visible, so their order and signatures must not change.
    /// </summary>
    [Guid("1579E353-E024-44DF-8A64-9774230E41A9")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNSSRawDataLogging
    {
        /// <summary>
        /// Gets/Sets the name of the logging storage.
        /// </summary>
        string StorageName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the logging rate in static mode in seconds.
        /// </summary>
        double LoggingRateStatic
        {
            // This rate is given in seconds between epochs, so for example 1.0 logs one epoch each
            // second.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the logging rate in kinematic mode in seconds.
        /// </summary>
        double LoggingRateKinematic
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the estimated accuracy of the logging position. 
        /// The position accuracy is measured in meters.
        /// </summary>
        double EstimatedPositionAccuracy
        {
            get;
        }

        /// <summary>
        /// Returns the observation logging state.
        /// </summary>
        GNSSObservationLoggingState LoggingState
        {
            get;
        }

        /// <summary>
        /// Returns the list of binary messages the instrument supports.
        /// </summary>
        GNSSMessageFormat[] SupportedMessageFormats
        {
            get;
        }

        /// <summary>
        /// Returns the list of logging file formats supported by the GNSS device.
        /// </summary>
        GNSSLoggingFormat[] SupportedLoggingFormats
        {
            get;
        }

        /// <summary>
        /// Gets or sets the logging format.
        /// </summary>
        GNSSLoggingFormat CurrentLoggingFormat
        {
            // The value should be one of the SupportedLoggingFormats.
            get;
            set;
        }

        /// <summary>
        /// Returns a boolean whether any GNSS logging is currently going on.
        /// </summary>
        /// <returns>Returns a boolean.</returns>
        bool IsLogging();

        /// <summary>
        /// Switches the GNSS logging on.
        /// </summary>
        void StartLogging();

        /// <summary>
        /// Switches the GNSS logging off.
        /// </summary>
        void StopLogging();

        /// <summary>
        /// Switches on static logging (dynamic logging) without actually logging data. This is used to determine position information
        /// </summary>
        void StartPointOccupation();

        /// <summary>
        /// Switch of the logging after an point occupation without saving data
        /// </summary>
        void AbortPointOccupation();

        /// <summary>
        /// This stops a point occupation started by StartPointOccupation and returns the resulting
        /// position and observation.
        /// </summary>
        void StopPointOccupation(uint ulPointNum, string strPointID, out IGNSSPosition Pos, out IGNSSObservation Obs);
    }
}
