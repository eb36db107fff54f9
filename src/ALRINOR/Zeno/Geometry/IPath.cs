using ALRINOR.Zeno;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    #region IPath

    /// <summary>
    /// Path-specific members added on top of the curve wrapper.
    /// </summary>
    [Guid("2A652D8D-E2FB-4276-B21D-BA6DEB45CBA4")]
    public class _IPath : _ICurve
    {
        /// <summary>
        /// This closes the path in place on the native object.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "IPath_Close")]
        private static extern Int32 IPath_Close(IntPtr ipI);

        /// <summary>
        /// [function] Close : void
        ///  
        /// Description: Sets the Path to be closed. It is just another method to set the last point as coinciding
        /// with the first point.
        /// 
        /// </summary>
        public void Close()
        {
            // Closing only marks the path so that its last point coincides with its first. Calling
            // it on a path that is already closed is left to the native side.
            int hr = IPath_Close(m_ip);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
        }

        /// <summary>
        /// The native side writes the flag through an out bool, which uses the default bool
        /// marshalling of the platform invoke layer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "IPath_IsClosed")]
        private static extern Int32 IPath_IsClosed(IntPtr ipI, out bool bClosed);

        /// <summary>
        /// [function] IsClosed : bool
        ///  
        /// Description: Returns whether the Path is marked as being closed.
        /// 
        /// </summary>
        public bool IsClosed()
        {
            // The flag starts as false, but it is returned only when the call succeeds, because a
            // negative HRESULT throws first.
            bool res = false;
            int hr = IPath_IsClosed(m_ip, out res);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
            return res;
        }
    }

    /// <summary>
    /// Public path type. The implicit conversions go only to the wider types (IGeometry,
    /// IGeometry2, ICurve). Every other direction is explicit because the target interface may not
    /// be supported.
    /// </summary>
    [Guid("40909D40-2CC4-4CA7-AE51-17519051235A")]
    public class IPath : _IPath
    {
        /// <summary>
        /// [conversion operator] IPath => IGeometry
        /// 
        /// Description: Implicitly convert the class IPath to IGeometry
        /// </summary>
        /// <param name="i">IPath instance</param>
        /// <returns>Converted IGeometry instance, or null if the operation is not supported</returns>
        public static implicit operator IGeometry(IPath i) { return i == null ? null : i.QueryInterface<IGeometry>(); }

        /// <summary>
        /// [conversion operator] IPath => IGeometry2
        /// 
        /// Description: Implicitly convert the class IPath to IGeometry2
        /// </summary>
        /// <param name="i">IPath instance</param>
        /// <returns>Converted IGeometry2 instance, or null if the operation is not supported</returns>
        public static implicit operator IGeometry2(IPath i) { return i == null ? null : i.QueryInterface<IGeometry2>(); }

        /// <summary>
        /// [conversion operator] IPath => ICurve
        /// 
        /// Description: Implicitly convert the class IPath to ICurve
        /// </summary>
        /// <param name="i">IPath instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(IPath i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] IGeometry => IPath
        /// 
        /// Description: Convert the interface IGeometry to IPath
        /// </summary>
        /// <param name="i">IGeometry instance</param>
        /// <returns>Converted IPath instance, or null if the operation is not supported</returns>
        public static explicit operator IPath(IGeometry i) { return i == null ? null : i.QueryInterface<IPath>(); }

        /// <summary>
        /// [conversion operator] IGeometry2 => IPath
        /// 
        /// Description: Convert the interface IGeometry2 to IPath
        /// </summary>
        /// <param name="i">IGeometry2 instance</param>
        /// <returns>Converted IPath instance, or null if the operation is not supported</returns>
        public static explicit operator IPath(IGeometry2 i) { return i == null ? null : i.QueryInterface<IPath>(); }

        /// <summary>
        /// [conversion operator] ICurve => IPath
        /// 
        /// Description: Convert the interface ICurve to IPath
        /// </summary>
        /// <param name="i">ICurve instance</param>
        /// <returns>Converted IPath instance, or null if the operation is not supported</returns>
        public static explicit operator IPath(ICurve i) { return i == null ? null : i.QueryInterface<IPath>(); }

        /// <summary>
        /// [conversion operator] IClone => IPath
        /// 
        /// Description: Convert the interface IClone to IPath
        /// </summary>
        /// <param name="i">IClone instance</param>
        /// <returns>Converted IPath instance, or null if the operation is not supported</returns>
        public static explicit operator IPath(IClone i) { return i == null ? null : i.QueryInterface<IPath>(); }

        /// <summary>
        /// [conversion operator] IPath => IClone
        /// 
        /// Description: Convert the interface IPath to IClone
        /// </summary>
        /// <param name="i">IPath instance</param>
        /// <returns>Converted IClone instance, or null if the operation is not supported</returns>
        public static explicit operator IClone(IPath i) { return i == null ? null : i.QueryInterface<IClone>(); }

        /// <summary>
        /// [conversion operator] ITransform => IPath
        /// 
        /// Description: Convert the interface ITransform to IPath
        /// </summary>
        /// <param name="i">ITransform instance</param>
        /// <returns>Converted IPath instance, or null if the operation is not supported</returns>
        public static explicit operator IPath(ITransform i) { return i == null ? null : i.QueryInterface<IPath>(); }

        /// <summary>
        /// [conversion operator] IPath => ITransform
        /// 
        /// Description: Convert the interface IPath to ITransform
        /// </summary>
        /// <param name="i">IPath instance</param>
        /// <returns>Converted ITransform instance, or null if the operation is not supported</returns>
        public static explicit operator ITransform(IPath i) { return i == null ? null : i.QueryInterface<ITransform>(); }

        /// <summary>
        /// [conversion operator] IPointCollection => IPath
        /// 
        /// Description: Convert the interface IPointCollection to IPath
        /// </summary>
        /// <param name="i">IPointCollection instance</param>
        /// <returns>Converted IPath instance, or null if the operation is not supported</returns>
        public static explicit operator IPath(IPointCollection i) { return i == null ? null : i.QueryInterface<IPath>(); }

        /// <summary>
        /// [conversion operator] IPath => IPointCollection
        /// 
        /// Description: Convert the interface IPath to IPointCollection
        /// </summary>
        /// <param name="i">IPath instance</param>
        /// <returns>Converted IPointCollection instance, or null if the operation is not supported</returns>
        public static explicit operator IPointCollection(IPath i) { return i == null ? null : i.QueryInterface<IPointCollection>(); }

        /// <summary>
        /// [conversion operator] ISegmentCollection => IPath
        /// 
        /// Description: Convert the interface ISegmentCollection to IPath
        /// </summary>
        /// <param name="i">ISegmentCollection instance</param>
        /// <returns>Converted IPath instance, or null if the operation is not supported</returns>
        public static explicit operator IPath(ISegmentCollection i) { return i == null ? null : i.QueryInterface<IPath>(); }

        /// <summary>
        /// [conversion operator] IPath => ISegmentCollection
        /// 
        /// Description: Convert the interface IPath to ISegmentCollection
        /// </summary>
        /// <param name="i">IPath instance</param>
        /// <returns>Converted ISegmentCollection instance, or null if the operation is not supported</returns>
        public static explicit operator ISegmentCollection(IPath i) { return i == null ? null : i.QueryInterface<ISegmentCollection>(); }
    }

    #endregion
}
