/*
 * Wraps a native feature layer. Its symbol and feature class are read and replaced through
 * exported RenderEngine functions, with null sent as IntPtr.Zero. Search returns a feature cursor
 * for an optional query filter. Conversions reach this wrapper from IClone, ILayer and
 * IShapefileLayer through QueryInterface, and lead back only to IClone.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Map
{
    [Guid("D4418FC4-9458-46B8-8DCA-C36553B457C1")]
	public class IFeatureLayer : ALRINOR.Zeno.ComObject<IFeatureLayer>
	{
		#region DLL-Import

	   	[DllImport("RenderEngine")]
		private static extern Int32 IFeatureLayer_putref_Symbol(IntPtr ipI, IntPtr ipSymbol);
		[DllImport("RenderEngine")]
		private static extern Int32 IFeatureLayer_get_Symbol(IntPtr ipI, out IntPtr ipSymbol);

		[DllImport("RenderEngine")]
		private static extern Int32 IFeatureLayer_putref_FeatureClass(IntPtr ipI, IntPtr ipFeatureClass);
		[DllImport("RenderEngine")]
		private static extern Int32 IFeatureLayer_get_FeatureClass(IntPtr ipI, out IntPtr ipFeatureClass);

		[DllImport("RenderEngine")]
		private static extern Int32 IFeatureLayer_Search(IntPtr ipI, IntPtr ipQueryFilter, Boolean bRecycling, out IntPtr ipFeatureCursor);
		#endregion DLL-Import

		#region Properties
		public ISymbol Symbol
		{
			get { return GetProperty<ISymbol>(IFeatureLayer_get_Symbol); }
			set { SetProperty<ISymbol>(IFeatureLayer_putref_Symbol, ((value == null) ? IntPtr.Zero : value.m_ip)); }
		}

		public IFeatureClass FeatureClass
		{
			get { return GetProperty<IFeatureClass>(IFeatureLayer_get_FeatureClass); }
			// Replacing the feature class passes its native pointer, and null becomes IntPtr.Zero.
			set { SetProperty<IFeatureClass>(IFeatureLayer_putref_FeatureClass, ((value == null) ? IntPtr.Zero : value.m_ip)); }
		}
		#endregion Properties

		#region Methods
		public IFeatureCursor Search(IQueryFilter QueryFilter, Boolean bRecycling)
		{
			IntPtr ipFeatureCursor;
			Int32 iResult = IFeatureLayer_Search(m_ip, ((QueryFilter == null) ? IntPtr.Zero : QueryFilter.m_ip), bRecycling, out ipFeatureCursor);
			// A negative HRESULT throws COMException carrying that code; otherwise GetInstance
			// wraps the cursor pointer.
			if (iResult < 0) { throw new COMException("Failed to call method.", iResult); }
			return GetInstance<IFeatureCursor>(ipFeatureCursor);
		}
		#endregion Methods

		#region Conversion Operators
		/// <summary>
		/// A null IClone yields null without a QueryInterface call.
		/// </summary>
		public static explicit operator IFeatureLayer(IClone i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IFeatureLayer>() : null; }
		public static explicit operator IClone(IFeatureLayer i) { return (object)i != null ? i.QueryInterface<IClone>() : null; }

		public static explicit operator IFeatureLayer(ILayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IFeatureLayer>() : null; }

		/// <summary>
		/// This file defines no operator back to IShapefileLayer; that direction is the
		/// IShapefileLayer(IFeatureLayer) operator in IShapefileLayer.
		/// </summary>
		public static explicit operator IFeatureLayer(IShapefileLayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IFeatureLayer>() : null; }
		#endregion Conversion Operators
	}
}
