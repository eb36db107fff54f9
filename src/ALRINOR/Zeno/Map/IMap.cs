using System;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// IMap interface
    /// </summary>
    public interface IMap : IMapView, IMapGraphics, IMapGraphicEvents
    {
        /// <summary>
        /// gets the number of layers
        /// </summary>
        /// <value>The number layers.</value>
        int NumLayers{ get;}
        /// <summary>
        /// gets or sets the spatial reference configuration of the project.
        /// </summary>
        /// <value>The spatial reference.</value>
        ISpatialReference SpatialReference{ get; set;}
        /// <summary>
        /// gets or sets the datum transformation of the project.
        /// </summary>
        /// <value>The datum transformation.</value>
        IDatumTransformation DatumTransformation{ get; set;}
        /// <summary>
        /// gets the layer by index
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <returns>ILayer.</returns>
        ILayer GetLayer (int Index);
        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="lyr">The lyr.</param>
        void AddLayer (ILayer lyr);
        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="fileNames">The file names.</param>
	    void AddLayer(IFeatureWorkspace workspace, string[] fileNames);
        /// <summary>
        /// Inserts the layer.
        /// </summary>
        /// <param name="ndx">The NDX.</param>
        /// <param name="lyr">The lyr.</param>
        void InsertLayer (int ndx, ILayer lyr);
        /// <summary>
        /// Moves a layer to another position in the list
        /// </summary>
        /// <param name="lyr">The lyr.</param>
        /// <param name="tgtIndex">Index of the tgt.</param>
        void MoveLayer (ILayer lyr, int tgtIndex);
        /// <summary>
        /// removes a layer
        /// </summary>
        /// <param name="lyr">The lyr.</param>
        void RemoveLayer (ILayer lyr);
        /// <summary>
        /// Removes all layers.
        /// </summary>
        void RemoveAllLayers ();
        /// <summary>
        /// notifies the map that a layer has changed and events for the map control can be triggered.
        /// </summary>
        /// <param name="lyr">The lyr.</param>
        void LayerModified (ILayer lyr);
        /// <summary>
        /// Determines whether [is spatial reference supported] [the specified string CRD sys name].
        /// </summary>
        /// <param name="strCrdSysName">Name of the string CRD sys.</param>
        /// <returns><c>true</c> if [is spatial reference supported] [the specified string CRD sys name]; otherwise, <c>false</c>.</returns>
        bool IsSpatialReferenceSupported (string strCrdSysName);

		/// <summary>
		/// The search radius is in device pixels, not map units, so the hit area on the map grows
		/// as you zoom out.
		/// </summary>
		IObjectCursor SearchObjects(IPoint Pt,double dSearchRadiusInPixels, alrinorGeometryHitType eHitType);
    }
}
