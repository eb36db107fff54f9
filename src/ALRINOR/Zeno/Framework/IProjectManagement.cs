using System.Collections.Generic;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// IProjectManagement is an interface realized by the project model
    /// </summary>
    public interface IProjectManagement
    {
        /// <summary>
        /// Gets the number projects.
        /// </summary>
        /// <value>The number projects.</value>
        int NumProjects { get; }
        /// <summary>
        /// Gets the projects.
        /// </summary>
        /// <value>The projects.</value>
        IEnumerable<IProject> Projects { get; }
        /// <summary>
        /// Moves the project.
        /// </summary>
        /// <param name="prj">The PRJ.</param>
        /// <param name="eStorageSystem">The e storage system.</param>
        void MoveProject(IProject prj, StorageType eStorageSystem);
        /// <summary>
        /// Reads the archive.
        /// </summary>
        /// <param name="strArchive">The string archive.</param>
        /// <returns>IProjectArchive.</returns>
        IProjectArchive ReadArchive(string strArchive);
        /// <summary>
        /// Loads the archive.
        /// </summary>
        /// <param name="strArchive">The string archive.</param>
        /// <param name="eStorageSystem">The storage system.</param>
        /// <returns>IProject.</returns>
        IProject LoadArchive(string strArchive, StorageType eStorageSystem, IProgressTransaction progressTransaction);
        /// <summary>
        /// Searches the project.
        /// </summary>
        /// <param name="strName">The string name.</param>
        /// <param name="eStorageSystem">The e storage system.</param>
        /// <returns>IProject.</returns>
        IProject SearchProject(string strName, StorageType eStorageSystem);
        /// <summary>
        /// Creates the project.
        /// </summary>
        /// <param name="strName">The string name.</param>
        /// <param name="eStorageSystem">The storage system.</param>
        /// <param name="crdSys">The CRD system.</param>
        /// <param name="datumTrf">The datum TRF.</param>
        /// <param name="basedOnOtherProject">The based on other project.</param>
        /// <returns>IProject.</returns>
        IProject CreateProject(string strName, StorageType eStorageSystem, ISpatialReference crdSys, IDatumTransformation datumTrf, IProject basedOnOtherProject = null);
    }
}
