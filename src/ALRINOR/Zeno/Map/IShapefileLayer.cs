/*
 * Declares a shapefile layer wrapper that has no native calls of its own. Its explicit conversions
 * ask the same native object, through QueryInterface, for the shapefile layer interface, starting
 * from IClone, IPersistStream, ILayer, IDataLayer or IFeatureLayer. Conversions also lead back to
 * IClone and IPersistStream.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Map
{
    [Guid("CBBFFBAB-80EE-4BDA-A541-4C4448488FC3")]
    public class IShapefileLayer : ALRINOR.Zeno.ComObject<IShapefileLayer>
    {
        #region Conversion Operators
        public static explicit operator IShapefileLayer(ALRINOR.Zeno.IClone i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IShapefileLayer>() : null; }
        public static explicit operator ALRINOR.Zeno.IClone(IShapefileLayer i) { return (object)i != null ? i.QueryInterface<ALRINOR.Zeno.IClone>() : null; }

        public static explicit operator IShapefileLayer(ALRINOR.Zeno.IPersistStream i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IShapefileLayer>() : null; }
        public static explicit operator ALRINOR.Zeno.IPersistStream(IShapefileLayer i) { return (object)i != null ? i.QueryInterface<ALRINOR.Zeno.IPersistStream>() : null; }

        /// <summary>
        /// From ILayer, IDataLayer and IFeatureLayer only the inbound direction is defined here;
        /// null input returns null before any cast.
        /// </summary>
        public static explicit operator IShapefileLayer(ILayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IShapefileLayer>() : null; }

        public static explicit operator IShapefileLayer(IDataLayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IShapefileLayer>() : null; }

        public static explicit operator IShapefileLayer(IFeatureLayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IShapefileLayer>() : null; }
        #endregion Conversion Operators
    }

}
