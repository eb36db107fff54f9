/*
 * Data-list view model for project archives, adding nothing to its base.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
	class ProjectArchiveDataListViewModel : ALRINOR.Zeno.Framework.DataListViewModel
	{
		#region Methods

		public ProjectArchiveDataListViewModel()
			: base( )
		{
		}
		#endregion
	}
}
