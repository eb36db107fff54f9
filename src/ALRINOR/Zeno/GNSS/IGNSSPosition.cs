using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Provides the characteristics of a GNSS position.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    [Guid("5FEE2FE7-9246-4D6D-9646-A477165D6F66")]
    public interface IGNSSPosition
    {
        /// <summary>
        /// Gets/Sets the longitude.
        /// </summary>
        double Longitude
        {
            // Longitude and latitude are doubles, and their unit, degrees or radians, is not fixed
            // by this interface.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the latitude.
        /// </summary>
        double Latitude
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the height.
        /// </summary>
        double Height
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the time of the position.
        /// </summary>
        DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the solution type.
        /// </summary>
        GNSSSolutionType Type
        {
            // This must agree with the solution type of the related observation when both describe
            // the same occupation.
            get;
            set;
        }

        /// <summary>
        /// Projects the position into a point.
        /// </summary>
        /// <param name="Type">The point type.</param>
        /// <param name="SpatialRef">The spatial reference.</param>
        /// <param name="Trf">The datum transformation.</param>
        /// <param name="Pt">The point that receives the projected position.</param>
        void Project(alrinorPointType Type, ISpatialReference SpatialRef, IDatumTransformation Trf, IPoint Pt);
    }

    /// <summary>
    /// Provides the DOP values of a GNSS position.
    /// </summary>
    [ComVisible(true)]
    [Guid("6A1895EF-64AD-4f16-8962-4CD8E5757B7F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNSSPositionDOP
    {
        /// <summary>
        /// Gets/Sets the horizontal DOP.
        /// </summary>
        double HDOP
        {
            // Smaller DOP values mean better satellite geometry.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the position DOP.
        /// </summary>
        double PDOP
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the vertical DOP.
        /// </summary>
        double VDOP
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the geometric DOP.
        /// </summary>
        double GDOP
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the time DOP.
        /// </summary>
        double TDOP
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Provides additional information of a GNSS position.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6DDEF548-E019-4C8A-A5D9-1F480991FB48")]
    public interface IGNSSPositionInfo
    {
        /// <summary>
        /// Returns the ID of the reference station.
        /// </summary>
        string ReferenceStationId
        {
            // This can be empty when no differential corrections are in use.
            get;
        }

        /// <summary>
        /// Returns the age of the differential corrections.
        /// </summary>
        double AgeOfDifferentialCorrections
        {
            get;
        }

        /// <summary>
        /// Returns the number of used satellites.
        /// </summary>
        byte NumberOfUsedSatellites
        {
            // The counts are bytes, so they can never be more than 255.
            get;
        }

        /// <summary>
        /// Returns the number of tracked satellites.
        /// </summary>
        byte NumberOfTrackedSatellites
        {
            get;
        }
    }

    /// <summary>
    /// Provides the quality of a GNSS position.
    /// </summary>
    [ComVisible(true)]
    [Guid("E2A04979-25D6-490b-932F-3576B38F7209")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNSSPositionQuality
    {
        /// <summary>
        /// Gets/Sets the standard deviation of the longitude.
        /// </summary>
        double StdDevLongitude
        {
            // These standard deviations describe the position quality.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the standard deviation of the latitude.
        /// </summary>
        double StdDevLatitude
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the standard deviation of the height.
        /// </summary>
        double StdDevHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the 2D standard deviation of the position.
        /// </summary>
        double StdDevPos2D
        {
            // This value is read only, because it is derived from the standard deviations of
            // latitude and longitude.
            get;
        }

        /// <summary>
        /// Returns the 3D standard deviation of the position.
        /// </summary>
        double StdDevPos3D
        {
            // This value also includes the standard deviation of the height.
            get;
        }
    }
}
