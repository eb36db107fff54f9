namespace ALRINOR.Zeno.ZenoMobile
{
    using System;
    using System.Collections.Generic;

    using ALRINOR.Zeno.GeoDatabase;

    /// <summary>
    /// This enumerations describes all possible UI types
    /// </summary>
    public enum FeatureAttributeType
    {
        Text = 0,
        Number,
        Float,
        Integer,
        DateTime,
        Photo,
        Video,
        List,
        Auto,
        Color,
		Symbol,
        /// <summary>
        /// Invalid is -1 so that it stays apart from the real types, which count up from zero.
        /// </summary>
        Invalid = -1,
    }
}
