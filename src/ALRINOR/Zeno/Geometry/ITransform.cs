using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	#region COM APIs for interface ITransform

	[GuidAttribute("319036C0-0FCC-49D4-A66D-A021AEFA84C0")]
	public class ITransform : ComObject<ITransform>
	{
		/// <summary>
		/// Rotates the specified geometry.
		/// </summary>
		[DllImport("Geometry", EntryPoint="ITransform_Rotate")]
		static extern int ITransform_Rotate(IntPtr ipI, IntPtr ipPt, double dAngle);

		/// <summary>
		/// Rotates the specified geometry.
		/// </summary>
		/// <param name="Pt" cref="IPoint">IPoint</param>
		/// <param name="dAngle" cref="double">double</param>
		public void Rotate(IPoint Pt,double dAngle)
		{
			// A null Pt is sent as IntPtr.Zero instead of throwing, so the engine decides what a
			// missing pivot point means. The angle is passed unchanged with no unit conversion.
			int hr = ITransform_Rotate((IntPtr)m_ip,Pt is null ? IntPtr.Zero : (IntPtr)Pt.m_ip,dAngle);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}
		
		/// <summary>
		/// Scales an existing geometry.
		/// </summary>
		[DllImport("Geometry", EntryPoint="ITransform_Scale")]
		static extern int ITransform_Scale(IntPtr ipI, IntPtr ipPt, double dScaleX, double dScaleY);
		
		/// <summary>
		/// Scales an existing geometry.
		/// </summary>
		/// <param name="Pt" cref="IPoint">IPoint</param>
		/// <param name="dScaleX" cref="double">double</param>
		/// <param name="dScaleY" cref="double">double</param>
		public void Scale(IPoint Pt,double dScaleX,double dScaleY)
		{
			// As with Rotate, a null origin point becomes IntPtr.Zero. The X and Y factors are
			// independent, so for example 2 and 1 doubles widths only.
			int hr = ITransform_Scale((IntPtr)m_ip,Pt is null ? IntPtr.Zero : (IntPtr)Pt.m_ip,dScaleX,dScaleY);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}
		
		/// <summary>
		/// Moves an existing geometry by shifting the x,y values of the geometry's points.
		/// </summary>
		[DllImport("Geometry", EntryPoint="ITransform_Move")]
		static extern int ITransform_Move(IntPtr ipI, double dDeltaX, double dDeltaY);
		
		/// <summary>
		/// Moves an existing geometry by shifting the x,y values of the geometry's points.
		/// </summary>
		/// <param name="dDeltaX" cref="double">double</param>
		/// <param name="dDeltaY" cref="double">double</param>
		public void Move(double dDeltaX,double dDeltaY)
		{
			// The geometry is shifted in place by the given deltas; for example 10 and -5 move
			// each point 10 along x and 5 back along y.
			int hr = ITransform_Move((IntPtr)m_ip,dDeltaX,dDeltaY);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		/// <summary>
		/// Performs a complex transform on an existing geometry.
		/// </summary>
		[DllImport("Geometry", EntryPoint="ITransform_Transform")]
		static extern int ITransform_Transform(IntPtr ipI, SpatialReferences.alrinorTransformationDirection eDirection, IntPtr ipTransformation);
		
		/// <summary>
		/// Performs a complex transform on an existing geometry.
		/// </summary>
		/// <param name="eDirection" cref="SpatialReferences.alrinorTransformationDirection">SpatialReferences.alrinorTransformationDirection</param>
		/// <param name="Transformation" cref="SpatialReferences.ITransformation">SpatialReferences.ITransformation</param>
		public void Transform(SpatialReferences.alrinorTransformationDirection eDirection,SpatialReferences.ITransformation Transformation)
		{
			// A null Transformation is passed as IntPtr.Zero rather than rejected; eDirection is
			// marshalled as the enum's underlying integer.
			int hr = ITransform_Transform((IntPtr)m_ip,eDirection,Transformation is null ? IntPtr.Zero : (IntPtr)Transformation.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		/// <summary>
		/// Null maps to null; otherwise the source must support transformation at run time or the
		/// query fails.
		/// </summary>
		public static explicit operator ITransform(IGeometry i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}

		public static explicit operator ITransform(IPoint i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}

		public static explicit operator ITransform(IEnvelope i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}

		public static explicit operator ITransform(IPolyline i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}

		public static explicit operator ITransform(IPolygon i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}

		public static explicit operator ITransform(ISegment i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}

		public static explicit operator ITransform(IStraightLine i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}

		public static explicit operator ITransform(ICircularArc i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ITransform>();
		}
	}

	#endregion COM APIs for interface ITransform
} // namespace ALRINOR.Zeno.Geometry
