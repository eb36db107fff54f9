/*
 * Wraps a native CAD drawing layer: the workspace property, the virtual-layer enumeration and
 * Search each pass the wrapped pointer m_ip to an exported RenderEngine function, with IntPtr.Zero
 * standing in for null arguments. Raw pointers that come back are wrapped by GetProperty or
 * GetInstance. The explicit operators move between this wrapper and the ILayer, ICompositeLayer
 * and IPersistStream wrappers of the same native object through QueryInterface.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;


namespace ALRINOR.Zeno.Map
{
    [Guid("14EDEA39-F9C2-4CFA-9B33-36C4D32A27C1")]
	public class ICadDrawingLayer : ALRINOR.Zeno.ComObject<ICadDrawingLayer>
	{
		#region DLL-Import
		[DllImport("RenderEngine")]
		private static extern Int32 ICadDrawingLayer_putref_Workspace(IntPtr ipI, IntPtr ipWksp);
		[DllImport("RenderEngine")]
		private static extern Int32 ICadDrawingLayer_get_Workspace(IntPtr ipI, out IntPtr ipWksp);

		[DllImport("RenderEngine")]
		private static extern Int32 ICadDrawingLayer_get_VirtualLayers(IntPtr ipI, out IntPtr ipLayers);


		[DllImport("RenderEngine")]
		private static extern Int32 ICadDrawingLayer_Search(IntPtr ipI, IntPtr ipQueryFilter, Boolean bRecycling, out IntPtr ipCadObjCursor);
		#endregion DLL-Import

		#region Properties
		public ICadWorkspace Workspace
		{
            // Assigning null sends IntPtr.Zero, so the native setter receives a null workspace
            // pointer instead of value.m_ip being dereferenced.
            set { SetProperty<ICadWorkspace>(ICadDrawingLayer_putref_Workspace, ((value==null)?IntPtr.Zero:value.m_ip)); }
			get { return GetProperty<ICadWorkspace>(ICadDrawingLayer_get_Workspace); }
		}

		public IEnumLayer VirtualLayers
		{
			get { return GetProperty<IEnumLayer>(ICadDrawingLayer_get_VirtualLayers); }
		}



		#endregion Properties


		#region Methods

		public ICadObjectCursor Search(IQueryFilter QueryFilter, Boolean bRecycling)
		{
			IntPtr ipCadObjCursor;
			Int32 iResult = ICadDrawingLayer_Search(m_ip, ((QueryFilter == null) ? IntPtr.Zero : QueryFilter.m_ip), bRecycling, out ipCadObjCursor);
			// By COM convention a negative Int32 marks failure, so any HRESULT with its high bit
			// set throws with that code, while the success codes 0 and 1 both pass.
			if (iResult < 0) { throw new COMException("Failed to call method.", iResult); }
			return GetInstance<ICadObjectCursor>(ipCadObjCursor);
		}
		#endregion Methods

		#region Conversion Operators
		/// <summary>
		/// A null source returns null without any query; otherwise the ILayer wrapper is cast to
		/// ComObjectRoot to reach QueryInterface on the same native object.
		/// </summary>
		public static explicit operator ICadDrawingLayer(ILayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<ICadDrawingLayer>() : null; }
		public static explicit operator ILayer(ICadDrawingLayer i) { return (object)i != null ? i.QueryInterface<ILayer>() : null; }

		public static explicit operator ICompositeLayer(ICadDrawingLayer i) { return (object)i != null ? i.QueryInterface<ICompositeLayer>() : null; }
		public static explicit operator ICadDrawingLayer(ICompositeLayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<ICadDrawingLayer>() : null; }

		public static explicit operator ICadDrawingLayer(IPersistStream i){ return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<ICadDrawingLayer>() : null; }
		public static explicit operator IPersistStream(ICadDrawingLayer i){ return (object)i != null ? i.QueryInterface<IPersistStream>() : null; }
		

		#endregion Conversion Operators
	}
}
