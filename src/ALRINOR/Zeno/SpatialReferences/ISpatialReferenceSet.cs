using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
    /// <summary>
    /// Interface ISpatialReferenceSet - provides access to several methods and properties  to control spatial  reference sets.
    /// <see cref="T:ALRINOR.Zeno.SpatialReferences.ISpatialReferenceSet"> ISpatialReferenceSet</see> contains a set of spatial references.
    /// The Spatial reference are represented by the <see cref="T:ALRINOR.Zeno.SpatialReferences.ISpatialReference"></see> interface.
    /// A spatial reference set can also contain nested sets of spatial reference sets.
    /// Spatial References can have one of the following datum types:
    ///     Local – for local site calibrations and on board points
    ///     Grid – for spatial references that require a grid interpolation between a pair of grids when computing the transformation between two datums
    ///     Geoid – for vertical coordinates
    ///     WGS 84 (World Geodetic System 1984) – for global positioning measurements
    /// 
    /// All datums contain parameters that are passed to the underlying transform code when performing coordinate transformations.
    /// There are various parameters depending on the datum.
    /// WGS84 for instance has a set folder seven parameters that are passed to the transformation code.
    /// 
    /// For a projected spatial reference to describe a valid conversion between grid and ground coordinates a datum has to be specified.
    /// 
    /// 
    /// </summary>
    [Guid("50FDF99B-AF59-4D66-8759-8450CE8BD5B8")]
    public class ISpatialReferenceSet :
    ComObject<ISpatialReferenceSet>
    {
        #region InnerUsing
        // Import of Name property (read access)
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out String strName);

        // Import of Path property (read access)
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_get_Path(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out String strPath);

        // Import of ParentSet property (read access)
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_get_ParentSet(IntPtr ipI, out IntPtr ipSet);

        // Import of IsEmpty method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_IsEmpty(IntPtr ipI, out bool bIsEmpty);

        // Import of GetSubSets method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_GetSubSets(IntPtr ipI, out IntPtr ipSets);

        // Import of GetSubSetByName method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_GetSubSetByName(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strName, out IntPtr ipSet);

        // Import of CreateSubSet method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_CreateSubSet(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strName, out IntPtr ipSet);

        // Import of RenameSubSet method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_RenameSubSet(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strOldName, [MarshalAs(UnmanagedType.BStr)] String strNewName);

        // Import of DeleteSubSet method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_DeleteSubSet(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strName);

        // Import of DeleteAllSubSets method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_DeleteAllSubSets(IntPtr ipI);

        // Import of GetSpatialReferences method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_GetSpatialReferences(IntPtr ipI, out IntPtr ipNames);

        // Import of GetSpatialReferenceByName method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_GetSpatialReferenceByName(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strName, out IntPtr ipSpatialRef);

        // Import of SaveSpatialReference method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_SaveSpatialReference(IntPtr ipI, IntPtr ipSpatialRef);

        // Import of DeleteSpatialReference method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_DeleteSpatialReference(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strName);

        // Import of DeleteAllSpatialReferences method
        [DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ISpatialReferenceSet_DeleteAllSpatialReferences(IntPtr ipI);
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Name of the Spatialreference set
        /// </summary>
        public String Name
        {
            // Only the set's own name; Path gives the full location in the hierarchy.
            get { return GetProperty(new dlgGetStringProperty(ISpatialReferenceSet_get_Name)); }
        }
        /// <summary>
        /// Gets the Path of the Spatialreference set. The path is a concatenation of every name above the set in the hierarchical datatstructure, seperate with: “/”
        /// </summary>
        public String Path
        {
            // The path joins every name above the set with "/", so renaming a parent set changes
            // the Path of all sets below it.
            get { return GetProperty(new dlgGetStringProperty(ISpatialReferenceSet_get_Path)); }
        }
        /// <summary>
        /// Gets the Parentset of of the Spatialreference set
        /// </summary>
        public ISpatialReferenceSet ParentSet
        {
            // The root set may have no parent; what GetProperty returns for a null native pointer
            // decides whether this is null.
            get { return GetProperty<ISpatialReferenceSet>(new dlgGetInterfaceProperty(ISpatialReferenceSet_get_ParentSet)); }
        }

        #endregion

        #region Methods


        /// <summary>
        /// Creates a specified subset.
        /// </summary>
        /// <remarks>Two different datasets must not have the same names.
        /// It needs to be to register once the such created datset is ready to use.
        /// the dataset create will be registered instantly if the current dataset itself is registered.</remarks>
        /// <param name="Name">The name of Spatial reference set</param>
        /// <returns>A new Spatial reference set</returns>
        public ISpatialReferenceSet CreateSubSet(String Name)
        {
            IntPtr ip;

            // Duplicate names among sets are not allowed, and a clash is expected to come back as
            // a negative HRESULT.
            Int32 hr = ISpatialReferenceSet_CreateSubSet(m_ip, Name, out ip);

            if (hr < 0)
            {
                // On failure no wrapper is created for the out pointer.
                throw new COMException("Failed to call method.", hr);
            }


            // The new subset is registered at once only if this set is registered; otherwise it
            // must be registered before use.
            return GetInstance<ISpatialReferenceSet>(ip);
        }
        /// <summary>
        /// Deletes all spatial references of a dataset.
        /// </summary>
        public void DeleteAllSpatialReferences()
        {
            // Removes only the spatial references held directly by this set; subsets are left
            // alone.
            int hr = ISpatialReferenceSet_DeleteAllSpatialReferences(m_ip);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

        /// <summary> 
        /// Deletes all subsets of a set.
        /// ! Attention: any spatial reference stored in these sets are deleted too!
        /// </summary>
        public void DeleteAllSubSets()
        {
            // Spatial references inside the deleted subsets are lost as well, so this is broader
            // than DeleteAllSpatialReferences.
            Int32 hr = ISpatialReferenceSet_DeleteAllSubSets(m_ip);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }


        /// <summary>
        /// Deletes the spatial reference with the given name from the set.
        /// </summary>
        /// <param name="Name">The name of Spatial reference</param>
        public void DeleteSpatialReference(String Name)
        {
            // An unknown name is reported by the native side as a negative HRESULT, which becomes
            // a COMException.
            Int32 hr = ISpatialReferenceSet_DeleteSpatialReference(m_ip, Name);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }



        /// <summary>
        /// Deletes a subset with a certain name.
        /// ! Attention: any spatial reference stored in the subset are deleted too!
        /// </summary>
        /// <param name="Name">The name of Spatial reference set</param>
        public void DeleteSubSet(String Name)
        {
            // Deleting a subset also deletes every spatial reference stored in it.
            Int32 hr = ISpatialReferenceSet_DeleteSubSet(m_ip, Name);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

        /// <summary>
        /// Gets the Spatial reference with the given name from the dataset.
        /// </summary>
        /// <param name="Name">The name of Spatial reference</param>
        /// <returns>A Spatial reference with the given name </returns>
        public ISpatialReference GetSpatialReferenceByName(String Name)
        {
            IntPtr ip;

            // Lookup is by name within this set only; nested subsets are reached through
            // GetSubSetByName.
            Int32 hr = ISpatialReferenceSet_GetSpatialReferenceByName(m_ip, Name, out ip);

            if (hr < 0)
            {
                // A missing name throws here rather than returning null.
                throw new COMException("Failed to call method.", hr);
            }


            // Each call wraps a fresh native pointer, so two lookups of the same name yield
            // separate wrapper objects.
            return GetInstance<ISpatialReference>(ip);
        }
        
        /// <summary>
        /// Gets all spatial references contained in this specific dataset.
        /// </summary>
        /// <returns>All spatial references</returns>
        public IEnumName GetSpatialReferences()
        {
            IntPtr ip;

            // The enumeration returns names, not spatial reference objects; load each one with
            // GetSpatialReferenceByName.
            Int32 hr = ISpatialReferenceSet_GetSpatialReferences(m_ip, out ip);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }


            return GetInstance<IEnumName>(ip);
        }
        /// <summary>
        /// Gets a specified subset of the set.
        /// </summary>
        /// <param name="Name">The name of Spatial reference set</param>
        /// <returns>A subset which is a spatial reference set</returns>
        public ISpatialReferenceSet GetSubSetByName(String Name)
        {
            IntPtr ip;

            // Searches direct subsets by name, not the full path.
            Int32 hr = ISpatialReferenceSet_GetSubSetByName(m_ip, Name, out ip);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }


            return GetInstance<ISpatialReferenceSet>(ip);
        }

        /// <summary>
        /// Gets all subsets of the set.
        /// </summary>
        /// <returns>An IEnumSpatialReferenceSet representing all subsets of the set</returns>
        public IEnumSpatialReferenceSet GetSubSets()
        {
            IntPtr ip;

            // The returned enumerator signals its end by failing, so callers must handle the
            // COMException from Next.
            Int32 hr = ISpatialReferenceSet_GetSubSets(m_ip, out ip);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }


            return GetInstance<IEnumSpatialReferenceSet>(ip);
        }
        /// <summary>
        /// Determines whether the SpatialReferenceSet is empty.     
        /// </summary>
        /// <returns>true if is set is empty, false otherwise.</returns>
        public Boolean IsEmpty()
        {
           Boolean bIsEmpty;

            // Marshalled as a default bool, a 4-byte Win32 BOOL, so the native side must write
            // that size.
            Int32 hr = ISpatialReferenceSet_IsEmpty(m_ip, out bIsEmpty);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }


            return bIsEmpty;
        }
        /// <summary>
        /// Renames a specified subset.
        /// </summary>
        /// <param name="OldName">The old subset name</param>
        /// <param name="NewName">The new subset name</param>
        public void RenameSubSet(String OldName, String NewName)
        {
            // Names must stay unique among sets, so renaming onto an existing name is expected to
            // fail with a negative HRESULT.
            Int32 hr = ISpatialReferenceSet_RenameSubSet(m_ip, OldName, NewName);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }



        /// <summary>
        /// Saves the spatial reference in the set.
        /// The datum,scalereference and point set of the sr has to be registered
        /// </summary>
        /// <param name="SpatialRef">The spatial reference</param>
        public void SaveSpatialReference(ISpatialReference SpatialRef)
        {
            // SpatialRef is dereferenced without a null check; its datum, scale reference and
            // point set must already be registered or the save fails.
            Int32 hr = ISpatialReferenceSet_SaveSpatialReference(m_ip, SpatialRef.m_ip);

            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

        #endregion
    }
}
