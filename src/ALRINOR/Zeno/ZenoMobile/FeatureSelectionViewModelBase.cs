/*
 * Shared base for the feature-class selection dialogs. It holds the list of selectable rows, the
 * title and message texts, and lazily created commands for OK, Cancel, selecting a row and
 * creating a new feature class. OK and Cancel raise OnClosed with the matching result. Subclasses
 * decide how selection works and how to react when a feature class is created, which is reported
 * back through a messenger subscription made in the constructor.
 */
using System;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Plugins.Messenger;

namespace ALRINOR.Zeno.ZenoMobile
{
    public abstract class FeatureSelectionViewModelBase : MvxViewModel, IDialogEvents
    {
        protected static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string m_strMsg;
        private string m_strTitle;

        private IList<SelectableListViewItem> m_lstItems;
        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        private MvxCommand<SelectableListViewItem> m_cmdSelectItem;
        private MvxCommand m_cmdCreateFClsBtnClicked;
        /// <summary>
        /// Protected so that derived classes can dispose it; this class never releases it.
        /// </summary>
        protected readonly MvxSubscriptionToken m_mvxSubToken;

        public FeatureSelectionViewModelBase(IMvxMessenger messenger)
        {
            // Receives every MvxNotificationMessage, so OnFeatureClassCreated in each subclass has
            // to filter by message Id.
            m_mvxSubToken = messenger.Subscribe<MvxNotificationMessage>(OnFeatureClassCreated, MvxReference.Weak);
        }
        public string CancelButtonText { get { return Strings.Cancel; } }

        /// <summary>
        /// Assigning to the event inside its own class replaces every handler that was added with
        /// +=, leaving only this one.
        /// </summary>
        public void SetOnClosedHandler(DialogEvents.OnClosedEventHandler handler)
        {
            OnClosed = handler;
        }

        public ICommand CreateFeatureClass
        {
            // Built on first read and then reused, so every binding shares one command instance.
            get { return m_cmdCreateFClsBtnClicked = m_cmdCreateFClsBtnClicked ?? new MvxCommand(OnCreateFeatureClassButtonClicked); }
        }

        protected void OnOkButtonClicked()
        {
            try
            {
                // With no handler attached, OK does nothing.
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.OK);
                }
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
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.Cancel);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnCreateFeatureClassButtonClicked()
        {
            try
            {
                // Only opens the creation view; its result comes back later as a
                // FeatureClassCreationViewClosed message to OnFeatureClassCreated.
                ShowViewModel<FeatureClassCreationViewModel>();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected abstract void OnFeatureClassCreated(MvxNotificationMessage message);

        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; RaisePropertyChanged(() => Title); }
        }

        public string Message
        {
            get { return m_strMsg; }
            set { m_strMsg = value; RaisePropertyChanged(() => Message); }
        }

        public ICommand Apply
        {
            get { return m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked); }
        }

        public ICommand Cancel
        {
            get { return m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked); }
        }

        public ICommand SelectItem
        {
            get { return m_cmdSelectItem = m_cmdSelectItem ?? new MvxCommand<SelectableListViewItem>(Select); }
        }

        /// <summary>
        /// Empties the existing list in place, so views bound to that collection see the change; no
        /// list is created if none exists.
        /// </summary>
        public virtual void Clear()
        {
            if (m_lstItems != null)
            {
                m_lstItems.Clear();
            }
        }

        public IList<SelectableListViewItem> FeatureClassItems
        {
            get 
            {
                // Lazily creates an ObservableCollection; if the setter stores null, the next read
                // creates a new empty collection.
                return m_lstItems = m_lstItems ?? new ObservableCollection<SelectableListViewItem>();
            }
            set
            {
                m_lstItems = value;
                RaisePropertyChanged(()=>FeatureClassItems);
            }
        }

        /// <summary>
        /// Called by the SelectItem command and by subclasses after adding a newly created row.
        /// </summary>
        protected abstract void Select(SelectableListViewItem obj);

        public event DialogEvents.OnClosedEventHandler OnClosed;
    }
}
