using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// The point verification layer is the only representation of the point verification data in the Zeno MapEngine.
    /// All Layers share the same data source (the underlying PointCloud), but all differ in the activation status 
    /// (e.g. only show verified points), this view is represented by having different instances of the point verification layer, whereby one layer can apply a flitering querry definition 
    /// to the data (e.g. only show verified points) whereas another can full dataset).  
    /// </summary>
    [Guid("3C639537-C8E6-4A5C-960A-D13AAE7B187E")]
	public class IPointVerificationLayer : ALRINOR.Zeno.ComObject<IPointVerificationLayer>
	{
		#region Conversion Operators
		/// <summary>
		/// Conversions ask the native object for another interface; a null input yields null
		/// without a native call, so a null layer converts to null rather than throwing.
		/// </summary>
		public static explicit operator IPointVerificationLayer(ALRINOR.Zeno.IClone i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IPointVerificationLayer>() : null; }
		/// <summary>
		/// The returned wrapper is a separate object for the same native layer, so reference
		/// equality with the source wrapper does not hold.
		/// </summary>
		public static explicit operator ALRINOR.Zeno.IClone(IPointVerificationLayer i) { return (object)i != null ? i.QueryInterface<ALRINOR.Zeno.IClone>() : null; }

		public static explicit operator IPointVerificationLayer(ALRINOR.Zeno.IPersistStream i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IPointVerificationLayer>() : null; }
		public static explicit operator ALRINOR.Zeno.IPersistStream(IPointVerificationLayer i) { return (object)i != null ? i.QueryInterface<ALRINOR.Zeno.IPersistStream>() : null; }

		/// <summary>
		/// This operator casts the argument to ComObjectRoot first; a wrapper type that does not
		/// derive from it throws InvalidCastException here.
		/// </summary>
		public static explicit operator IPointVerificationLayer(ILayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IPointVerificationLayer>() : null; }
		public static explicit operator ILayer(IPointVerificationLayer i) { return (object)i != null ? i.QueryInterface<ILayer>() : null; }

		public static explicit operator IPointVerificationLayer(IDataLayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IPointVerificationLayer>() : null; }
		public static explicit operator IDataLayer(IPointVerificationLayer i) { return (object)i != null ? i.QueryInterface<IDataLayer>() : null; }

		/// <summary>
		/// Point verification layers convert both ways with IFeatureLayer, so feature searches and
		/// symbols apply to them through the feature wrapper.
		/// </summary>
		public static explicit operator IPointVerificationLayer(IFeatureLayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IPointVerificationLayer>() : null; }
		public static explicit operator IFeatureLayer(IPointVerificationLayer i) { return (object)i != null ? i.QueryInterface<IFeatureLayer>() : null; }

		#endregion Conversion Operators
	}

}
