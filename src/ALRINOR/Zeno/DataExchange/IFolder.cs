/*
 * Folder contract: a settable name and path, deletion, and listing of its files and subfolders.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.DataExchange
{
    public interface IFolder
    {
        string Name { get; set; }

        string Path { get; set; }

        bool Delete();

        List<IFile> GetFiles();

        List<IFolder> GetFolders();
    }
}
