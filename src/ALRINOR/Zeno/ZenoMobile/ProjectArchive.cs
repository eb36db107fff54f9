/*
 * Carries descriptive metadata for a project archive (name, file name, original size, description
 * and two timestamps) and serializes it through ISerializable under a version number. The default
 * constructor sets Version to 1. Both the deserializing constructor and GetObjectData key every
 * field on that version.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Serializable()]
    internal class ProjectArchive : ALRINOR.Zeno.Framework.IProjectArchive, System.Runtime.Serialization.ISerializable
    {
        public ProjectArchive()
        {
            this.Version = 1;
        }
        public int Version { get; private set; }

        public string Name { get; internal set; }
        public string FileName { get; internal set; }
        public int OriginalSize { get; internal set; }
        public string Description { get; internal set; }
        public DateTime CreationDate { get; internal set; }
        public DateTime ModificationDate { get; internal set; }

        /// <summary>
        /// Chaining to this() sets Version to 1, then the stored value replaces it. The other
        /// fields load only when that stored value is 1; otherwise they keep their defaults.
        /// </summary>
        public ProjectArchive(SerializationInfo info, StreamingContext context)  : this()
        {
            this.Version = info.GetInt32("Version");
            if (this.Version == 1)
            {
                this.Name = info.GetString("Name");
                this.FileName = info.GetString("FileName");
                this.OriginalSize = info.GetInt32("OriginalSize");
                this.Description = info.GetString("Description");
                this.CreationDate = info.GetDateTime("CreationDate");
                this.ModificationDate = info.GetDateTime("ModificationDate");
            }
        }

        /// <summary>
        /// Values are added only while Version is 1, and the Version key is itself inside that
        /// branch, so any other version writes no entries.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (this.Version == 1)
            {
                info.AddValue("Version", this.Version);
                info.AddValue("Name", this.Name);
                info.AddValue("FileName", this.FileName);
                info.AddValue("OriginalSize", this.OriginalSize);
                info.AddValue("Description", this.Description);
                info.AddValue("CreationDate", this.CreationDate);
                info.AddValue("ModificationDate", this.ModificationDate);
            }
        }
    }
}
