/*
 * Decodes one value of T from a JSON reader; the out modifier makes it covariant in T.
 */
namespace Dropbox.Api.Stone
{
    internal interface IDecoder<out T>
    {
        T Decode(IJsonReader reader);
    }
}
