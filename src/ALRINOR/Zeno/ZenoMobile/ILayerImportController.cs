namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// A controller that imports layers into the project and can be cancelled while it runs.
    /// </summary>
    public interface ILayerImportController
    {
        void Cancel();
    }
}
