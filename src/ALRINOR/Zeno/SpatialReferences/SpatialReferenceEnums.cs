namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// Kind of coordinate system a geoid or grid transformation model is defined in.
	/// </summary>
	public enum alrinorCoordinateSystemType
	{
		alrinorCoordinateSystemTypeUnknown = 0,
		alrinorCoordinateSystemTypeGeographic = 1,
		alrinorCoordinateSystemTypeProjected = 2,
	}

	/// <summary>
	/// Format of a spatial reference definition looked up by EPSG code.
	/// </summary>
	public enum alrinorCrdSysDefType
	{
		alrinorCrdSysDefTypeWKT = 0,
	}

	/// <summary>
	/// EPSG codes of the projected coordinate systems that have their own geoid model.
	/// </summary>
	public enum alrinorProjectedCoordinateSystemCode
	{
		alrinorProjCS_British_National_Grid = 27700,
		alrinorProjCS_Irish_National_Grid = 29901,
		alrinorProjCS_IrishGridSG26 = 29902,
		alrinorProjCS_IrishGridSG27 = 29903,
	}
}
