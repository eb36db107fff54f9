using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp.Deserializers;

namespace ALRINOR.Zeno.CloudStorage.DropBox
{
    /// <summary>
    /// Metadata read from the JSON of the API v2 file calls: a file or folder entry, a folder
    /// listing (entries) or a delete result (metadata of the deleted entry).
    /// </summary>
    internal class DropBoxMetaData : IMetaData
    {
        [JsonProperty(".tag"), DeserializeAs(Name = ".tag")]
        public string Tag { get; set; }

        public string Name { get; set; }

        [JsonProperty("path_display"), DeserializeAs(Name = "path_display")]
        public string Path { get; set; }

        [JsonProperty("size"), DeserializeAs(Name = "size")]
        public long Bytes { get; set; }

        public string Extension { get { return System.IO.Path.GetExtension(Name ?? ""); } }

        [JsonProperty("entries"), DeserializeAs(Name = "entries")]
        public List<DropBoxMetaData> Contents { get; set; }

        public DropBoxMetaData Metadata { get; set; }

        public bool Is_Dir { get { return Tag == "folder" || Contents != null; } }

        public bool Is_Deleted { get { return Tag == "deleted" || Metadata != null; } }
    }
}
