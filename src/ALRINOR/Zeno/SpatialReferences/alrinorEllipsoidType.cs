/*
 * Lists ellipsoid choices as named integers, with zero reserved for a custom ellipsoid and every
 * other member between 7001 and 7058. GuidAttribute fixes the enum's COM identity, and the numeric
 * values are what gets stored or exchanged.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    [System.Runtime.InteropServices.GuidAttribute("F16DB8A7-04E6-453F-BCE5-B778939486EB")]
	public enum alrinorEllipsoidType
	{
		/// <summary>
		/// Zero is the default of an unset field, so an ellipsoid that was never chosen reads as
		/// custom rather than unknown.
		/// </summary>
		alrinorEllipsoidCustom = 0,
		alrinorEllipsoidAiry1830 = 7001,
		alrinorEllipsoidAiryModified = 7002,
		alrinorEllipsoidAustralian = 7003,
		alrinorEllipsoidBessel1841 = 7004,
		alrinorEllipsoidBesselModified = 7005,
		alrinorEllipsoidBesselNamibia = 7006,
		alrinorEllipsoidClarke1858 = 7007,
		alrinorEllipsoidClarke1866 = 7008,
		alrinorEllipsoidClarke1866Michigan = 7009,
		alrinorEllipsoidClarke1880Benoit = 7010,
		alrinorEllipsoidClarke1880IGN = 7011,
		alrinorEllipsoidClarke1880RGS = 7012,
		alrinorEllipsoidClarke1880Arc = 7013,
		alrinorEllipsoidClarke1880SGA = 7014,
		alrinorEllipsoidEverest1937 = 7015,
		alrinorEllipsoidEverest1967 = 7016,
		/// <summary>
		/// 7017 has no member, and neither do 7037 to 7040 or 7046 to 7048. Subtracting 7001 to
		/// index an array therefore leaves holes.
		/// </summary>
		alrinorEllipsoidEverest1830Modified = 7018,
		alrinorEllipsoidGRS1980 = 7019,
		alrinorEllipsoidHelmert1906 = 7020,
		alrinorEllipsoidIndonesian = 7021,
		alrinorEllipsoidInternational1924 = 7022,
		alrinorEllipsoidInternational1967 = 7023,
		alrinorEllipsoidKrasovsky1940 = 7024,
		alrinorEllipsoidNWL9D = 7025,
		alrinorEllipsoidNWL10D = 7026,
		alrinorEllipsoidPlessis1817 = 7027,
		alrinorEllipsoidStruve1860 = 7028,
		alrinorEllipsoidWarOffice = 7029,
		alrinorEllipsoidWGS1984 = 7030,
		alrinorEllipsoidGEM10C = 7031,
		alrinorEllipsoidOSU86F = 7032,
		alrinorEllipsoidOSU91A = 7033,
		alrinorEllipsoidClarke1880 = 7034,
		alrinorEllipsoidSphere = 7035,
		alrinorEllipsoidGRS1967 = 7036,
		alrinorEllipsoidATS1977 = 7041,
		alrinorEllipsoidEverest1830 = 7042,
		alrinorEllipsoidWGS1972 = 7043,
		alrinorEllipsoidEverest1962 = 7044,
		alrinorEllipsoidEverest1975 = 7045,
		alrinorEllipsoidXian1980 = 7049,
		alrinorEllipsoidGRS1967Truncated = 7050,
		alrinorEllipsoidDanish1876 = 7051,
		alrinorEllipsoidSphereClarke1866Authalic = 7052,
		alrinorEllipsoidHough1960 = 7053,
		alrinorEllipsoidPZ1990 = 7054,
		alrinorEllipsoidClarke1880IntlFt = 7055,
		alrinorEllipsoidEverestModified1969 = 7056,
		alrinorEllipsoidSphereInternational1924Authalic = 7057,
		alrinorEllipsoidHughes1980 = 7058
	}
}
