using System;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.MapRenderEngine;

namespace ALRINOR.Zeno.Map
{
	/// <summary>
	/// Interface IMapView
	/// </summary>
	public interface IMapView : IMapViewEvents
	{
        /// <summary>
        /// gets the scale
        /// </summary>
        double Scale { get; }
        /// <summary>
        /// gets the rotation
        /// </summary>
        double Rotation { get; }
        /// <summary>
        /// gets the center of view
        /// </summary>
        /// <value>The position.</value>
        IPoint Position { get; }
        /// <summary>
        /// gets the extent of the view
        /// </summary>
        IEnvelope Extent{ get; }
        /// <summary>
        /// Gets the device frame
        /// </summary>
        RECT DeviceFrame { get; }
        /// <summary>
        /// Dims the specified l value.
        /// </summary>
        /// <param name="lValue">The l value.</param>
        void Dim(int lValue);
        /// <summary>
        /// Pans the specified delta XY.
        /// </summary>
        /// <param name="arrDeltaXY">The array delta XY.</param>
        void Pan (double[] arrDeltaXY);
        /// <summary>
        /// Zooms the specified pt.
        /// </summary>
        /// <param name="Pt">The pt.</param>
        /// <param name="dFactor">The d factor.</param>
        void Zoom (double[] Pt, double dFactor);
        /// <summary>
        /// Rotates the specified pt.
        /// </summary>
        /// <param name="Pt">The pt.</param>
        /// <param name="dRotation">The d rotation.</param>
        void Rotate (double[] Pt, double dRotation);
        /// <summary>
        /// Sets the scale.
        /// </summary>
        /// <param name="dScale">The d scale.</param>
        /// <param name="nAnimationTime">The n animation time.</param>
        void SetScale (double dScale,int nAnimationTime);
        /// <summary>
        /// Sets the rotation.
        /// </summary>
        /// <param name="dScale">The d scale.</param>
        /// <param name="nAnimationTime">The n animation time.</param>
        void SetRotation (double dScale, int nAnimationTime);
        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="Pos">The position.</param>
        /// <param name="nAnimationTime">The n animation time.</param>
        void SetPosition (IPoint Pos, int nAnimationTime);
        /// <summary>
        /// Sets the position ex.
        /// </summary>
        /// <param name="Pos">The position.</param>
        /// <param name="dScale">The d scale.</param>
        /// <param name="nAnimationTime">The n animation time.</param>
        void SetPositionEx(IPoint Pos, double dScale, int nAnimationTime);
        /// <summary>
        /// Sets the extent.
        /// </summary>
        /// <param name="Extent">The extent.</param>
        /// <param name="nAnimationTime">The n animation time.</param>
        void SetExtent (IEnvelope Extent, int nAnimationTime);
        /// <summary>
        /// Sets the device frame
        /// </summary>
        /// <param name="rc">The rc.</param>
        void SetDeviceFrame (RECT rc);
        /// <summary>
        /// Function to transform a device point in a map point.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>IPoint.</returns>
        IPoint ToMapPoint (int x, int y);
        /// <summary>
        /// Functions to transform a map point into a device point.
        /// </summary>
        /// <param name="mapPos">The map position.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        void FromMapPoint (IPoint mapPos, out int x, out int y);

		/// <summary>
		/// Function transforms a distance in device coordinates in a distance in map coordinates
		/// </summary>
		/// <param name="dDeviceDistance">The d device distance.</param>
		/// <returns>System.Double.</returns>
		double ToMapDistance (double dDeviceDistance);
		/// <summary>
		/// Function transforms a distance in map coordinates in a distance in device coordinates
		/// </summary>
		/// <param name="dMapDistance">The d map distance.</param>
		/// <returns>System.Double.</returns>
		double FromMapDistance (double dMapDistance);
    }
}
