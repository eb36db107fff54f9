/*
 * Wraps a native map render engine, exported by the RenderEngine library as flat functions, as a
 * managed class. Each wrapper method passes the wrapped pointer m_ip plus its arguments to the
 * matching export and turns a negative HRESULT into a COMException. The engine manages layers, its
 * spatial reference and datum transformation, object searches and a graphic-object container; the
 * container members are explicit interface implementations. Render requests arrive through one
 * managed callback that is registered with the library when the first handler subscribes and
 * unregistered after the last one leaves. That callback raises a private event to all subscribers.
 * Explicit conversions obtain the engine from an IMapDisplay or ISnappingEnvironment through
 * QueryInterface.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.MapRenderEngine
{
	///<summary></summary>
	public abstract class RenderRequestEvents
	{
		///<summary></summary>
		public delegate void OnRequestRenderingEventHandler();
	}

	///<summary></summary>
	[GuidAttribute("68ED7F81-11B7-4F7A-8068-5E5735B86194")]
	public class IRenderRequestEvents : ComObject<IRenderRequestEvents>
	{
		#region Events

		///<summary></summary>
		public event RenderRequestEvents.OnRequestRenderingEventHandler OnRequestRendering;

		#endregion
	}

	///<summary></summary>
	[GuidAttribute("BD2DD2A7-089F-44C4-9059-5EF56EFDC45D")]
	public class IMapRenderEngine : IRenderRequestEvents, IMapGraphics, IGraphicObjectContainer
	{
		#region DllImports Methods

		/// <summary>
		/// Apart from the two callback registration functions, every export takes the interface
		/// pointer first and returns an HRESULT, with results written through out parameters.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_Render(IntPtr ipI);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_Destroy(IntPtr ipI);

		/// <summary>
		/// The configuration string is marshalled as a BSTR, so the library receives a
		/// length-prefixed wide string.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_Initialize(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strCfg);

		/// <summary>
		/// The out bool uses the default interop marshalling for bool, which is a 4-byte Win32
		/// BOOL.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_IsSpatialReferenceSupported(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strCrdSys, out bool bSupported);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_get_SpatialReference(IntPtr ipI, out IntPtr ipSR);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_putref_SpatialReference(IntPtr ipI, IntPtr ipSR);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_get_DatumTransformation(IntPtr ipI, out IntPtr ipTrf);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_putref_DatumTransformation(IntPtr ipI, IntPtr ipTrf);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_get_NumLayers(IntPtr ipI, out int lNumLayers);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_get_Layer(IntPtr ipI, int lIndex, out IntPtr ipLayer);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_AddLayer(IntPtr ipI, IntPtr ipLayer);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_InsertLayer(IntPtr ipI, int lIndex, IntPtr ipLayer);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_MoveLayer(IntPtr ipI, IntPtr ipLayer, int lTgtIndex);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_RemoveLayer(IntPtr ipI, IntPtr ipLayer);

		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_RemoveAllLayers(IntPtr ipI);

		/// <summary>
		/// The hit type crosses the boundary as a plain int; SearchObjects casts the enum before
		/// calling.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern int IMapRenderEngine_SearchObjects(IntPtr ipI, IntPtr ipPt, double dRadiusInPixels, int eHitType, out IntPtr ipCursor);

		#region IGraphicObjectContainer methods

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_get_NumObjects(IntPtr ipI, out int nNumObjects);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_GetObject(IntPtr ipI, int lIndex, out IntPtr ipObject);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_GetObjectById(IntPtr ipI, int lId, out IntPtr ipObject);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_AddObject(IntPtr ipI, IntPtr ipObject);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_InsertObject(IntPtr ipI, int lIndex, IntPtr ipObject);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_MoveObject(IntPtr ipI, IntPtr ipObject, int lTgtIndex);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_RemoveObject(IntPtr ipI, IntPtr ipObject);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_RemoveObjectById(IntPtr ipI, int nId);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_RemoveObjectAtIndex(IntPtr ipI, int nIndex);

		[DllImport("RenderEngine")]
		private static extern int IGraphicObjectContainer_RemoveAllObjects(IntPtr ipI);

		#endregion

		[DllImport("RenderEngine")]
		private static extern int IMapGraphics_SuspendUpdates(IntPtr ipI);

		[DllImport("RenderEngine")]
		private static extern int IMapGraphics_ResumeUpdates(IntPtr ipI);

		/// <summary>
		/// bRecycling is marshalled like the other bool parameters, as a 4-byte BOOL.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern int IMapGraphics_Search(IntPtr ipI, IntPtr ipQueryFilter, bool bRecycling, out IntPtr ipCursor);

		/// <summary>
		/// The delegate is marshalled as a native function pointer, and no engine pointer is passed
		/// with it.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern void Register_IRenderRequestEvents_OnRequestRendering([MarshalAs(UnmanagedType.FunctionPtr)] RenderRequestEvents.OnRequestRenderingEventHandler fp);

		[DllImport("RenderEngine")]
		private static extern void Unregister_IRenderRequestEvents_OnRequestRendering([MarshalAs(UnmanagedType.FunctionPtr)] RenderRequestEvents.OnRequestRenderingEventHandler fp);

		#endregion

		// Here are the public methods
		#region Public Methods

		///<summary></summary>
		public void Render()
		{
			int hResult = IMapRenderEngine_Render(m_ip);
			// Only negative codes count as failure, so positive success codes such as S_FALSE
			// return without an exception.
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary></summary>
		public void Destroy()
		{
			int hResult = IMapRenderEngine_Destroy(m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary></summary>
		public void Initialize(string strCfg)
		{
			int hResult = IMapRenderEngine_Initialize(m_ip, strCfg);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary></summary>
		public bool IsSpatialReferenceSupported(string strCrdSysName)
		{
			bool bSupported;
			int hResult = IMapRenderEngine_IsSpatialReferenceSupported(m_ip, strCrdSysName, out bSupported);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			return bSupported;
		}

		///<summary></summary>
		public ISpatialReference SpatialReference
		{
			set
			{
				// A null value is sent as a zero pointer instead of being dereferenced, so callers
				// can pass null to the native setter.
				SetProperty<ISpatialReference>(IMapRenderEngine_putref_SpatialReference, value == null ? IntPtr.Zero : value.m_ip);
			}
			get
			{
				return GetProperty<ISpatialReference>(IMapRenderEngine_get_SpatialReference);
			}
		}

		///<summary></summary>
		public IDatumTransformation DatumTransformation
		{
			set
			{
				// Null is mapped to a zero pointer in the same way as for SpatialReference.
				SetProperty<IDatumTransformation>(IMapRenderEngine_putref_DatumTransformation, value == null ? IntPtr.Zero : value.m_ip);
			}
			get
			{
				return GetProperty<IDatumTransformation>(IMapRenderEngine_get_DatumTransformation);
			}
		}

		///<summary>The number of layers currently displayed</summary>
		public int NumLayers
		{
			get
			{
				return GetProperty(IMapRenderEngine_get_NumLayers);
			}
		}

		///<summary>Provides access to the layers in the map.</summary>
		public ILayer this[int index]
		{
			get
			{
				IntPtr ipLayer;
				// The index is forwarded unchecked, so an out-of-range index is reported only if
				// the native call fails, and then as a COMException.
				int hResult = IMapRenderEngine_get_Layer(m_ip, index, out ipLayer);
				if (hResult < 0)
				{
					throw new COMException("Failed to call method.", hResult);
				}
				return GetInstance<ILayer>(ipLayer);
			}
		}

		///<summary>Adds a layer to the map.</summary>
		public void AddLayer(ILayer lyr)
		{
			// lyr is dereferenced for its pointer, so a null layer throws NullReferenceException
			// before the native call is made.
			int hResult = IMapRenderEngine_AddLayer(m_ip, lyr.m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary>Inserts a layer into the map at the specified index.</summary>
		public void InsertLayer(int ndx, ILayer lyr)
		{
			int hResult = IMapRenderEngine_InsertLayer(m_ip, ndx, lyr.m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary>Moves a layer from one map index to another</summary>
		public void MoveLayer(ILayer lyr, int tgtIndex)
		{
			int hResult = IMapRenderEngine_MoveLayer(m_ip, lyr.m_ip, tgtIndex);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary>Removes a layer from the map.</summary>
		public void RemoveLayer(ILayer lyr)
		{
			int hResult = IMapRenderEngine_RemoveLayer(m_ip, lyr.m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary>Removes all layers from the map.</summary>
		public void RemoveAllLayers()
		{
			int hResult = IMapRenderEngine_RemoveAllLayers(m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary>Finds the geo data objects at point Pt.</summary>
		public IObjectCursor SearchObjects(IPoint Pt, double dRadiusInPixels, alrinorGeometryHitType eHitType)
		{
			IntPtr ipCursor;
			// A null point is passed as a zero pointer, while the hit type enum is converted to
			// its integer value.
			int hResult = IMapRenderEngine_SearchObjects(m_ip, Pt == null ? IntPtr.Zero : Pt.m_ip, dRadiusInPixels, (int)eHitType, out ipCursor);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			// When the native side returns a zero cursor, this method returns null instead of
			// wrapping it. Callers must therefore check for null before iterating.
			return ipCursor != IntPtr.Zero ? GetInstance<IObjectCursor>(ipCursor) : null;
		}

		#endregion

		#region Graphic Object Methods

		/// <summary>
		/// This member and the ones that follow are explicit implementations, so they can be called
		/// only through an IGraphicObjectContainer reference to the engine.
		/// </summary>
		int IGraphicObjectContainer.NumObjects
		{
			get
			{
				return GetProperty(IGraphicObjectContainer_get_NumObjects);
			}
		}

		IGraphicObject IGraphicObjectContainer.GetObject(int nIndex)
		{
			IntPtr ipObject;
			int hResult = IGraphicObjectContainer_GetObject(m_ip, nIndex, out ipObject);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			// The returned pointer is wrapped without a zero check, unlike the cursor in
			// SearchObjects.
			return GetInstance<IGraphicObject>(ipObject);
		}

		IGraphicObject IGraphicObjectContainer.GetObjectById(int nId)
		{
			IntPtr ipObject;
			int hResult = IGraphicObjectContainer_GetObjectById(m_ip, nId, out ipObject);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			return GetInstance<IGraphicObject>(ipObject);
		}

		void IGraphicObjectContainer.AddObject(IGraphicObject Obj)
		{
			// Obj is dereferenced for its pointer, so passing null fails in managed code before
			// reaching the library.
			int hResult = IGraphicObjectContainer_AddObject(m_ip, Obj.m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		void IGraphicObjectContainer.InsertObject(int nIndex, IGraphicObject Obj)
		{
			int hResult = IGraphicObjectContainer_InsertObject(m_ip, nIndex, Obj.m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		void IGraphicObjectContainer.MoveObject(IGraphicObject Obj, int nTgtIndex)
		{
			int hResult = IGraphicObjectContainer_MoveObject(m_ip, Obj.m_ip, nTgtIndex);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		void IGraphicObjectContainer.RemoveObject(IGraphicObject Obj)
		{
			int hResult = IGraphicObjectContainer_RemoveObject(m_ip, Obj.m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		void IGraphicObjectContainer.RemoveObjectById(int nId)
		{
			int hResult = IGraphicObjectContainer_RemoveObjectById(m_ip, nId);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		void IGraphicObjectContainer.RemoveObjectAtIndex(int nIndex)
		{
			int hResult = IGraphicObjectContainer_RemoveObjectAtIndex(m_ip, nIndex);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		void IGraphicObjectContainer.RemoveAllObjects()
		{
			int hResult = IGraphicObjectContainer_RemoveAllObjects(m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary>Freezes all visual updates.</summary>
		public void SuspendUpdates()
		{
			// The wrapper keeps no suspend count, so matching this call with ResumeUpdates is left
			// to callers and the native engine.
			int hResult = IMapGraphics_SuspendUpdates(m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		///<summary>Resumes all visual updates.</summary>
		public void ResumeUpdates()
		{
			int hResult = IMapGraphics_ResumeUpdates(m_ip);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		public IGraphicObjectCursor Search(IQueryFilter QueryFilter, bool bRecycling)
		{
			IntPtr ipCursor;
			// A null filter becomes a zero pointer; bRecycling is forwarded unchanged to the
			// native search.
			int hResult = IMapGraphics_Search(m_ip, QueryFilter == null ? IntPtr.Zero : QueryFilter.m_ip, bRecycling, out ipCursor);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			// The cursor is wrapped without the zero check used in SearchObjects.
			return GetInstance<IGraphicObjectCursor>(ipCursor);
		}

		#endregion

		#region Events

		/// <summary>
		/// This method is the target of the delegate handed to native code. It swallows every
		/// exception from subscribers so that none propagates back through the native caller.
		/// </summary>
		public void IRenderRequestEvents_OnRequestRendering()
		{
			try
			{
                // The null check covers the case where the last subscriber has just been removed
                // but the native callback is still in flight.
                if (OnRequestRenderingEvent != null) { OnRequestRenderingEvent(); }
			}
			catch
			{
			}
		}

        /// <summary>
        /// This private multicast event holds the managed subscribers. The public
        /// OnRequestRendering accessors add handlers to it and remove them from it, hiding the base
        /// class event of the same name.
        /// </summary>
        private event RenderRequestEvents.OnRequestRenderingEventHandler OnRequestRenderingEvent;

		///<summary>Occurs when render requests occur.</summary>
		public new event RenderRequestEvents.OnRequestRenderingEventHandler OnRequestRendering
		{
			add
			{
				OnRequestRenderingEvent += value;
				// Registration happens only on the first subscription. For example, adding
				// handlers A and then B creates and registers one delegate, and B only extends the
				// invocation list.
				if (m_fpOnRequestRendering == null)
				{
                    m_fpOnRequestRendering = new RenderRequestEvents.OnRequestRenderingEventHandler(IRenderRequestEvents_OnRequestRendering);
					Register_IRenderRequestEvents_OnRequestRendering(m_fpOnRequestRendering);
				}
			}
			remove
			{
				OnRequestRenderingEvent -= value;
				if (m_fpOnRequestRendering != null)
				{
					// This counts the handlers that are still attached; an empty event is null and
					// counts as 0. Removing A from {A, B} leaves 1, so the registration stays.
					// Removing B then leaves 0, which unregisters the callback.
					int i = OnRequestRenderingEvent == null ? 0 : OnRequestRenderingEvent.GetInvocationList().Length;
					if (i == 0)
					{
						Unregister_IRenderRequestEvents_OnRequestRendering(m_fpOnRequestRendering);
                        // Clearing the field lets a later subscription register a fresh callback.
                        m_fpOnRequestRendering = null;
					}
				}
			}
		}

		#endregion

        /// <summary>
        /// This field keeps the delegate passed to native code reachable, so the garbage collector
        /// cannot reclaim it while the library still holds its function pointer. Being non-null
        /// also marks that the callback is registered.
        /// </summary>
        private RenderRequestEvents.OnRequestRenderingEventHandler m_fpOnRequestRendering;

        /// <summary>
        /// The conversion goes through QueryInterface on the display object rather than a managed
        /// cast, because the two wrapper classes are unrelated .NET types.
        /// </summary>
        public static explicit operator IMapRenderEngine(IMapDisplay i)
        {
            return i.QueryInterface<IMapRenderEngine>();
        }

        /// <summary>
        /// As with the IMapDisplay conversion, the engine interface is obtained from the snapping
        /// environment through QueryInterface.
        /// </summary>
        public static explicit operator IMapRenderEngine(ISnappingEnvironment i)
        {
            return i.QueryInterface<IMapRenderEngine>();
        }

    }
}
