namespace ALRINOR.Zeno.DataSources
{
    /// <summary>
    /// Marks the predefined Hexagon imagery service among the web map services.
    /// </summary>
    public interface IHexagonImageryService : IWebService
    {
    }
}
