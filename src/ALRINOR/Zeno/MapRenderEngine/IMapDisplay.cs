using System;
using System.Linq;
using System.Runtime.InteropServices;
using ALRINOR;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.MapRenderEngine
{
	/// <summary>
	/// Device rectangle
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		/// <summary>
		/// Field order and the sequential layout must match the native rectangle: four 32-bit ints
		/// in this order. DeviceFrame and SetDeviceFrame copy it as raw memory.
		/// </summary>
		public int Left;        // x position of upper-left corner
		public int Top;         // y position of upper-left corner
		public int Right;       // x position of lower-right corner
		public int Bottom;      // y position of lower-right corner

		public RECT(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	/// <summary>
	/// Interface to communicate with the current geometry of the map
	/// </summary>
	[GuidAttribute("336648C0-6A09-476C-9D78-167D93670F0D")]
	public class IMapDisplay : ComObject<IMapDisplay>
	{
		/// <summary>
		/// Every import returns an HRESULT. Only negative values count as failure; zero and
		/// positive success codes are ignored by the wrappers below.
		/// </summary>
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_get_Scale(IntPtr ipI, out double dScale);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_get_Rotation(IntPtr ipI, out double dRotation);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_get_Extent(IntPtr ipI, out IntPtr ipExtent);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_get_DeviceFrame(IntPtr ipI, out IntPtr ipFrame);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_get_Position(IntPtr ipI, out IntPtr ipPos);

		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_Pan(IntPtr ipI, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeConst = 2)] double[] arrDeltaXY);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_Zoom(IntPtr ipI, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeConst = 2)] double[] Pt, double dFactor);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_Rotate(IntPtr ipI, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeConst = 2)] double[] Pt, double dRotation);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_SetScale(IntPtr ipI, double dScale, int nAnimationTime);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_SetRotation(IntPtr ipI, double dRotation, int nAnimationTime);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_SetPosition(IntPtr ipI, IntPtr ipPos, int nAnimationTime);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_SetPositionEx(IntPtr ipI, IntPtr ipPos, double dScale, int nAnimationTime);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_SetExtent(IntPtr ipI, IntPtr ipExtent, int nAnimationTime);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_SetDeviceFrame(IntPtr ipI, IntPtr ipFrame);

		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_ToMapPoint(IntPtr ipI, int x, int y, out IntPtr ipPos);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_FromMapPoint(IntPtr ipI, IntPtr ipPos, out int x, out int y);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_ToMapDistance(IntPtr ipI, double dDeviceDistance, out double dMapDistance);
		[DllImport("RenderEngine")]
		private static extern int IMapDisplay_FromMapDistance(IntPtr ipI, double dMapDistance, out double dDeviceDistance);

		/// <summary>
		/// Determines the map scale, i.e. the number of map units that must be moved
		/// so that the map on the screen is moved by 1 pixel.
		/// </summary>
		public double Scale
		{
			get
			{
				// Scale is map units per pixel, so at a scale of 0.5 a pan of 100 pixels moves the
				// map by 50 units.
				return GetProperty(IMapDisplay_get_Scale);
			}
		}

		/// <summary>
		/// Rotation angle of the map (in degrees)
		/// </summary>
		public double Rotation
		{
			get
			{
				return GetProperty(IMapDisplay_get_Rotation);
			}
		}

		/// <summary>
		/// The envelope that describes the extent of the map
		/// </summary>
		public IEnvelope Extent
		{
			get
			{
				return GetProperty<IEnvelope>(IMapDisplay_get_Extent);
			}
		}

		/// <summary>
		/// Position in the map that is mapped onto the devices origin
		/// </summary>
		public IPoint Position
		{
			get
			{
				return GetProperty<IPoint>(IMapDisplay_get_Position);
			}
		}

		/// <summary>
		/// The rectangle in the display device in which the map is rendered
		/// </summary>
		public RECT DeviceFrame
		{
			get
			{
				// The native getter returns a pointer to a RECT, not the struct itself.
				IntPtr ipDeviceFrame;
				int hResult = IMapDisplay_get_DeviceFrame(m_ip, out ipDeviceFrame);
				if (hResult < 0)
				{
					throw new COMException("Failed to call method.", hResult);
				}
				// RECT is a value type, so the caller receives a copy. Editing its fields does not
				// move the frame; use SetDeviceFrame for that.
				return (RECT)Marshal.PtrToStructure(ipDeviceFrame, typeof(RECT));
			}
		}

		/// <summary>
		/// Pans the map by the specified x- and y-difference in display-coordinates.
		/// </summary>
		public void Pan(double[] arrDeltaXY)
		{
			int hResult = IMapDisplay_Pan(m_ip, arrDeltaXY);
			if (hResult < 0)
			{
				throw new System.Runtime.InteropServices.COMException("Method call failed", hResult);
			}
		}

		/// <summary>
		/// Zooms the map by a multiplicative factor at the specified map position
		/// </summary>
		public void Zoom(double[] Pt, double dFactor)
		{
			int hResult = IMapDisplay_Zoom(m_ip, Pt, dFactor);
			if (hResult < 0)
			{
				throw new System.Runtime.InteropServices.COMException("Method call failed", hResult);
			}
		}

		/// <summary>
		/// Rotates the map by a specified angle about a map-position
		/// </summary>
		public void Rotate(double[] Pt, double dRotation)
		{
			int hResult = IMapDisplay_Rotate(m_ip, Pt, dRotation);
			if (hResult < 0)
			{
				throw new System.Runtime.InteropServices.COMException("Method call failed", hResult);
			}
		}

		/// <summary>
		/// Sets the map scale
		/// </summary>
		public void SetScale(double dScale, int nAnimationTime)
		{
			int hResult = IMapDisplay_SetScale(m_ip, dScale, nAnimationTime);
			if (hResult < 0)
			{
				throw new System.Runtime.InteropServices.COMException("Method call failed", hResult);
			}
		}

		/// <summary>
		/// Sets the rotation angle of the map
		/// </summary>
		public void SetRotation(double dRotation, int nAnimationTime)
		{
			int hResult = IMapDisplay_SetRotation(m_ip, dRotation, nAnimationTime);
			if (hResult < 0)
			{
				throw new System.Runtime.InteropServices.COMException("Method call failed", hResult);
			}
		}

		/// <summary>
		/// Sets the position in the map that is mapped onto the device
		/// </summary>
		public void SetPosition(IPoint Pos, int nAnimationTime)
		{
			// Pos must not be null, because dereferencing Pos.m_ip throws NullReferenceException
			// before the native call. SetExtent and FromMapPoint follow the same rule.
			int hResult = IMapDisplay_SetPosition(m_ip, Pos.m_ip, nAnimationTime);
			if (hResult < 0)
			{
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hResult);
			}
		}

		/// <summary>
		/// Sets the position of the map and at the same time the scale so
		/// that a grid with the specified point as center is mapped to the device
		/// and in the entire device frame with the specified scale
		/// </summary>
		public void SetPositionEx(IPoint Pos, double dScale, int nAnimationTime)
		{
			// Unlike SetPosition, a null Pos is accepted here and passed on as a null pointer.
			int hResult = IMapDisplay_SetPositionEx(m_ip, Pos == null ? IntPtr.Zero : Pos.m_ip, dScale, nAnimationTime);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		/// <summary>
		/// Sets the map position and scale so, that the whole envelope is mapped onto the device frame,
		/// and centered within the device frame
		/// </summary>
		public void SetExtent(IEnvelope Extent, int nAnimationTime)
		{
			int hResult = IMapDisplay_SetExtent(m_ip, Extent.m_ip, nAnimationTime);
			if (hResult < 0)
			{
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hResult);
			}
		}

		/// <summary>
		/// The rectangle in the display device in which the map is rendered
		/// </summary>
		public void SetDeviceFrame(RECT rc)
		{
			// Starting at Zero lets the finally block tell whether the allocation happened.
			IntPtr p = IntPtr.Zero;
			try
			{
				// The native side takes the frame by pointer, so the RECT is first copied into a
				// 16-byte unmanaged block.
				p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
				Marshal.StructureToPtr(rc, p, true);
				int hResult = IMapDisplay_SetDeviceFrame(m_ip, p);
				if (hResult < 0)
				{
					throw new COMException("Failed to call method.", hResult);
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (p != IntPtr.Zero)
				{
					// The block is freed as soon as the call returns, so the native side may read
					// the rectangle only during the call and must keep its own copy.
					Marshal.FreeHGlobal(p);
				}
			}
		}

		/// <summary>
		/// Coverts a point from device coordinates to a point in map-coordinates
		/// </summary>
		public IPoint ToMapPoint(int x, int y)
		{
			IntPtr ipPos;
			int hResult = IMapDisplay_ToMapPoint(m_ip, x, y, out ipPos);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			return GetInstance<IPoint>(ipPos);
		}

		/// <summary>
        /// Coverts a point from map-coordinates to a point in device coordinates
		/// </summary>
		public void FromMapPoint(IPoint mapPos, out int x, out int y)
		{
			int hResult = IMapDisplay_FromMapPoint(m_ip, mapPos.m_ip, out x, out y);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
		}

		/// <summary>
		/// Converts a distance measured in device coordinates into a (map-)distance
		/// </summary>
		public double ToMapDistance(double dDeviceDistance)
		{
			double dMapDistance = double.NaN;
			int hResult = IMapDisplay_ToMapDistance(m_ip, dDeviceDistance, out dMapDistance);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			return dMapDistance;
		}

		/// <summary>
		/// Converts a distance measured in map-coordinates into a distance in device coordinates
		/// </summary>
		public double FromMapDistance(double dMapDistance)
		{
			double dDeviceDistance = double.NaN;
			int hResult = IMapDisplay_FromMapDistance(m_ip, dMapDistance, out dDeviceDistance);
			if (hResult < 0)
			{
				throw new COMException("Failed to call method.", hResult);
			}
			return dDeviceDistance;
		}

        ///<summary>Supports casting from IMapRenderEngine.</summary>
        public static explicit operator IMapDisplay(IMapRenderEngine i)
        {
            // Goes through QueryInterface on the wrapped native object, so it works only when that
            // object also exposes IMapDisplay. A null i throws NullReferenceException.
            return i.QueryInterface<IMapDisplay>();
        }

        ///<summary>Supports casting from ISnappingEnvironment.</summary>
        public static explicit operator IMapDisplay(ISnappingEnvironment i)
        {
            return i.QueryInterface<IMapDisplay>();
        }
	}
}
