namespace ALRINOR.Zeno {
	#region Using Directives
	using System.Runtime.InteropServices;

	using ALRINOR.Zeno.SpatialReferences;
	#endregion Using Directives

	/// <summary>	
	/// Survey engine with access to the spatial reference of the observations.
	/// </summary>  
	[ComVisibleAttribute(true)]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("72623361-D501-4A96-A237-A2100719AB52")]
	public interface ISurveyEngine2 : ISurveyEngine {
		/// <summary>	
		/// Spatial reference used by the survey engine
		/// </summary>  
		ISpatialReference SpatialReference {
			// This property is read-only; it changes only through ChangeSpatialReference, which
			// keeps it paired with the datum transformation.
			get;
		}

		/// <summary>	
		/// Datum transformation used by the survey engine
		/// </summary>  
		IDatumTransformation DatumTransformation {
			// Because both values change in one call, the spatial reference and its datum
			// transformation cannot get out of step.
			get;
		}

		/// <summary>	
		/// Changes the spatial reference and the datum transformation of the survey engine
		/// </summary>  
		void ChangeSpatialReference(ISpatialReference spatialRef, IDatumTransformation datumTrf);
	}
}
