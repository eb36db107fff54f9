/*
 * Defines the integer codes for a projection family and for the options some families take:
 * Lambert variant, stereographic variant, hemisphere, a fixed list of predefined projections and
 * the rectified-skew input style. Each enum gets a fixed COM identity from GuidAttribute. The
 * numbers themselves form the contract, so renumbering a member changes what any stored or
 * exchanged integer means.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
	[System.Runtime.InteropServices.GuidAttribute("F0C5B626-C856-40AA-8115-34268CAD0529")] 
	public enum alrinorProjectionType
	{
		/// <summary>
		/// Zero is also the value of an unset field of this type, so a projection that was never
		/// assigned reads as unknown.
		/// </summary>
		alrinorUnknownProjection = 0,
		alrinorMercatorProjection = 1,
		alrinorTransverseMercatorProjection = 2,
		alrinorObliqueMercatorProjection = 3,
		alrinorUTMProjection = 4,
		alrinorCassiniSoldnerProjection = 5,
		alrinorLambertProjection = 6,
		alrinorStereographicProjection = 7,
		alrinorRSOProjection = 8,
		/// <summary>
		/// Predefined marks that the details come from alrinorPredefinedProjectionType instead of
		/// projection parameters.
		/// </summary>
		alrinorPredefinedProjection = 9,
	}

    [System.Runtime.InteropServices.GuidAttribute("EB8CD0FA-525C-4EC1-A522-0DFEBDAB5CFF")]
    public enum alrinorLambertProjectionType
    {
        /// <summary>
        /// No member is zero here, nor in the stereographic, hemisphere, predefined or rectify
        /// enums, so default(T) for these types matches no named value and Enum.IsDefined returns
        /// false for it.
        /// </summary>
        alrinorLambertProjectionType1 = 1,
        alrinorLambertProjectionType2 = 2,
    }

    [System.Runtime.InteropServices.GuidAttribute("04F05712-BFBB-44D5-AFE1-CF2B23DED108")]
    public enum alrinorStereographicProjectionType
    {
        alrinorStereographicProjectionTypePolar = 1,
        alrinorStereographicProjectionTypeDouble = 2,
    }

    [System.Runtime.InteropServices.GuidAttribute("F594EE57-EDCC-4AD4-BC03-00BD041A0B7B")]
    public enum alrinorHemisphere
    {
        alrinorSouthernHemisphere = 1,
        alrinorNorthernHemisphere = 2,
    }

    [System.Runtime.InteropServices.GuidAttribute("604173CD-904E-4704-9EA5-7035BE065672")]
    public enum alrinorPredefinedProjectionType
    {
        alrinorSwissProjection  = 1,
        alrinorNewZealandProjection  = 2,
        alrinorMalayanRsoProjection  =  3,
        alrinorHungarianProjection  =  4,
        alrinorBerlinSoldnerProjection  =  5,
        alrinorDutchProjection  = 6,
        alrinorFinnishKKJProjection  =  7,
        alrinorSwiss95Projection = 8,
        alrinorDenmarkBornholmProjection  = 9,
        alrinorDenmarkJyllandProjection  = 10,
        alrinorDenmarkSjellandProjection = 11,
        alrinorSlovakKrovakProjection = 12,
        alrinorRomaniaStereo70Projection = 13,
        alrinorDenmarkBornholmS34Projection = 14,
        alrinorDenmarkJyllandS34Projection = 15,
        alrinorDenmarkSjellandS34Projection = 16,
        alrinorCzechJTSKProjection = 17,
        /// <summary>
        /// 912 and 917 lie outside the 1 to 17 run, so a loop or range check over 1..17 skips these
        /// two members.
        /// </summary>
        alrinorSlovakKrovakEastNorthProjection = 912,
        alrinorCzechJTSKEastNorthProjection = 917,
    }

    [System.Runtime.InteropServices.GuidAttribute("6A919D5B-9BA0-4341-B6EC-9A051E42E1E2")]
    public enum alrinorRectifyProjectionType
    {
        alrinorRectifyTypeSkew = 1,
        alrinorRectifyTypeAzimuth = 2,
    }
}
