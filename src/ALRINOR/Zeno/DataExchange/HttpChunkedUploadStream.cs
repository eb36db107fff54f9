using System;
using System.IO;
using System.Linq;
using ALRINOR.Zeno.CloudStorage;

namespace ALRINOR.Zeno.DataExchange
{
    /// <summary>
    /// Chunked upload stream, which can be used in a FileTransfer.
    /// It uploads the data in chunks in the size of 512000 bytes, if the write operations passes more bytes.
    /// The logic is as follows, when the <see cref="CloudStorageClientBase.CreateUploadChunkedFilePutRequest"/> is called,
    /// in a sequence, a chunk ID is returned. This file ID identifies a client session
    /// and has to be part of all futrue requests to add more data to the chunk. In the upload
    /// request, theData size parameter (not to be confused with Content-Length), contains the data size, which should be uploaded with the chunk sequence.
    /// The <see cref="CloudStorageClientBase.SaveUploadedChunkFile"/> method, finishes the upload sequence. This is
    /// necessary to create a file from the uploaded chunks.
    /// </summary>
    internal class HttpChunkedUploadStream : Stream
    {
        const int ChunkSize = 512000;
        CloudStorageClientBase n_storageClient;
        long m_nDataUploadSize;
        long m_nTotalWrittenBytes;

        /// <summary>
        /// uploadSize is the total the remote file should reach. Once the bytes written reach it,
        /// the upload is committed.
        /// </summary>
        public HttpChunkedUploadStream(CloudStorageClientBase storageclient, string remotePath, int uploadSize)
        {
            n_storageClient = storageclient;
            RemotePath = remotePath;
            m_nDataUploadSize = uploadSize;
        }

        public string ChunkId { get; set; }
        public long ChunkOffSet { get; private set; }


        public string RemotePath { get; set; }

        /// <summary>
        /// Splits each write into requests of at most ChunkSize bytes. For example, 1200000 bytes
        /// become 512000, 512000 and 176000. The chunk ID from each reply is carried into the next
        /// request.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            long written = 0;
            while (written < count)
            {
                var writeBytes = ChunkSize > count - written ? (int)(count - written) : ChunkSize;
                var tmpBuffer = buffer.Skip(offset + (int)written).Take(writeBytes).ToArray();
                IChunkMetaData metaData = WriteChunk(tmpBuffer, m_nTotalWrittenBytes);
                // A null reply means the part could not be uploaded, so the write fails.
                if (metaData == null)
                {
                    throw new IOException("The chunk could not be uploaded.");
                }
                else
                {
                    ChunkId = metaData.ChunkId;
                    ChunkOffSet = metaData.Offset;
                    written += writeBytes;
                    m_nTotalWrittenBytes += writeBytes;
                }
            }
            // This is checked after each write. A file whose last write reaches uploadSize is
            // saved as the remote file at that moment.
            if (m_nTotalWrittenBytes >= m_nDataUploadSize)
            {
                n_storageClient.SaveUploadedChunkFile(ChunkId, RemotePath, true, (ulong)m_nTotalWrittenBytes);
            }
        }
        IChunkMetaData WriteChunk(byte[] tmpBuffer, long offSet)
        {
            var chunkId = ChunkId;
            return n_storageClient.CreateUploadChunkedFilePutRequest(tmpBuffer, offSet, chunkId);
        }

        #region NotImplemented

        public override bool CanRead
        {
            get { throw new NotSupportedException(); }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position { get; set; }

        public override void Flush()
        {
        }

        /// <summary>
        /// Seeking only resets the upload offset, so a resumed upload continues from the given
        /// byte.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            ChunkOffSet = m_nTotalWrittenBytes = offset;
            return offset;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
