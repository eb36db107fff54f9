/*
 * Exposes the positional accuracy of a native geometry object as standard deviations in X, Y and
 * Z, plus combined 2D and 3D values. Each property routes its getter and setter through the shared
 * GetProperty and SetProperty helpers, passing them the matching imported native function. The
 * three axis values can also be read or written together in one native call. Explicit casts move
 * between this wrapper and the IGeometry and IPoint wrappers through QueryInterface, and keep null
 * as null.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Geometry
{
	[Guid("12A46E83-4887-477F-B51D-2037DE434828")]
	public class IPositionQuality : ComObject<IPositionQuality>
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_put_StdDevX(IntPtr ipI, double dStdDevX);

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_get_StdDevX(IntPtr ipI, out double dStdDevX);

		public double StdDevX 
		{
			// GetProperty receives the imported getter as a delegate and SetProperty receives the
			// imported setter, so every property here follows the same pattern of one extern pair
			// and two accessor lines.
			get { return GetProperty(IPositionQuality_get_StdDevX); }
			set { SetProperty(IPositionQuality_put_StdDevX, value); }
		}
			
		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_put_StdDevY(IntPtr ipI, double dStdDevY);

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_get_StdDevY(IntPtr ipI, out double dStdDevY);

		public double StdDevY 
		{
			get { return GetProperty(IPositionQuality_get_StdDevY); }
			set { SetProperty(IPositionQuality_put_StdDevY, value); }
		}
			
		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_put_StdDevZ(IntPtr ipI, double dStdDevZ);

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_get_StdDevZ(IntPtr ipI, out double dStdDevZ);

		public double StdDevZ 
		{
			get { return GetProperty(IPositionQuality_get_StdDevZ); }
			set { SetProperty(IPositionQuality_put_StdDevZ, value); }
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_put_StdDev2D(IntPtr ipI, double dStdDev2D);

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_get_StdDev2D(IntPtr ipI, out double dStdDev2D);

		public double StdDev2D 
		{
			get { return GetProperty(IPositionQuality_get_StdDev2D); }
			set { SetProperty(IPositionQuality_put_StdDev2D, value); }
		}
			
		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_put_StdDev3D(IntPtr ipI, double dStdDev3D);

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_get_StdDev3D(IntPtr ipI, out double dStdDev3D);

		public double StdDev3D 
		{
			get { return GetProperty(IPositionQuality_get_StdDev3D); }
			set { SetProperty(IPositionQuality_put_StdDev3D, value); }
		}
			
		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_SetStandardDeviations(IntPtr ipI, double dStdDevX, double dStdDevY, double dStdDevZ);

		/// <summary>
		/// Writes all three axis values in one native call instead of three separate property
		/// writes; a negative status throws COMException.
		/// </summary>
		public void SetStandardDeviations(double dStdDevX, double dStdDevY, double dStdDevZ)
		{
			int result = IPositionQuality_SetStandardDeviations(m_ip, dStdDevX, dStdDevY, dStdDevZ);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
		}
			
		[DllImport(DllImportConstants.dllFileName)]
		static extern int IPositionQuality_GetStandardDeviations(IntPtr ipI, out double dStdDevX, out double dStdDevY, out double dStdDevZ);

		/// <summary>
		/// Reads the three axis values in one native call; a negative status throws COMException,
		/// so callers get the values only when the call succeeds.
		/// </summary>
		public void GetStandardDeviations(out double dStdDevX, out double dStdDevY, out double dStdDevZ)
		{
			int result = IPositionQuality_GetStandardDeviations(m_ip, out dStdDevX, out dStdDevY, out dStdDevZ);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
		}

		#region Casting
		public static explicit operator IPositionQuality(IGeometry i)
		{
			if (i != null)
			{
				return i.QueryInterface<IPositionQuality>();
			}
			return null; 
		}

		/// <summary>
		/// The casts work in both directions, to and from IGeometry and IPoint, and each returns
		/// null for null input.
		/// </summary>
		public static explicit operator IGeometry(IPositionQuality i)
		{
			if (i != null)
			{
				return i.QueryInterface<IGeometry>();
			}
			return null; 
		}

		public static explicit operator IPositionQuality(IPoint i)
		{
			if (i != null)
			{
				return i.QueryInterface<IPositionQuality>();
			}
			return null; 
		}

		public static explicit operator IPoint(IPositionQuality i)
		{
			if (i != null)
			{
				return i.QueryInterface<IPoint>();
			}
			return null; 
		}
		#endregion
	}
}
