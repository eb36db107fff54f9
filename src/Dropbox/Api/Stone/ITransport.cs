/*
 * Abstracts the Dropbox transport with three request kinds: RPC, upload with a stream body, and
 * download returning the content with the result. Each takes the request object, host, route and
 * auth string, plus an encoder for the request and decoders for the result and the error.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Dropbox.Api.Stone
{
    internal interface ITransport : IDisposable
    {
        Task<TResponse> SendRpcRequestAsync<TRequest, TResponse, TError>(
                   TRequest request,
                   string host,
                   string route,
                   string auth,
                   IEncoder<TRequest> requestEncoder,
                   IDecoder<TResponse> resposneDecoder,
                   IDecoder<TError> errorDecoder);

        /// <summary>
        /// Same arguments as the RPC call, plus the stream that forms the request body.
        /// </summary>
        Task<TResponse> SendUploadRequestAsync<TRequest, TResponse, TError>(
            TRequest request,
            Stream body,
            string host,
            string route,
            string auth,
            IEncoder<TRequest> requestEncoder,
            IDecoder<TResponse> resposneDecoder,
            IDecoder<TError> errorDecoder);

        /// <summary>
        /// Returns a disposable wrapper whose content is read separately from the decoded result.
        /// </summary>
        Task<IDownloadResponse<TResponse>> SendDownloadRequestAsync<TRequest, TResponse, TError>(
                   TRequest request,
                   string host,
                   string route,
                   string auth,
                   IEncoder<TRequest> requestEncoder,
                   IDecoder<TResponse> resposneDecoder,
                   IDecoder<TError> errorDecoder);
    }
}
