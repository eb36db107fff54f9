/*
 * Transfer filter that passes a file name only if it equals Filter exactly, ignoring case under
 * the current culture; no wildcards are applied.
 */
using System;

namespace ALRINOR.Zeno.CloudStorage
{
    public class FileNameTransferFilter : TransferFilterBase
    {
        public FileNameTransferFilter(string filter) : base(filter){}

        public FileNameTransferFilter(string filter, bool recurisve) : base(filter,recurisve){}
        
        public override bool IsFileMatching(string fileName)
        {
            return Filter.Equals(fileName,StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
