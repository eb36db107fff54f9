/*
 * Base class for transfer filters. It holds the Filter string and a Recursive flag, both settable
 * later, and leaves the matching rule to IsFileMatching. Recursive stays false with the
 * one-argument constructor.
 */
using ALRINOR.Zeno.DataExchange;

namespace ALRINOR.Zeno.CloudStorage
{
    public abstract class TransferFilterBase : IFileTransferFilter
    {
        public TransferFilterBase(string filter)
        {
            Filter = filter;
        }

        public TransferFilterBase(string filter, bool recurisve)
        {
            Filter = filter;
            Recursive = recurisve;
        }

        public bool Recursive
        {
            get; set;
        }

        public string Filter
        {
            get; set;
        }

        public abstract bool IsFileMatching(string fileName);
    }
}
