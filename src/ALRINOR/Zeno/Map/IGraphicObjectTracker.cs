/*
 * Gets the points of a moving graphic object and a notice when tracking stops.
 */
using System;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.Map
{
	public interface IGraphicObjectTracker
	{
		IGraphicObject Object {get;}
		void OnTrackingStopped();
		void OnObjectMoving(IPoint pt);
	}
}
