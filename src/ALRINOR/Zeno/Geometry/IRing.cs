using ALRINOR.Zeno;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    #region IRing

    /// <summary>
    /// Ring-specific members added on top of the curve wrapper.
    /// </summary>
    [Guid("CCCE6288-5C3C-49F1-B12B-1F9D0FE387B5")]
    public class _IRing : _ICurve
    {
        /// <summary>
        /// The export is a put-only setter. The current state is read back through IsOutside()
        /// instead.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "IRing_put_Outside")]
        private static extern Int32 IRing_put_Outside(IntPtr ipI, bool bOutside);

        /// <summary>
        /// [property] Outside : bool
        ///  
        /// Description: Sets whether the Ring is outside (TRUE) or inside (FALSE)
        /// </summary>
        public bool Outside
        {
            // The property has a setter only. Reading it is a compile error, so use IsOutside() to
            // get the value.
            set { SetProperty(IRing_put_Outside, value); }
        }

        /// <summary>
        /// The native side writes the Boundary pointer through an out parameter, and GetProperty
        /// wraps it as an IPath.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "IRing_get_Boundary")]
        private static extern Int32 IRing_get_Boundary(IntPtr ipI, out IntPtr Boundary);

        /// <summary>
        /// [property] Boundary : IPath
        ///  
        /// Description: Indicates the path which delimites the area of the Ring's containing surface.
        /// 
        /// </summary>
        public IPath Boundary
        {
            // This returns a wrapper around the path the native side hands back.
            get { return GetProperty<IPath>(IRing_get_Boundary); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "IRing_IsOutside")]
        private static extern Int32 IRing_IsOutside(IntPtr ipI, out bool bOutside);

        /// <summary>
        /// [function] IsOutside : bool
        ///  
        /// Description: Returns the status of the Ring: Outside (TRUE) or Inside (FALSE)
        /// 
        /// </summary>
        public bool IsOutside()
        {
            // The value is meaningful only when the call succeeds, because a negative HRESULT
            // throws before the flag is returned.
            bool bOutside;
            int hr = IRing_IsOutside(m_ip, out bOutside);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
            return bOutside;
        }

        /// <summary>
        /// Orientation is reported as a bool (true means clockwise). Calling ReverseOrientation
        /// flips it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "IRing_IsClockwise")]
        private static extern Int32 IRing_IsClockwise(IntPtr ipI, out bool bClockwise);

        /// <summary>
        /// [function] IsClockwise : bool
        ///  
        /// Description: Returns the orientation of the ring (TRUE=Clockwise, FALSE=Counter clockwise)
        /// 
        /// </summary>
        public bool IsClockwise()
        {
            // The flag is returned only after the HRESULT check passes.
            bool bClockwise;
            int hr = IRing_IsClockwise(m_ip, out bClockwise);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
            return bClockwise;
        }
    }

    /// <summary>
    /// Public ring type. Its conversions reach the area, relational, point and segment collection
    /// interfaces. The cross-interface ones are explicit because support depends on the native
    /// object.
    /// </summary>
    [Guid("54D84C70-445D-4937-B17D-04E615AFA85F")]
    public class IRing : _IRing
    {
        /// <summary>
        /// [conversion operator] IRing => IGeometry
        /// 
        /// Description: Implicitly convert the class IRing to IGeometry
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted IGeometry instance, or null if the operation is not supported</returns>
        public static implicit operator IGeometry(IRing i) { return i == null ? null : i.QueryInterface<IGeometry>(); }

        /// <summary>
        /// [conversion operator] IRing => IGeometry2
        /// 
        /// Description: Implicitly convert the class IRing to IGeometry2
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted IGeometry2 instance, or null if the operation is not supported</returns>
        public static implicit operator IGeometry2(IRing i) { return i == null ? null : i.QueryInterface<IGeometry2>(); }

        /// <summary>
        /// [conversion operator] IRing => ICurve
        /// 
        /// Description: Implicitly convert the class IRing to ICurve
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(IRing i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] IGeometry => IRing
        /// 
        /// Description: Convert the interface IGeometry to IRing
        /// </summary>
        /// <param name="i">IGeometry instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(IGeometry i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IGeometry2 => IRing
        /// 
        /// Description: Convert the interface IGeometry2 to IRing
        /// </summary>
        /// <param name="i">IGeometry2 instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(IGeometry2 i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] ICurve => IRing
        /// 
        /// Description: Convert the interface ICurve to IRing
        /// </summary>
        /// <param name="i">ICurve instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(ICurve i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IClone => IRing
        /// 
        /// Description: Convert the interface IClone to IRing
        /// </summary>
        /// <param name="i">IClone instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(IClone i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IRing => IClone
        /// 
        /// Description: Convert the interface IRing to IClone
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted IClone instance, or null if the operation is not supported</returns>
        public static explicit operator IClone(IRing i) { return i == null ? null : i.QueryInterface<IClone>(); }

        /// <summary>
        /// [conversion operator] IArea => IRing
        /// 
        /// Description: Convert the interface IArea to IRing
        /// </summary>
        /// <param name="i">IArea instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(IArea i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IRing => IArea
        /// 
        /// Description: Convert the interface IRing to IArea
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted IArea instance, or null if the operation is not supported</returns>
        public static explicit operator IArea(IRing i) { return i == null ? null : i.QueryInterface<IArea>(); }

        /// <summary>
        /// [conversion operator] ITransform => IRing
        /// 
        /// Description: Convert the interface ITransform to IRing
        /// </summary>
        /// <param name="i">ITransform instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(ITransform i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IRing => ITransform
        /// 
        /// Description: Convert the interface IRing to ITransform
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted ITransform instance, or null if the operation is not supported</returns>
        public static explicit operator ITransform(IRing i) { return i == null ? null : i.QueryInterface<ITransform>(); }

        /// <summary>
        /// [conversion operator] IPointCollection => IRing
        /// 
        /// Description: Convert the interface IPointCollection to IRing
        /// </summary>
        /// <param name="i">IPointCollection instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(IPointCollection i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IRing => IPointCollection
        /// 
        /// Description: Convert the interface IRing to IPointCollection
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted IPointCollection instance, or null if the operation is not supported</returns>
        public static explicit operator IPointCollection(IRing i) { return i == null ? null : i.QueryInterface<IPointCollection>(); }

        /// <summary>
        /// [conversion operator] ISegmentCollection => IRing
        /// 
        /// Description: Convert the interface ISegmentCollection to IRing
        /// </summary>
        /// <param name="i">ISegmentCollection instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(ISegmentCollection i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IRing => ISegmentCollection
        /// 
        /// Description: Convert the interface IRing to ISegmentCollection
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted ISegmentCollection instance, or null if the operation is not supported</returns>
        public static explicit operator ISegmentCollection(IRing i) { return i == null ? null : i.QueryInterface<ISegmentCollection>(); }

        /// <summary>
        /// [conversion operator] IRelationalOperator => IRing
        /// 
        /// Description: Convert the interface IRelationalOperator to IRing
        /// </summary>
        /// <param name="i">IRelationalOperator instance</param>
        /// <returns>Converted IRing instance, or null if the operation is not supported</returns>
        public static explicit operator IRing(IRelationalOperator i) { return i == null ? null : i.QueryInterface<IRing>(); }

        /// <summary>
        /// [conversion operator] IRing => IRelationalOperator
        /// 
        /// Description: Convert the interface IRing to IRelationalOperator
        /// </summary>
        /// <param name="i">IRing instance</param>
        /// <returns>Converted IRelationalOperator instance, or null if the operation is not supported</returns>
        public static explicit operator IRelationalOperator(IRing i) { return i == null ? null : i.QueryInterface<IRelationalOperator>(); }
    }

    #endregion
}
