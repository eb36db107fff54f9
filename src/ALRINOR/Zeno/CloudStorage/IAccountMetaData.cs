/*
 * Read-only account identity: an id and a name.
 */
namespace ALRINOR.Zeno.CloudStorage
{
    public interface IAccountMetaData
    {
        string Id
        {
            get;
        }

        string Name
        {
            get;
        }
    }
}
