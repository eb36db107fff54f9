namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// A controller that imports layers into the project; its import can be cancelled.
	/// </summary>
	public interface ILayerImportController
	{
		void Cancel();
	}
}
