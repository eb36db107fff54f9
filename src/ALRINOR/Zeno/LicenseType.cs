/*
 * COM-visible license types numbered from 0 in declaration order, so reordering changes any stored
 * or exchanged values.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{ 
    [ComVisible(true)]
    [Guid("F8BB7F88-E946-4221-BDA0-09537AB38E8C")]
    public enum LicenseType
    {
        Unknown,
        Unlimited,
        Demonstration,
        Evaluation,
        Education,
        Maintenance,
        Extended,
        Production,
        DEV,
        EURO,
        LEASING,
        SUBSCRIPTION,
        lcInstalled,
        lcFeatureExpirationDate,
        lcExpirationDate
    }
}
