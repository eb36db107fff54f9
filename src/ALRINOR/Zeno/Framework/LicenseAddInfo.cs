/*
 * Holds one license-add outcome: error flag, license info and message.
 */
namespace ALRINOR.Zeno.Framework
{
    public class LicenseAddInfo : ILicenseAddInfo
    {
        public bool Error { get; set; }
        public ILicenseInfo Info { get; set; }
        public string Message { get; set; }
    }
}
