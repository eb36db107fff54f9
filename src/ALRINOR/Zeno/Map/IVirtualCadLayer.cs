/*
 * Wraps a native virtual CAD layer that refers to an ICadLayer through its Layer property. Shape
 * type, workspace and object class are read-only here, whereas on ICadLayer the shape type is also
 * writable. The symbol and the referenced layer can be replaced, with null sent as IntPtr.Zero.
 * Search yields an ICadObjectCursor just as ICadLayer.Search does. Conversions to and from ILayer,
 * IClone and IPersistStream use QueryInterface on the same object.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Map
{
    [Guid("69C735B3-8471-41A3-9B12-B6CFC871D17D")]
	public class IVirtualCadLayer : ALRINOR.Zeno.ComObject<IVirtualCadLayer>
	{
		#region DLL-Import
		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_get_ShapeType(IntPtr ipI, out Int32 peType);

		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_get_Workspace(IntPtr ipI, out IntPtr ipWksp);
		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_get_ObjectClass(IntPtr ipI, out IntPtr ipObjClass);

		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_putref_Symbol(IntPtr ipI, IntPtr ipSymbol);
		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_get_Symbol(IntPtr ipI, out IntPtr ipSymbol);

		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_putref_Layer(IntPtr ipI, IntPtr ipLayer);
		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_get_Layer(IntPtr ipI, out IntPtr ipLayer);

		[DllImport("RenderEngine")]
		private static extern Int32 IVirtualCadLayer_Search(IntPtr ipI, IntPtr ipQueryFilter, Boolean bRecycling, out IntPtr ipCadObjCursor);
		#endregion DLL-Import


		#region Properties
		public alrinorGeometryType ShapeType
		{
			// The native Int32 is cast without a range check, so a code with no
			// alrinorGeometryType member comes back as an undefined enum value.
			get { return (alrinorGeometryType)GetProperty(IVirtualCadLayer_get_ShapeType); }
		}

		public ICadWorkspace Workspace
		{
			get { return GetProperty<ICadWorkspace>(IVirtualCadLayer_get_Workspace); }
		}
		public IObjectClass ObjectClass
		{
			get { return GetProperty<IObjectClass>(IVirtualCadLayer_get_ObjectClass); }
		}

		public ISymbol Symbol
		{
			get { return GetProperty<ISymbol>(IVirtualCadLayer_get_Symbol); }
			set { SetProperty<ISymbol>(IVirtualCadLayer_putref_Symbol, ((value == null) ? IntPtr.Zero : value.m_ip)); }
		}

		/// <summary>
		/// Layer ties this virtual layer to an ICadLayer wrapper; setting null passes IntPtr.Zero
		/// to the native setter.
		/// </summary>
		public ICadLayer Layer
		{
			get { return GetProperty<ICadLayer>(IVirtualCadLayer_get_Layer); }
			set { SetProperty<ICadLayer>(IVirtualCadLayer_putref_Layer, ((value == null) ? IntPtr.Zero : value.m_ip)); }
		}

		#endregion Properties


		#region Methods

		public ICadObjectCursor Search(IQueryFilter QueryFilter, Boolean bRecycling)
		{
			IntPtr ipCadObjCursor;
			// A null QueryFilter is sent as IntPtr.Zero, and the bRecycling flag goes through
			// unchanged as a marshaled Boolean.
			Int32 iResult = IVirtualCadLayer_Search(m_ip, ((QueryFilter == null) ? IntPtr.Zero : QueryFilter.m_ip), bRecycling, out ipCadObjCursor);
			// A negative result throws COMException with the HRESULT, so the out pointer is
			// wrapped only after a success code.
			if (iResult < 0) { throw new COMException("Failed to call method.", iResult); }
			return GetInstance<ICadObjectCursor>(ipCadObjCursor);
		}
		#endregion Methods

		#region Conversion Operators
		/// <summary>
		/// Null stays null; otherwise the ILayer wrapper is cast to ComObjectRoot and asked for the
		/// virtual CAD layer interface.
		/// </summary>
		public static explicit operator IVirtualCadLayer(ILayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IVirtualCadLayer>() : null; }
		public static explicit operator ILayer(IVirtualCadLayer i) { return (object)i != null ? i.QueryInterface<ILayer>() : null; }

		public static explicit operator IVirtualCadLayer(IClone i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IVirtualCadLayer>() : null; }
		public static explicit operator IClone(IVirtualCadLayer i) { return (object)i != null ? i.QueryInterface<IClone>() : null; }

		public static explicit operator IVirtualCadLayer(IPersistStream i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IVirtualCadLayer>() : null; }
		public static explicit operator IPersistStream(IVirtualCadLayer i) { return (object)i != null ? i.QueryInterface<IPersistStream>() : null; }
		#endregion Conversion Operators
	}
}
