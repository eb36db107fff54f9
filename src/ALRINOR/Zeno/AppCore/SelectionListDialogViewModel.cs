/*
 * Dialog model for picking one entry from a list of SelectableListViewItem objects. Apply and
 * Cancel raise OnClosed with OK or Cancel. The SelectItem command marks the tapped item active and
 * closes with OK in one step. SelectedItem and SelectItem both go through ActivateItem, which
 * clears the previously selected item's flag and raises a change for Items so the list redraws.
 * Exceptions in these paths are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using log4net;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.AppCore
{
    public class SelectionListDialogViewModel : MvxViewModel, ISelectionDialogViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private string m_strMsg;
        private string m_strTitle;
        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        private SelectableListViewItem m_itemSelected;
        private List<SelectableListViewItem> m_lstItems;
        private MvxCommand<SelectableListViewItem> m_cmdSelectItem;

        public event DialogEvents.OnClosedEventHandler OnClosed;
        public event PageValidationEvents.OnErrorEventHandler OnError;

        public SelectionListDialogViewModel()
            : base()
        { }

        private void OnOkButtonClicked()
        {
            try
            {
                if (OnClosed != null) OnClosed(DialogViewResult.OK);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnCancelButtonClicked()
        {
            try
            {
                if (OnClosed != null) OnClosed(DialogViewResult.Cancel);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void Select(SelectableListViewItem itemSelected)
        {
            try
            {
                ActivateItem(itemSelected);
                // Choosing an item counts as confirming the dialog, so callers get OK with
                // SelectedItem already set.
                OnOkButtonClicked();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void ActivateItem(SelectableListViewItem itemSelected)
        {
            try
            {
                // Clears only the item previously set here; items marked active in other ways keep
                // their flag.
                if (m_itemSelected != null) m_itemSelected.IsActive = false;
                itemSelected.IsActive = true;
                m_itemSelected = itemSelected;
                //先以Name來找item，再將它選取，之後才會觸發View裡面itemlist的畫面更新
                Items.Where(x => x.Name.Equals(m_itemSelected.Name)).FirstOrDefault().IsActive = true;
                RaisePropertyChanged(() => Items); //for update view
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public string Title
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }
        public string Message
        {
            get { return m_strMsg; }
            set
            {
                m_strMsg = value;
                RaisePropertyChanged(() => Message);
            }
        }
        public ICommand Apply
        {
            get
            {
                // Created lazily on first read and reused, so every binding gets the same command
                // instance.
                m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
                return m_cmdOkBtnClicked;
            }
        }
        public ICommand Cancel
        {
            get
            {
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return m_cmdCancelBtnClicked;
            }
        }
        /// <summary>
        /// Setting Items does not clear SelectedItem; the old tracked item stays in m_itemSelected.
        /// </summary>
        public List<SelectableListViewItem> Items
        {
            get { return m_lstItems; }
            set
            {
                m_lstItems = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public ICommand SelectItem
        {
            get
            {
                m_cmdSelectItem = m_cmdSelectItem ?? new MvxCommand<SelectableListViewItem>(Select);
                return m_cmdSelectItem;
            }
        }

        public SelectableListViewItem SelectedItem
        {
            get { return m_itemSelected; }
            set
            {
                // Raises no change for SelectedItem itself; views learn of the new selection
                // through the Items change raised in ActivateItem.
                ActivateItem(value);
            }
        }
    }
}
