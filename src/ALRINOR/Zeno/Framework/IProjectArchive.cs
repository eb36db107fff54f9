using System;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// IProjectArchive is an interface for projects stored on a file system.
    /// </summary>
    public interface IProjectArchive
    {
        /// <summary>
        /// gets the version of the project archive
        /// </summary>
        /// <value>The version.</value>
        int Version { get; }
        /// <summary>
        /// gets the name of the project
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }
        /// <summary>
        /// gets the file name of the archive.
        /// </summary>
        /// <value>The name of the file.</value>
        string FileName { get; }
        /// <summary>
        /// gets the size of the project without all its data (raw, TS).
        /// </summary>
        /// <value>The size of the original.</value>
        int OriginalSize { get; }
        /// <summary>
        /// gets a description of the project
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }
        /// <summary>
        /// gets the creation date of the project
        /// </summary>
        /// <value>The creation date.</value>
        DateTime CreationDate { get; }
        /// <summary>
        /// gets the modification date
        /// </summary>
        /// <value>The modification date.</value>
        DateTime ModificationDate { get; }
    }
}
