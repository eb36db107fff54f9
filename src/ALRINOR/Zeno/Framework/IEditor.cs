using System.Collections.Generic;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// The editor of the application: takes new positions and handles the active features
    /// </summary>
    public interface IEditor
    {
        IEnumerable<IObject> ActiveFeatures { get; }
        void AddPosition(IPoint pt);
        void RemoveActiveFeature(IObject ftObj);
        void ShowContextMenu(IObject ftObj);
    }
}
