/*
 * Close hints for DialogViewModelBase.Close; each value starts with Prefix, so listeners can match
 * the whole set by prefix.
 */
namespace ALRINOR.Zeno.Framework
{
    public static class DialogAutoClose
    {
        public const string Prefix = "DialogAutoClose_";

        public const string Ok = "DialogAutoClose_Ok";

        public const string Cancel = "DialogAutoClose_Cancel";

        public const string NoCommand = "DialogAutoClose_NoCommand";
    }
}
