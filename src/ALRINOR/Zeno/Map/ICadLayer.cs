/*
 * Wraps a native CAD layer whose shape type, symbol and object filter can be set, while its
 * workspace and object class are read-only. Setters send the new value's wrapped pointer, or
 * IntPtr.Zero for null. Getters and Search return native pointers that GetProperty or GetInstance
 * wrap. Search runs an optional query filter, returns a CAD object cursor and throws COMException
 * on a negative result. The conversion operators reach the ILayer, IClone and IPersistStream views
 * of the same native object through QueryInterface.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;


namespace ALRINOR.Zeno.Map
{
    [Guid("0D7D662B-E8A6-40FA-8336-69C00043C0A8")]
	public class ICadLayer : ALRINOR.Zeno.ComObject<ICadLayer>
	{
		#region DLL-Import
		/// <summary>
		/// The shape type crosses as Int32 and is cast to alrinorGeometryType, so the enum values
		/// must match the native numbering.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_put_ShapeType(IntPtr ipI, Int32 eType);
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_get_ShapeType(IntPtr ipI, out Int32 peType);

		
		
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_putref_Symbol(IntPtr ipI, IntPtr ipSymbol);
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_get_Symbol(IntPtr ipI, out IntPtr ipSymbol);

		
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_get_Workspace(IntPtr ipI, out IntPtr ipWksp);
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_get_ObjectClass(IntPtr ipI, out IntPtr ipObjClass);
		
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_putref_ObjectFilter(IntPtr ipI, IntPtr ipFilter);
		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_get_ObjectFilter(IntPtr ipI, out IntPtr ipFilter);

		[DllImport("RenderEngine")]
		private static extern Int32 ICadLayer_Search(IntPtr ipI, IntPtr ipQueryFilter, Boolean bRecycling, out IntPtr ipCadObjCursor);
		#endregion DLL-Import


		#region Properties
		public alrinorGeometryType ShapeType
		{
			// An Int32 with no matching member still casts without error and appears as an
			// undefined alrinorGeometryType value.
			get { return (alrinorGeometryType)GetProperty(ICadLayer_get_ShapeType); }
			// The enum is converted to its underlying integer, so a value outside the defined
			// members is still sent unchanged to the native setter.
			set { SetProperty(ICadLayer_put_ShapeType, (int)value); }
		}

		public ISymbol Symbol
		{
			get { return GetProperty<ISymbol>(ICadLayer_get_Symbol); }
			// A null symbol is sent as IntPtr.Zero instead of dereferencing value.m_ip.
			set { SetProperty<ISymbol>(ICadLayer_putref_Symbol, ((value == null) ? IntPtr.Zero : value.m_ip)); }
		}

		public ICadWorkspace Workspace
		{
			get { return GetProperty<ICadWorkspace>(ICadLayer_get_Workspace); }
		}
		public IObjectClass ObjectClass
		{
			get { return GetProperty<IObjectClass>(ICadLayer_get_ObjectClass); }
		}

		public IQueryFilter ObjectFilter
		{
			get { return GetProperty<IQueryFilter>(ICadLayer_get_ObjectFilter); }
			// ObjectFilter is a query filter stored on the layer, separate from the QueryFilter
			// argument that Search takes on each call; null is passed as IntPtr.Zero.
			set { SetProperty<IQueryFilter>(ICadLayer_putref_ObjectFilter, ((value == null) ? IntPtr.Zero : value.m_ip)); }
		}

		#endregion Properties


		#region Methods

		public ICadObjectCursor Search(IQueryFilter QueryFilter, Boolean bRecycling)
		{
			IntPtr ipCadObjCursor;
			// bRecycling is passed straight through, and a null QueryFilter becomes IntPtr.Zero.
			Int32 iResult = ICadLayer_Search(m_ip, ((QueryFilter == null) ? IntPtr.Zero : QueryFilter.m_ip), bRecycling, out ipCadObjCursor);
			if (iResult < 0) { throw new COMException("Failed to call method.", iResult); }
			return GetInstance<ICadObjectCursor>(ipCadObjCursor);
		}
		#endregion Methods

		#region Conversion Operators
		/// <summary>
		/// Null in gives null out; a non-null ILayer is viewed as ComObjectRoot so that
		/// QueryInterface can ask the same native object for the CAD layer interface.
		/// </summary>
		public static explicit operator ICadLayer(ILayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<ICadLayer>() : null; }
		public static explicit operator ILayer(ICadLayer i) { return (object)i != null ? i.QueryInterface<ILayer>() : null; }

		public static explicit operator ICadLayer(IClone i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<ICadLayer>() : null; }
		public static explicit operator IClone(ICadLayer i) { return (object)i != null ? i.QueryInterface<IClone>() : null; }

		public static explicit operator ICadLayer(IPersistStream i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<ICadLayer>() : null; }
		public static explicit operator IPersistStream(ICadLayer i) { return (object)i != null ? i.QueryInterface<IPersistStream>() : null; }
		#endregion Conversion Operators
	}
}
