/*
 * Edition codes with fixed values 0 to 6; Unknown is 0, so an unset field reads as Unknown.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{ 
    [Guid("8BC7918E-1EC0-4162-A950-F941F35DB3AC")]
    public enum EditionType
    {
        Unknown         = 0,
        Standard        = 1,
        Professional    = 2,
        Commercial      = 3,
        F1              = 4,
        Gps             = 5,
        Lite            = 6,
    }
}
