/*
 * Encodes one value of T through a JSON writer, the counterpart of IDecoder.
 */
namespace Dropbox.Api.Stone
{
    internal interface IEncoder<T>
    {
        void Encode(T value, IJsonWriter writer);
    }
}
