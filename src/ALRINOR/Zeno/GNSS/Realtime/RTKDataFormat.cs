/*
 * Correction data formats, numbered implicitly from Any = 0. None sits at 11 between earlier and
 * later members, so inserting a member anywhere shifts every later numeric value.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal enum RTKDataFormat
    {
        Any,
        SBAS,
        CMRPlus,
        Alrinor4G,
        AlrinorCMR,
        CMR,
        RTCM_v3,
        RTCM_1_2_v2,
        RTCM_9_2_v2,
        RTCM_18_19_v2,
        RTCM_20_21_v2,
        None,

        SBAS38Bit,
        IMAXi27,
        CMRself,
        OMNISTAR,
        RtcmV2Sz,
        RtcmV23,
        CMRv3,
        RTCMv3_Message_1004,
        RTCMv3_Message_1005,
        RTCMv3_Message_1006,
        RTCMv3_Message_1008,
        RTCMv3_IntelliPos
    }
}
