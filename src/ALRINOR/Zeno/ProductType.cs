/*
 * COM-visible product codes numbered from 0 in declaration order. Unknown is 0, and adding new
 * members at the end keeps existing numbers stable.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    [ComVisible(true)]
    [Guid("D45FF5DB-2279-4D12-AFC1-FCF2C134AE22")]
    public enum ProductType
    {
        Unknown,
        ZenoField,
        ZenoConnect,
        ZenoMobile,
        CPS,
        DotNetMessenger,
        MyWorld,
        I_AM,
        LICENSE,
        LICENSE_EXTENDED,
        BaseProduct,
        Stakeout,
        Station,
        SurveyPro,
        SurveyProGNSS,
        Rover,
        kGNSS,
        ZenoMobileApp
    }
}
