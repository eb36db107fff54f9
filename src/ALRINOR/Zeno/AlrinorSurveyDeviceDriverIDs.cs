/*
 * Holds the fixed driver identifiers, grouped by nested class into GNSS and Disto. Each identifier
 * exists twice: as a const string and as a Guid parsed from that string. The const form can go
 * where a compile-time constant is required, such as attribute arguments. The Guid form is for
 * comparing at runtime.
 */
using System;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// All IDs of the Alrinor GNSS drivers.
    /// </summary>
    /// <remarks>
    /// Important:
    /// Once a driver is released, the ID MUST NOT be changed.
    /// </remarks>
    internal class AlrinorSurveyDeviceDriverIDs
    {
        internal class GNSS
        {
            /// <summary>
            /// These text values must not change, because each Guid field below is parsed from its
            /// const.
            /// </summary>
            public const String c_strGG02 = "{BB787B29-838A-448A-A096-79EB1B45866F}";
            public const String c_strGG03 = "{852B3FBC-6877-4EAE-90C1-6A36485F8833}";
            public const String c_strGG04 = "{00CE65BD-9F0F-425D-860E-D9880B09C5C4}";
            public const String c_strGS0506 = "{9CFE3188-C33A-412C-A6B7-2EA0F988A681}";
            public const String c_strCS25 = "{A895065E-0014-4412-8FAD-26C5C0A52475}";
            public const String c_strSirfStar = "{4676845E-FBD5-4A92-B3AF-11167AD39AAF}";
            public const String c_strZeno20 = "{312AE086-A5F0-40A2-BAD7-5F857C96780B}";
            public const String c_strOtherAntenna = "{712BFEA8-9B5A-496E-8CC2-FC1589A796A0}";
            public const String c_strGeneralAntenna = "{376588EE-C226-4826-87BC-1599545566F0}";
            public const String c_strGeneralNMEAAntenna = "{7BDBB859-9DE9-48A4-9CAB-5C064B8943E2}";

            /// <summary>
            /// These fields are parsed when the nested class is first used. A malformed string
            /// would make that type initialization throw.
            /// </summary>
            public static Guid GG02 = new Guid(c_strGG02);
            public static Guid GG03 = new Guid(c_strGG03);
            public static Guid GG04 = new Guid(c_strGG04);
            public static Guid GS0506 = new Guid(c_strGS0506);
            public static Guid CS25 = new Guid(c_strCS25);
            public static Guid SirfStar = new Guid(c_strSirfStar);
            public static Guid Zeno20 = new Guid(c_strZeno20);
            public static Guid OtherAntenna = new Guid(c_strOtherAntenna);
            public static Guid GeneralAntenna = new Guid(c_strGeneralAntenna);
            public static Guid GeneralNMEAAntenna = new Guid(c_strGeneralNMEAAntenna);
        }


        internal class Disto
        {
            public const String c_strS910 = "{F35055C9-968C-4d57-85D9-1D81868CB5C6}";

            /// <summary>
            /// Parsed from c_strS910 in the same way as the GNSS fields.
            /// </summary>
            public static Guid S910 = new Guid(c_strS910);
        }
    }
}
