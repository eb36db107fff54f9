using System.Collections.Generic;

namespace ALRINOR.Zeno.CloudStorage.DropBox
{
    /// <summary>
    /// Metadata of a file or folder read from JSON; a folder listing also holds its entries in
    /// Contents. The property names follow the JSON field names.
    /// </summary>
    internal class DropBoxMetaData : IMetaData
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public bool Is_Dir { get; set; }

        public bool Is_Deleted { get; set; }

        public long Bytes { get; set; }

        public string Extension { get { return System.IO.Path.GetExtension(Name ?? ""); } }

        public List<DropBoxMetaData> Contents { get; set; }
    }
}
