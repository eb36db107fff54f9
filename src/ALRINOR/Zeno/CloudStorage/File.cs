/*
 * Holds a file's metadata together with the transfer client that can act on it, and Delete passes
 * the object back to that client. The internal constructor splits the metadata name into Name and
 * Extension so that FullName rebuilds the original name.
 */
using System;
using ALRINOR.Zeno.DataExchange;

namespace ALRINOR.Zeno.CloudStorage
{
  public class File : IFile
  {
    public File(IFileTransferClient client)
    {
      TransferClientAdapter = client;
    }

    internal File(IFileTransferClient client, IMetaData data)
    {
      TransferClientAdapter = client;

      if (data != null)
      {
        Extension = data.Extension;
        // Example: name "map.xml" with extension ".xml" gives "map", while an empty extension
        // keeps the name whole.
        Name = String.IsNullOrEmpty(Extension) ? data.Name : data.Name.Remove(data.Name.Length - data.Extension.Length);
        Size = data.Bytes;
        Path = data.Path;
        // Example: path "/a/map.xml" with name "map.xml" gives directory "/a/".
        Directory = data.Path.Replace(data.Name, "");
      }
    }

    #region IFile Members

    public string Directory { get; set; }

    public IFileTransferClient TransferClientAdapter { get; private set; }

    public string Extension { get; set; }

    public string Name { get; set; }

    public string FullName
    {
      get { return Name + Extension; }
    }

    public string Path { get; set; }

    public long Size { get; set; }


    public bool Delete()
    {
      return TransferClientAdapter.DeleteFile(this);
    }

    #endregion

  }
}
