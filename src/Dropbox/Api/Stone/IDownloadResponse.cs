/*
 * Pairs a decoded download result with its content, which can be read as a stream, a byte array or
 * a string; disposable.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Dropbox.Api.Stone
{
    public interface IDownloadResponse<TResponse> : IDisposable
    {
        TResponse Response { get; }

        Task<Stream> GetContentAsStreamAsync();

        Task<byte[]> GetContentAsByteArrayAsync();

        Task<string> GetContentAsStringAsync();
    }
}
