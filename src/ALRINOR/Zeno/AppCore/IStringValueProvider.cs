/*
 * Looks up string values by key, through a non-throwing TryGetProperty or through an indexer.
 */
namespace ALRINOR.Zeno.AppCore
{
    public interface IStringValueProvider
    {
        bool TryGetProperty(string name, out string result);

        string this[string key] { get; }
    }
}
