/*
 * Implements the members of a native coordinate transformation: a readable and writable name,
 * description and creation date, plus Transform, which runs a point through the native side in a
 * chosen direction. ITransformation derives from this class and inherits these members. Transform
 * marshals both coordinate arrays into native SAFEARRAYs and calls the native export. It then
 * copies the results back and frees the SAFEARRAYs before reporting any failure.
 */
using System.Runtime.InteropServices;
using System;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("1D712652-5087-486E-B906-34D318BC3F86")]
    public class _ITransformation : ComObject<ITransformation>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int ITransformation_put_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strName);
        [DllImport("SpatialReferences")]
        private static extern int ITransformation_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string sbstrName);
        [DllImport("SpatialReferences")]
        private static extern int ITransformation_put_Description(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strDescription);
        [DllImport("SpatialReferences")]
        private static extern int ITransformation_get_Description(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string bstrDescription);
        [DllImport("SpatialReferences")]
        private static extern int ITransformation_put_Created(IntPtr ipI, double dCreated);
        [DllImport("SpatialReferences")]
        private static extern int ITransformation_get_Created(IntPtr ipI, out double dCreated);
        [DllImport("SpatialReferences")]
        private static extern int ITransformation_Transform(IntPtr ipI, Int32 eDirection, IntPtr saInXYZ, IntPtr saOutXYZ);
        #endregion Imports

        #region Properties
        /// <summary>
        /// Returns or sets the name 
        /// </summary>
        public string Name
        {
            set
            {
                base.SetProperty(ITransformation_put_Name, value);
            }
            get
            {
                return base.GetProperty(ITransformation_get_Name);
            }
        }

        /// <summary>
        /// Returns or sets the Description 
        /// </summary>
        public string Description
        {
            set
            {
                base.SetProperty(ITransformation_put_Description, value);
            }
            get
            {
                return base.GetProperty(ITransformation_get_Description);
            }
        }

        /// <summary>
        /// Returns or sets the Created date 
        /// </summary>
        public System.DateTime Created
        {
            // The native side takes Created as a double OLE Automation date, so the setter
            // converts through ToOADate and the getter converts back through FromOADate.
            set
            {
                base.SetProperty(ITransformation_put_Created, DateTimeExtensions.ToOADate(value));
            }
            get
            {
                return DateTimeExtensions.FromOADate(base.GetProperty(ITransformation_get_Created));
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// This method transforms a point in or out
        /// </summary>
        public void Transform(alrinorTransformationDirection eDirection, double[] arrInXYZ, double[] arrOutXYZ)
        {
            // hr is declared outside try and starts at zero, a success code, because it is read
            // after the finally block and must be definitely assigned there.
            Int32 hr = 0;
            IntPtr saInXYZ = IntPtr.Zero;
            IntPtr saOutXYZ = IntPtr.Zero;
            try
            {
                // Both arrays are marshalled before the call, and the output array is passed as a
                // SAFEARRAY too so the native side can fill it. If marshalling the input throws,
                // saOutXYZ stays IntPtr.Zero and the finally block skips it.
                saInXYZ = SafeArray.Marshal(ref arrInXYZ);
                saOutXYZ = SafeArray.Marshal(ref arrOutXYZ);

                hr = ITransformation_Transform(this.m_ip, (Int32)eDirection, saInXYZ, saOutXYZ);

                // Results are read back into arrOutXYZ only on success, so a failed call copies
                // nothing back.
                if (hr >= 0)
                {
                    SafeArray.Marshal(ref saOutXYZ, ref arrOutXYZ);
                }
            }
            finally
            {
                // The IntPtr.Zero checks free only the SAFEARRAYs that were actually created,
                // whether the call succeeded, failed or an exception escaped.
                if (saInXYZ != IntPtr.Zero)
                {
                    SafeArray.Free(saInXYZ);
                }
                if (saOutXYZ != IntPtr.Zero)
                {
                    SafeArray.Free(saOutXYZ);
                }
            }

            // The failure is raised after the finally block, so both SAFEARRAYs are already
            // released when the COMException propagates.
            if (hr < 0)
            {
                throw new COMException("Method call failed", hr);
            }
        }

        #endregion Methods
    }
}
