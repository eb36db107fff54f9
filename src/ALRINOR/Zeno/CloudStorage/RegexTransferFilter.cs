/*
 * Transfer filter that treats Filter as a regular expression, ignoring case; the match may fall
 * anywhere in the name unless the pattern anchors itself.
 */
using System.Text.RegularExpressions;

namespace ALRINOR.Zeno.CloudStorage
{
    public class RegexTransferFilter : TransferFilterBase
    {
        public RegexTransferFilter(string filter) : base(filter){}
        public RegexTransferFilter(string filter, bool recurisve) : base(filter,recurisve){}

        public override bool IsFileMatching(string fileName)
        {
            return Regex.IsMatch(fileName, Filter, RegexOptions.IgnoreCase);
        }
    }
}
