/*
 * Dropbox-list view model for project archives, adding nothing to its base.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
	class ProjectArchiveDropBoxListViewModel : ALRINOR.Zeno.Framework.DropBoxListViewModel
	{
		#region Methods

		public ProjectArchiveDropBoxListViewModel()
			: base( )
		{
		}

		#endregion
	}
}
