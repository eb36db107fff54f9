using System;
using ALRINOR.Zeno.GeoDatabase;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// An ordered set of graphic objects; the render engine, composite graphic objects and the map
    /// view implement it.
    /// </summary>
    public interface IGraphicObjectContainer
    {
        Int32 NumObjects { get; }
        IGraphicObject GetObject(Int32 nIndex);
        IGraphicObject GetObjectById(Int32 nId);
        void AddObject(IGraphicObject Obj);
        void InsertObject(Int32 nIndex, IGraphicObject Obj);
        void MoveObject(IGraphicObject Obj, Int32 nTgtIndex);
        void RemoveObject(IGraphicObject Obj);
        void RemoveObjectById(Int32 nId);
        void RemoveObjectAtIndex(Int32 nIndex);
        void RemoveAllObjects();
    }

    /// <summary>
    /// The graphic objects of a map, with updates that can be suspended while many change.
    /// </summary>
    public interface IMapGraphics : IGraphicObjectContainer
    {
        void SuspendUpdates();
        void ResumeUpdates();
        IGraphicObjectCursor Search(IQueryFilter QueryFilter, bool bRecycling);
    }
}
