/*
 * Filter contract: a pattern, a recursion flag read by the Utils selection helpers, and a match
 * test on a name.
 */
namespace ALRINOR.Zeno.DataExchange
{
    public interface IFileTransferFilter
    {
        bool Recursive
        {
            get;
            set;
        }

        string Filter
        {
            get;
            set;
        }

        bool IsFileMatching(string fileName);
    }
}
