/*
 * Carries a Dropbox upload session id and chunk offset; ChunkId returns Session_Id, and ExpireTime
 * is recomputed on every read.
 */
using System;


namespace ALRINOR.Zeno.CloudStorage.DropBox
{
    internal class DropBoxJunkMetaData : IChunkMetaData
    {
        public string Session_Id { get; set; }

        public string Upload_Id => Session_Id;

        public string ChunkId => Upload_Id;
        public long Offset { get; set; }

        public DateTime ExpireTime => DateTime.Now.AddHours(47);
    }
}
