/*
 * Folder handle that stores only its name, path and parent. It forwards each operation to the
 * IFileTransferClient given at construction: listing files and subfolders by Path, and deleting
 * itself.
 */
using System.Collections.Generic;
using ALRINOR.Zeno.CloudStorage;

namespace ALRINOR.Zeno.DataExchange
{
    public class Folder : IFolder
    {
        ALRINOR.Zeno.CloudStorage.IFileTransferClient m_client;

        public Folder(IFileTransferClient client)
        {
            m_client = client;
        }

        public string Name { get; set; }
        public string Path { get; set; }
        public IFolder Parent { get; set; }

        public bool Delete()
        {
            return m_client.DeleteFolder(this);
        }

        public List<IFile> GetFiles()
        {
            return m_client.GetFiles(Path);
        }

        public List<IFolder> GetFolders()
        {
            return m_client.GetFolders(Path);
        }
    }
}
