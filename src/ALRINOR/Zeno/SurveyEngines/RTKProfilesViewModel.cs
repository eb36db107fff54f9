/*
 * Shows the realtime correction profiles held by GNSSMeasurementEngine.ProfileManager as a
 * bindable list of selectable items. A tap has two meanings. Outside selection mode it makes that
 * profile the current, active one and saves it. Inside selection mode it toggles the item in the
 * multi-selection. A separate long-press style command starts selection mode. Deleting asks for
 * confirmation through a dialog and then removes the selected profiles by ID. A messenger
 * subscription reloads the list whenever the profile count changes, and shows a success toast when
 * the count has grown past the value snapshotted when Add was pressed.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    using System;
    using System.Windows.Input;
    using System.Reflection;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using log4net;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using MvvmCross.Plugins.Messenger;
    using ALRINOR.Zeno.GNSS;
    using ALRINOR.Zeno.GNSS.Realtime;
    using ALRINOR.Zeno.AppCore;
    using ALRINOR.Zeno.Framework;

    /// <summary>
    /// A view/model representing a list of realtime profiles.
    /// </summary>
    internal class RTKProfilesViewModel : MvxViewModel, IMultiSelectionViewModel
    {
        #region members
        /// <summary>The Log utility for debug and exception handling.</summary>
        private static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Profile count snapshotted in AddRTKProfile. It is compared against the new count to
        /// decide whether a profile was created.
        /// </summary>
        private int m_nProfileCount = 0;

        /// <summary>Flag to capture state of selection.</summary>
        private bool m_bSelectionStarted;

        /// <summary>Add, delete, share and clear selection command binders.</summary>
        private MvxCommand m_cmdAddProfile;
        private MvxCommand m_cmdDelSelection;
        private MvxCommand m_cmdShareSelection;
        private MvxCommand m_cmdClearSelection;

        /// <summary>The currently active profile item.</summary>
        private SelectableListViewItem m_activeItem;

        /// <summary>Dialog for confirming the delete action.</summary>
        private IDialogViewModel m_dlgConfirmDelete;

        /// <summary>Profile Manager.</summary>
        private RealtimeProfileManager m_rtProfileManager;

        /// <summary>Instance of the subscription token.</summary>
        private readonly MvxSubscriptionToken m_mvxSubToken;

        /// <summary>List of selected items.</summary>
        private List<SelectableListViewItem> m_lstSelectedItems;

        /// <summary>Command binder to select RTKProfile.</summary>
        private MvxCommand<SelectableListViewItem> m_cmdSelectItems;
        /// <summary>
        /// Tap command. Its meaning depends on whether selection mode has started.
        /// </summary>
        private MvxCommand<SelectableListViewItem> m_cmdSelectProfile;

        private ObservableCollection<SelectableListViewItem> m_lstRTKProfileItems;
        #endregion members
        /// <summary>
        /// Used only to show the profile-created toast.
        /// </summary>
        private readonly INotificationManager m_NotificationManager;

        #region events
        /// <summary>
        /// Raised each time SelectProfiles accepts an item, including when selection mode was
        /// already on.
        /// </summary>
        public event MultiSelectionViewModelEvents.OnSelectionStartedEventHandler OnSelectionStarted;
        #endregion events

        /// <summary>
        /// This is a constructor.
        /// </summary>
        /// <param name="messenger">Instance of IMvxMessenger.</param>
        /// <param name="notificationManager">Instance of INotificationManager.</param>
        public RTKProfilesViewModel(IMvxMessenger messenger, INotificationManager notificationManager)
            : base()
        {
            // Assigned outside the try so that it is set even if loading fails.
            m_NotificationManager = notificationManager;
            try
            {
                this.Title = Strings.RealtimeCorrections;
                // The token is kept so the finalizer can unsubscribe it.
                this.m_mvxSubToken = messenger.Subscribe<MvxNotificationMessage>(OnNotificationMessage);
                // LoadProfiles builds m_lstRTKProfileItems and assigns Items itself. The next line
                // repeats that assignment.
                LoadProfiles();
                this.Items = m_lstRTKProfileItems;
                // Created after loading. If anything above throws, this list stays null, and later
                // selection calls fail inside their own try blocks.
                this.m_lstSelectedItems = new List<SelectableListViewItem>();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~RTKProfilesViewModel()
        {
            // Resolves the messenger again instead of keeping the injected one. Any failure is
            // swallowed because this runs on the finalizer thread.
            try
            {
                if (this.m_mvxSubToken != null)
                {
                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<MvxNotificationMessage>(this.m_mvxSubToken);
                }
            }
            catch
            {
                // do nothing.
            }
        }

        //// UI Bindings

        /// <summary>Gets or sets the list of profiles.</summary>
        public ObservableCollection<SelectableListViewItem> Items
        {
            get
            {
                return this.m_lstRTKProfileItems;
            }

            set
            {
                m_lstRTKProfileItems = value;
                this.RaisePropertyChanged(() => this.Items);
            }
        }

        /// <summary>Gets or sets the SelectionStarted flag.</summary>
        public bool SelectionStarted
        {
            get
            {
                return m_bSelectionStarted;
            }

            set
            {
                m_bSelectionStarted = value;
                this.RaisePropertyChanged(() => this.SelectionStarted);
            }
        }

        /// <summary>Gets the Select Item command.</summary>
        public ICommand SelectProfile
        {
            get
            {
                this.m_cmdSelectProfile = this.m_cmdSelectProfile ?? new MvxCommand<SelectableListViewItem>(this.SelectRTKProfile);
                return this.m_cmdSelectProfile;
            }
        }

        /// <summary>Gets the Add Profile command.</summary>
        public ICommand AddProfile
        {
            get
            {
                this.m_cmdAddProfile = this.m_cmdAddProfile ?? new MvxCommand(this.AddRTKProfile);
                return this.m_cmdAddProfile;
            }
        }

        /// <summary>The FireOnSelectionChanged event.</summary>
        private void FireOnSelectionChangedEvent()
        {
            if (OnSelectionChanged != null)
            {
                // Handlers receive the number of selected items, for example to show or hide the
                // multi-selection bar.
                OnSelectionChanged(m_lstSelectedItems.Count);
            }
        }

        /// <summary>Clears the current multi-selection.</summary>
        private void ClearProfileSelection()
        {
            try
            {
                // Leaves selection mode and clears the list before notifying, so handlers see a
                // count of 0. Item flags are reset afterwards.
                this.SelectionStarted = false;
                this.m_lstSelectedItems.Clear();
                this.FireOnSelectionChangedEvent();
                foreach (SelectableListViewItem item in this.m_lstRTKProfileItems)
                {
                    item.IsSelected = false;
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void ShareRTKProfiles()
        {
        }  

        /// <summary>Loads the profiles list from the profile manager.</summary>
        private void LoadProfiles()
        {
            try
            {
                // On a SmartNet rover, only profiles that AppUtilities.IsSmartNetProfile accepts
                // are listed.
                bool isSmartNet = SystemInfo.IsZenoSmartNetRover();
                this.m_rtProfileManager = GNSSMeasurementEngine.ProfileManager;
                // A fresh collection is built on every load, so previously bound items are
                // replaced rather than updated.
                m_lstRTKProfileItems = new ObservableCollection<SelectableListViewItem>();
                bool bFound = false;
                // Only the first profile flagged Active stays active. For example, if profiles A
                // and B are both Active, A becomes m_activeItem and B.Active is set to false in
                // memory; this method does not save it.
                for (int i = 0; i < this.m_rtProfileManager.Count; i++)
                {
                    var profile = this.m_rtProfileManager[i];
                    if (profile != null)
                    {
                        var item = new RTKProfileItem(profile);
                        if (profile.Active && !bFound)
                        {
                            bFound = true;
                            item.IsActive = true;
                            // When no profile is active, m_activeItem keeps whatever it held
                            // before this load.
                            m_activeItem = item;
                        }
                        else
                        {
                            profile.Active = false;
                        }

                        // The filter runs after the active choice, so the active profile can be
                        // one that is not shown in the list.
                        if (!isSmartNet || GNSS.AppUtilities.IsSmartNetProfile(profile))
                        {
                            m_lstRTKProfileItems.Add(item);
                        }
                    }
                }

                // Raises PropertyChanged so bound views switch to the new collection.
                this.Items = m_lstRTKProfileItems;
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        /// <summary>The OnNotificationMessage to act to ProfileCreated message.</summary>
        /// <param name="message">Notification message.</param>
        private void OnNotificationMessage(MvxNotificationMessage message)
        {
            if (message.Id == MvxNotificationMessage.MessageId.RealtimeProfilesCountChanged)
            {
                // For example, with a snapshot of 3 and a new count of 4, the toast shows; a
                // deletion down to 2 shows none. The snapshot starts at 0, so any change that
                // leaves at least one profile shows the toast if Add was never pressed.
                if (GNSSMeasurementEngine.ProfileManager.Count > m_nProfileCount)
                {
                    m_NotificationManager.ShowShort(Strings.ProfileCreationSuccess);
                }

                // Reloads on any count change, including deletions made elsewhere.
                LoadProfiles();
            }
        }

        private void AddRTKProfile()
        {
            // Taken before the wizard opens, so the count-changed message can tell a creation from
            // other changes.
            m_nProfileCount = GNSSMeasurementEngine.ProfileManager.Count;
            ShowViewModel<WizardViewModel>();
        }

        /// <summary>Shows the confirm delete dialog view.</summary>
        private void DeleteRTKProfiles()
        {
            try
            {
                // The dialog is built once and reused, so the OnClosed handler is attached only
                // one time.
                if (this.m_dlgConfirmDelete == null)
                {
                    this.m_dlgConfirmDelete = new ConfirmationDialogViewModel();
                    this.m_dlgConfirmDelete.Title = Strings.DeleteProfile;
                    this.m_dlgConfirmDelete.Message = Strings.ConfirmDeleteProfile;
                    this.m_dlgConfirmDelete.OnClosed += this.DlgConfirmDelete_OnClosed;
                }

                // The stored dialog must also be an MvxViewModel for this cast to succeed.
                this.ShowDialogViewModel((MvxViewModel)this.m_dlgConfirmDelete);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        [Obsolete("Obsolete when IDialogService is used")]
        private void DlgConfirmDelete_OnClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    // Each selected item's Value is treated as an IRealtimeProfile and removed
                    // from the manager by its ID.
                    foreach (var item in m_lstSelectedItems)
                    {
                        this.m_rtProfileManager.RemoveProfile((item.Value as ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile).ID);
                    }

                    // Selection is cleared before reloading, so no stale items stay selected
                    // against the rebuilt collection.
                    this.ClearProfileSelection();
                    this.LoadProfiles();
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void SelectRTKProfile(SelectableListViewItem itemRTKProfile)
        {
            try
            {
                // Inside selection mode a tap toggles membership. A locked item can be deselected
                // but never added.
                if (m_bSelectionStarted)
                {
                    if (itemRTKProfile.IsSelected)
                    {
                        itemRTKProfile.IsSelected = false;
                        m_lstSelectedItems.Remove(itemRTKProfile);
                    }
                    else
                    {
                        if (itemRTKProfile.IsLocked)
                        {
                            // Returning here also skips the selection-changed event, since the
                            // selection did not change.
                            return;
                        }

                        itemRTKProfile.IsSelected = true;
                        m_lstSelectedItems.Add(itemRTKProfile);
                    }

                    // check if any item is selected and enable the multi selection bar.
                    this.FireOnSelectionChangedEvent();
                }
                else
                {
                    // make profile active.
                    ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile currentActiveProfile = null;
                    // The old active item is switched off first. If the tapped item is already the
                    // active one, it is switched off and then straight back on.
                    if (m_activeItem != null)
                    {
                        m_activeItem.IsActive = false;
                        currentActiveProfile = (ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile)(m_activeItem.Value);
                    }

                    itemRTKProfile.IsActive = true;
                    m_activeItem = itemRTKProfile;
                    var profile = (itemRTKProfile.Value as GNSS.Realtime.IRealtimeProfile);
                    // The new profile becomes current and is saved before the previous profile is
                    // saved with its changed state.
                    m_rtProfileManager.CurrentProfile = profile;
                    profile.Save();
                    if (currentActiveProfile != null)
                    {
                        currentActiveProfile.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void SelectProfiles(SelectableListViewItem itemRTKProfile)
        {
            try
            {
                // Locked items cannot start or join a selection.
                if (itemRTKProfile.IsLocked)
                {
                    return;
                }

                if (m_bSelectionStarted)
                {
                    // Re-triggering during selection starts a new list with only this item. Only
                    // the list is cleared here; the IsSelected flags of earlier items are not
                    // reset.
                    this.m_lstSelectedItems.Clear();
                }

                this.SelectionStarted = true;
                itemRTKProfile.IsSelected = true;
                m_lstSelectedItems.Add(itemRTKProfile);

                if (OnSelectionStarted != null)
                {
                    OnSelectionStarted();
                }

                this.FireOnSelectionChangedEvent();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        public override void Start()
        {
            base.Start();
        }

        //// Multi Seleciton view-model information.

        /// <summary>Gets the curent multi-selection command.</summary>
        public ICommand SelectItems
        {
            get
            {
                // The command is created on first read and cached so bindings share one instance.
                this.m_cmdSelectItems = this.m_cmdSelectItems ?? new MvxCommand<SelectableListViewItem>(this.SelectProfiles);
                return this.m_cmdSelectItems;
            }
        }

        /// <summary>Gets the Clear selection command.</summary>
        public ICommand ClearSelection
        {
            get
            {
                this.m_cmdClearSelection = m_cmdClearSelection ?? new MvxCommand(this.ClearProfileSelection);
                return this.m_cmdClearSelection;
            }
        }

        /// <summary>Gets the Delete selection command.</summary>
        public ICommand DeleteSelection
        {
            get
            {
                this.m_cmdDelSelection = m_cmdDelSelection ?? new MvxCommand(this.DeleteRTKProfiles);
                return this.m_cmdDelSelection;
            }
        }

        /// <summary>Gets the Share selection command.</summary>
        public ICommand ShareSelection
        {
            get
            {
                this.m_cmdShareSelection = m_cmdShareSelection ?? new MvxCommand(this.ShareRTKProfiles);
                return this.m_cmdShareSelection;
            }
        }

        /// <summary>FireOnSelectionChanged event.</summary>
        public event MultiSelectionViewModelEvents.OnSelectionChangedEventHandler OnSelectionChanged;
        /// <summary>
        /// Set once in the constructor. The private setter raises no change notification.
        /// </summary>
        public string Title { get; private set; }
    }
}
