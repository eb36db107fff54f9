/*
 * Internal read-only contract for an item's name, path, extension and size in bytes.
 */
namespace ALRINOR.Zeno.CloudStorage
{
    internal interface IMetaData
    {
        string Name
        {
            get;
        }

        string Path
        {
            get;
        }

        string Extension
        {
            get;
        }

        long Bytes
        {
            get;
        }
    }
}
