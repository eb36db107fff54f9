namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// The survey parameters the editor reads while positions are measured.
	/// </summary>
	public static class SurveyData
	{
		private static readonly SurveyParameters s_params = new SurveyParameters();

		public static SurveyParameters Params
		{
			get { return s_params; }
		}

		public class SurveyParameters
		{
			/// <summary>
			/// The distance in map units a measured vertex must move before the map is updated; zero updates it always.
			/// </summary>
			public double UpdatingVertexToleranceForMap { get; set; }
		}
	}
}
