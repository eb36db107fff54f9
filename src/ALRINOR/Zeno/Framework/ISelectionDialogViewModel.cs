/*
 * Dialog view model with a list of selectable items, a select command and the current selection.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace ALRINOR.Zeno.Framework
{
    public interface ISelectionDialogViewModel : IDialogViewModel
    {
        List<SelectableListViewItem> Items { get; set; }
        ICommand SelectItem { get; }
        SelectableListViewItem SelectedItem { get; set; }
    }
}
