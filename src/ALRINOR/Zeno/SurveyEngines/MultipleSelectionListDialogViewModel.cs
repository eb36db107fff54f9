/*
 * Backs a dialog that shows a list of items with Apply and Cancel and reports the outcome through
 * OnClosed. In SingleSelection mode, the first change reported by any item selects that item alone
 * and closes the dialog with OK at once. In MultiSelection mode, items can be toggled freely and
 * SelectedItems is read after Apply. Mode must be set before Items, because handlers are attached
 * only when Items is assigned.
 */
using MvvmCross.Core.ViewModels;
using System.ComponentModel;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using System.Collections.Generic;
using System.Windows.Input;
using System;
using System.Linq;

namespace ALRINOR.Zeno.SurveyEngines
{
    class MultipleSelectionListDialogViewModel : MvxViewModel, IDialogViewModel
    {
        internal enum SelectionMode { MultiSelection, SingleSelection};
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
        IEnumerable<MultipleSelectionListItem> m_items;
        MultipleSelectionListItem m_selectedItem;

        public SelectionMode Mode { get; set; }


        public MultipleSelectionListDialogViewModel()
        {
            // The menubar uses these same command instances, so its buttons and these properties
            // close the dialog the same way.
            Apply = new MvxCommand(() => InvokeOnClosed(DialogViewResult.OK));
            Cancel = new MvxCommand(() => InvokeOnClosed(DialogViewResult.Cancel));
            m_acceptCancelMenubarViewModel = new AppCore.OkCancelMenubarViewModel();
            
            m_acceptCancelMenubarViewModel.Cancel = Cancel; 
            m_acceptCancelMenubarViewModel.Apply = Apply;
        }


        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel
        {
            get { return m_acceptCancelMenubarViewModel; }
            set
            {
                m_acceptCancelMenubarViewModel = value;
                // Replacing the menubar raises a change notification for every property, not only
                // this one.
                RaiseAllPropertiesChanged();
            }
        } 

        public IEnumerable<MultipleSelectionListItem> Items {
            get
            {
                return m_items;
            }
            set
            {
                m_items = value;
                RaisePropertyChanged(() => Items);
                // Handlers are attached only when Items is assigned in single mode. Changing Mode
                // afterwards neither attaches nor detaches them.
                if (Mode == SelectionMode.SingleSelection)
                {
                    foreach (var item in m_items)
                    {
                        item.PropertyChanged += OnItemSelected;
                    } 
                }
            }
        }

        /// <summary>
        /// Runs for any property change of an item, not only IsSelected. Each handler is removed
        /// before its item is cleared, so clearing the items and then selecting the sender cannot
        /// re-enter this method, and the dialog closes once.
        /// </summary>
        void OnItemSelected(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                foreach (var item in m_items)
                {
                    item.PropertyChanged -= OnItemSelected;
                    item.IsSelected = false;
                } 
                m_selectedItem = (MultipleSelectionListItem)sender;
                m_selectedItem.IsSelected = true;
                RaisePropertyChanged(() => SelectedItems);
                InvokeOnClosed(DialogViewResult.OK);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public IEnumerable<MultipleSelectionListItem> SelectedItems {
            get
            {
                // Filtered again on each read, and throws if Items is null.
                return Items.Where(item => item.IsSelected);
            }
        }


        public string Title { get; set; }
        public string Message { get; set; }

        public ICommand Apply { get; private set; }
        public ICommand Cancel { get; private set; }

        #region IDialogEvents

        public event DialogEvents.OnClosedEventHandler OnClosed;
        protected virtual void InvokeOnClosed(DialogViewResult result)
        {
            // Copied to a local so a subscriber removed between the null check and the call cannot
            // cause a null delegate to be invoked.
            var handler = OnClosed;
            if (handler != null)
                handler(result);
        }

        #endregion
    }

}
