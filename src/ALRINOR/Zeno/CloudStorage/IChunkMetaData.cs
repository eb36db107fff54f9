/*
 * Describes one uploaded chunk by id, byte offset and the time it expires.
 */
using System;

namespace ALRINOR.Zeno.CloudStorage
{
    internal interface IChunkMetaData
    {
        string ChunkId
        {
            get;
        }

        long Offset
        {
            get;
        }

        DateTime ExpireTime
        {
            get;
        }
    }
}
