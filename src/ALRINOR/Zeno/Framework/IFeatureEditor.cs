using System.Threading.Tasks;
using System.Collections.Generic;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;


namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines a feature editor
    /// </summary>
    public interface IFeatureEditor : IFeatureEditorEvents
    {
        /// <summary>
        /// Returns the position that is currently activated
        /// </summary>
        IPoint ActivePosition { get; }


        /// <summary>
        /// Returns all paused features
        /// </summary>
        IEnumerable<IObject> PausedFeatures { get; }



        /// <summary>
        /// Returns all features that are currently active
        /// </summary>
        IEnumerable<IObject> ActiveFeatures { get; }


        /// <summary>
        /// How the editor uses incoming positions. It is read-only here, so callers cannot change
        /// it through this interface.
        /// </summary>
        PositionUsageType PositionUsageType { get; }



        /// <summary>
        /// How positions get activated. It is read-only, like PositionUsageType.
        /// </summary>
        PositionActivationType PositionActivationType { get; }


        /// <summary>
        /// Tells whether StartStreaming succeeded and StopStreaming has not been called since.
        /// </summary>
        bool IsInStreamingMode();


        /// <summary>
        /// Asynchronous: await the result, which reports whether streaming started from the given
        /// point.
        /// </summary>
        Task<bool> StartStreaming(IPoint pt);


        /// <summary>
        /// Ends the streaming that StartStreaming began.
        /// </summary>
        void StopStreaming();


        /// <summary>
        /// Add position to editor
        /// </summary>
        /// <param name="pt">the position</param>
        void AddPosition(IPoint pt);


        /// <summary>
        /// Activate a position
        /// </summary>
        /// <param name="pt">the position</param>
        /// <param name="bSnap">if true, then position is snapped</param>
        void ActivatePosition(IPoint pt, bool bSnap);


        /// <summary>
        /// Activate a feature
        /// </summary>
        /// <param name="ftObj">the feature</param>
        /// <param name="ptVertex">the vertex to use as the PD position</param>
        /// <param name="bAllOnVertex">if true, then all coordinates are positioned on the vertex</param>
        void ActivateFeature(IObject ftObj, IPoint ptVertex, bool bAllOnVertex);


        /// <summary>
        /// Validates the feature editor for the required attributes
        /// </summary>
        /// <param name="arrTypes">the array of geometries for which to validate the required attributes</param>
        /// <param name="Objs">if the function returns false, then this returns
        /// the list of objects that have required attributes that are not set</param>
        /// <returns>true if all required attributes are set, false else</returns>
        bool ValidateRequiredAttributes(alrinorGeometryType[] arrTypes, out IEnumerable<IObject> Objs);
    }
}
