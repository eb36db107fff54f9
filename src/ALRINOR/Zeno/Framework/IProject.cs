using System;
using System.Collections.Generic;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// A field project: its map layers, storage, and the spatial reference and datum transformation
	/// its data uses.
	/// </summary>
	public interface IProject : IProjectEvents
	{
        /// <summary>
        /// gets or sets the project's name
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// gets or sets a description of the project
        /// </summary>
        /// <value>The description.</value>
        string Description { get; set; }
        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        DateTime CreationDate { get; }
        /// <summary>
        /// Gets the modification date.
        /// </summary>
        /// <value>The modification date.</value>
        DateTime ModificationDate { get; }
		/// <summary>
		/// Gets the location of the project
		/// </summary>
		/// <value>The storage location.</value>
		StorageType StorageLocation { get; }
		/// <summary>
		/// gets the collection of all layers of the project's map
		/// </summary>
		/// <value>The layers.</value>
		IEnumerable<ILayer> Layers { get; }
		/// <summary>
		/// gets the project's storage system
		/// </summary>
		/// <value>The storage system.</value>
		GeoDatabase.StorageSystem StorageSystem { get; }
        /// <summary>
        /// gets the spatial reference configuration of the project
        /// </summary>
        /// <value>The spatial reference.</value>
        ISpatialReference SpatialReference { get; }
		/// <summary>
		/// gets the datum transformation configuration of the project
		/// </summary>
		/// <value>The datum transformation.</value>
		IDatumTransformation DatumTransformation { get; }
		/// <summary>
		/// opens the project
		/// </summary>
		void Open();
		/// <summary>
		/// closes the project
		/// </summary>
		void Close();
		/// <summary>
		/// saves the project
		/// </summary>
		void Save();
        /// <summary>
        /// deletes the project
        /// </summary>
        void Delete();
        /// <summary>
        /// is the project open
        /// </summary>
        /// <returns><c>true</c> if open, <c>false</c> otherwise</returns>
        bool IsOpen();
        /// <summary>
        /// returns the project path of the specified path type
        /// </summary>
        /// <param name="ePathType">Type of the path.</param>
        /// <returns>System.String.</returns>
        string GetPath(ProjectPathType ePathType);
        /// <summary>
        /// archives (=saves to file) the project. 
        /// </summary>
        /// <param name="strFilename">The file name.</param>
        void Archive(string strFilename, IProgressTransaction progressTransaction);
        /// <summary>
        /// Updates the spatial reference.
        /// </summary>
        /// <param name="crdSys">The CRD system.</param>
        /// <param name="datumTrf">The datum TRF.</param>
		void UpdateSpatialReference(ISpatialReference crdSys, IDatumTransformation datumTrf, out ITaskTracker taskTracker);
	}
}
