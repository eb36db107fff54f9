/*
 * Options for getting realtime corrections: network type, optional sending of user ID and
 * password, data format, an auto-dial flag and the reference antenna name.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal interface IRealtimeCorrectionSettings
    {
        RTKNetworkType NetworkType { get; set; }
        bool SendUserID { get; set; }
        string UserID { get; set; }
        string Password { get; set; }
        RTKDataFormat DataFormat { get; set; }
        bool EnableAutoDial { get; set; }
        string ReferenceAntennaName { get; set; }
    }
}
