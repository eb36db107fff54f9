/*
 * Drives a screen that lists cloud storage accounts, built from the DropBox settings held in
 * system settings. Refresh rebuilds the list and starts a background thread that checks
 * authentication and updates the row through the main thread. A long click enters edit mode and
 * selects a row, and later clicks toggle rows in SelectedAccountItems. DeleteSelectedItems removes
 * those rows and clears the stored DropBox token and account name. AddAccountCommand navigates to
 * the OAuth browser view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using log4net;
using ALRINOR.Zeno.CloudStorage.DropBox;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using DropBoxProvider = ALRINOR.Zeno.CloudStorage.DropBox.DropBoxStorageClient;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AccountInfoViewModel : MvxViewModel
    {
        private ObservableCollection<AccountInfoItemViewModel> m_accountItems;
        private ICommand m_addAccountCommand;
        private ICommand m_deleteSelectedItems;
        private bool m_isEditModeEnabled;
        /// <summary>
        /// Holds the rows picked in edit mode. ItemClick and ItemLongClick keep each row's
        /// IsSelected matched to its membership here.
        /// </summary>
        private ObservableCollection<AccountInfoItemViewModel> m_selectedAccountItems;

        public AccountInfoViewModel()
        {
            // Both collections are created before the commands, so the command lambdas and click
            // handlers find them ready.
            SelectedAccountItems = new ObservableCollection<AccountInfoItemViewModel>();
            AccountItems = new ObservableCollection<AccountInfoItemViewModel>();
            DeleteSelectedItems = new MvxCommand(() =>
            {
                try
                {
                    if (SelectedAccountItems != null)
                    {
                        // Each selected row is dropped from the list and its client token cleared.
                        // The DropBox settings are cleared and saved once per row, whatever that
                        // row's Client is, so deleting any row removes the stored DropBox
                        // credentials.
                        foreach (AccountInfoItemViewModel item in SelectedAccountItems)
                        {
                            AccountItems.Remove(item);
                            item.Client.Token = null;

                            DropBoxSettings setting = ZenoApp.GetInstance().SystemSettings.Get(DropBoxSettings.Name) as DropBoxSettings;
                            if (setting != null)
                            {
                                setting.Token = null;
                                setting.AccountName = null;
                            }

                            ZenoApp.GetInstance().SystemSettings.Save();
                        }
                    }
                    // Afterwards the selection is emptied and edit mode is switched off. Any
                    // exception is only logged.
                    SelectedAccountItems.Clear();
                    IsEditModeEnabled = false;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
            AddAccountCommand = new MvxCommand(() =>
            {
                try
                {
                    MvxBundle bundle = new MvxBundle();
                    // MvxBundle data holds strings, so the type goes in as its namespace-qualified
                    // name from Type.ToString.
                    bundle.Data.Add(OauthWebbrowserViewModel.BundleParameters.ErrorReturnViewModelType, typeof(AccountInfoViewModel).ToString());

                    ShowViewModel<OauthWebbrowserViewModel>(bundle);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
        }

        public ObservableCollection<AccountInfoItemViewModel> AccountItems
        {
            get { return m_accountItems; }
            set
            {
                m_accountItems = value;
                RaisePropertyChanged(() => AccountItems);
            }
        }

        public ICommand AddAccountCommand
        {
            get { return m_addAccountCommand; }
            set
            {
                m_addAccountCommand = value;
                RaisePropertyChanged(() => AddAccountCommand);
            }
        }

        public ICommand DeleteSelectedItems
        {
            get { return m_deleteSelectedItems; }
            set
            {
                m_deleteSelectedItems = value;
                RaisePropertyChanged(() => DeleteSelectedItems);
            }
        }

        public bool IsEditModeEnabled
        {
            get { return m_isEditModeEnabled; }
            set
            {
                m_isEditModeEnabled = value;
                RaisePropertyChanged(() => IsEditModeEnabled);
            }
        }

        public ObservableCollection<AccountInfoItemViewModel> SelectedAccountItems
        {
            get { return m_selectedAccountItems; }
            set
            {
                m_selectedAccountItems = value;
                RaisePropertyChanged(() => SelectedAccountItems);
            }
        }

        /// <summary>
        /// Builds at most one row, and only when DropBox settings exist with a non-blank account
        /// name and token. For example, settings with AccountName "a" and a token give one row
        /// titled "a", while a blank token leaves the list empty.
        /// </summary>
        public void Refresh()
        {
            AccountItems.Clear();
            ISystemSettings settings = ZenoApp.GetInstance().SystemSettings;
            DropBoxSettings dropBoxSettings = settings.Get(DropBoxSettings.Name) as DropBoxSettings;

            if (dropBoxSettings != null && !string.IsNullOrWhiteSpace(dropBoxSettings.AccountName) && !string.IsNullOrWhiteSpace(dropBoxSettings.Token))
            {
                var accInfo = new AccountInfoItemViewModel()
                {
                    Title = dropBoxSettings != null ? dropBoxSettings.AccountName : "",
                    Client = DropBoxProvider.Instance,
                    Description = DropBoxProvider.Instance.Name,
                    ImageId = 2130837601
                };


                // Click events are forwarded with the sender cast back to the row type.
                accInfo.ItemClick += (TwoLineListViewItem context) =>
                {
                    ItemClick((AccountInfoItemViewModel)context);
                };

                accInfo.LongClick += (TwoLineListViewItem context) =>
                {
                    ItemLongClick((AccountInfoItemViewModel)context);
                };

                // The row is added before the thread starts, so the list shows it at once with the
                // stored name.
                AccountItems.Add(accInfo);
                // Authentication and the account lookup run off the UI thread. Every change to the
                // row is posted back through InvokeOnMainThread.
                System.Threading.Thread infoThread = new System.Threading.Thread(() =>
                {
                    InvokeOnMainThread(() =>
                    {
                        try
                        {
                            accInfo.Description = AppCore.Strings.DropboxAuthentication;
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });
                    try
                    {
                    if (DropBoxProvider.Instance.IsAuthenticated())
                    {
                        var accData = DropBoxProvider.Instance.GetAccountData();
                        if (accData != null)
                        {
                            // Update Title
                            InvokeOnMainThread(() =>
                            {
                                try
                                {
                                    accInfo.Title = accData.Name;
                                    accInfo.Description = DropBoxProvider.Instance.Name + " - " + Strings.CloudStorageAccountConnected;
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex);
                                }
                            });

                            // A changed account name is saved from this background thread, so the
                            // next Refresh shows the current name from the start.
                            if (dropBoxSettings != null && accData.Name != dropBoxSettings.AccountName)
                            {
                                dropBoxSettings.AccountName = accData.Name;
                                settings.Save();
                            }
                        }
                    }
                    else
                    {
                        // The row stays in the list but its description shows the failure text.
                        InvokeOnMainThread(() =>
                        {
                            try
                            {
                                accInfo.Description = DropBoxProvider.Instance.Name + " - " + Strings.CloudStorageAccountAuthenticationFailed;
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        });
                    }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });

                infoThread.Start();
            }
        }

        /// <summary>
        /// Toggles a row's place in the selection, but only in edit mode; outside edit mode a click
        /// does nothing. Unselecting the last row ends edit mode: with two rows selected, clicking
        /// both again leaves zero and switches edit mode off.
        /// </summary>
        private void ItemClick(AccountInfoItemViewModel model)
        {
            if (IsEditModeEnabled)
            {
                if (!SelectedAccountItems.Contains(model))
                {
                    SelectedAccountItems.Add(model);
                    model.IsSelected = true;
                }
                else
                {
                    SelectedAccountItems.Remove(model);
                    model.IsSelected = false;
                }
                if (SelectedAccountItems.Count == 0)
                {
                    IsEditModeEnabled = false;
                }
            }
        }

        /// <summary>
        /// Outside edit mode, a long click turns edit mode on first, because ItemClick ignores
        /// clicks otherwise, and then selects the row. Inside edit mode it cancels the mode: every
        /// selected row loses its highlight and the selection is emptied.
        /// </summary>
        private void ItemLongClick(AccountInfoItemViewModel model)
        {
            if (!IsEditModeEnabled)
            {
                IsEditModeEnabled = true;
                ItemClick(model);
            }
            else
            {
                foreach (AccountInfoItemViewModel item in SelectedAccountItems)
                {
                    item.IsSelected = false;
                }
                IsEditModeEnabled = false;
                SelectedAccountItems.Clear();
            }
        }
        /// <summary>
        /// One logger for all instances, named after the declaring type.
        /// </summary>
        static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
