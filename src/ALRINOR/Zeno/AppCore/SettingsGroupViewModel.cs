/*
 * Groups settings items under a name; ItemSelectedCommand runs the chosen item's own
 * SelectedCommand with a null parameter, and a null item or null command does nothing.
 */
using System.Collections.Generic;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.AppCore
{
	public class SettingsGroupViewModel : BaseViewModel
	{
        public string Name { get; set; }

        public ICollection<SettingsItemViewModel> Items { get; set; }

		public ICommand ItemSelectedCommand { get; set; } = new MvxCommand<SettingsItemViewModel> ( 
			(SettingsItemViewModel item) => {
                item?.SelectedCommand?.Execute(null); 
			});

        public SettingsGroupViewModel()
        {
        }
    }
}
