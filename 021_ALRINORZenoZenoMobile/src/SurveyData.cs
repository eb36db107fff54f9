namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Survey parameters the editor reads.
    /// </summary>
    internal static class SurveyData
    {
        public static readonly SurveyParameters Params = new SurveyParameters();
    }

    internal class SurveyParameters
    {
        /// <summary>
        /// Map distance a vertex must move before its graphic is moved; zero turns the test off.
        /// </summary>
        public decimal UpdatingVertexToleranceForMap { get; set; }
    }
}
