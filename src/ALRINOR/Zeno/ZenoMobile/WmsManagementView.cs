/*
 * Runs a list activity whose menu adds a service and whose contextual action mode offers delete
 * and rename for the current selection. A change to IsInActionMode on the view model, moved onto
 * the UI thread, starts or finishes the action mode. Selection changes update the bar's title and
 * decide which action items are visible. Closing the bar from the UI sets the flag back to false
 * through the callback. On resume the activity either closes itself because AutoClose is set or
 * calls Refresh on the view model, and on pause it calls Clean, so the data is rebuilt each time
 * the screen returns.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
    using System;
    using System.Reflection;

    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using log4net;
    using ALRINOR.Zeno.AppCore;
    using ALRINOR.Zeno.DataSources;
    using ALRINOR.Zeno.Framework;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Droid.FullFragging.Views;
    using MvvmCross.Plugins.Messenger;
    using MvvmCross.Platform;
    using MvvmCross.Platform.Droid.Platform;
    using Android.Content;

    [Activity(Icon = "@drawable/caption_wms")]
    internal class WmsManagementView : MvxAddableListActivityEx
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IMenuItem m_deleteMenu;
        private IMenuItem m_renameMenu;
        private ActionMode m_actionMode;
        private ActionModeCallback m_actionModeCallback;

        protected WmsManagementViewModel ViewModel { get { return base.ViewModel as WmsManagementViewModel; } }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                this.Title = Strings.ManageWebMapService;

                this.SetContentView(Resource.Layout.view_wms_manage);

                // The handler ignores which item was clicked and always runs AddServiceCommand,
                // returning true to mark the click as handled.
                this.MenuItemClickCommand = item =>
                    {
                        ViewModel.AddServiceCommand.Execute(null);
                        return true;
                    };

                (ViewModel as MvxNotifyPropertyChanged).PropertyChanged += (sender, args) =>
                {
                    switch (args.PropertyName)
                    {
                        // Any other property name is ignored by this switch.
                        case "IsInActionMode":
                            // View model events may come from a worker thread, and action mode
                            // calls have to run on the UI thread.
                            this.RunOnUiThread(() =>
                            {
                                try
                                {
                                    if (ViewModel.IsInActionMode)
                                    {
                                        m_actionMode = this.StartActionMode(m_actionModeCallback);
                                    }
                                    else
                                    {
                                        if (m_actionMode != null)
                                        {
                                            m_actionMode.Finish();
                                        }
                                        // Setting the field to null stops the selection handler
                                        // from updating a bar that has already finished.
                                        m_actionMode = null;

                                        ViewModel.ClearSelection();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex);
                                }
                            });
                            break;
                    }
                };

                ViewModel.SelectedItems.CollectionChanged += (sender, args) =>
                {
                    this.RunOnUiThread(() =>
                    {
                        try
                        {
                            // With two items selected, the title reads "2", delete is shown and
                            // rename is hidden. With one item selected, both are shown, and with
                            // none, delete stays visible while rename is hidden.
                            if (m_actionMode != null)
                            {
                                m_actionMode.Title = ViewModel.SelectedItems.Count.ToString();
                                m_deleteMenu.SetVisible(true);
                                m_renameMenu.SetVisible(ViewModel.SelectedItems.Count == 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });
                };

                m_actionModeCallback = new ActionModeCallback();
                m_actionModeCallback.OnCreateActionModeEvent += OnCreateActionModeEvent;
                // Keeps the view model in step when the user dismisses the bar directly rather
                // than through the flag.
                m_actionModeCallback.OnDestroyActionModeEvent += (mode) =>
                {
                    m_actionMode = null;
                    ViewModel.IsInActionMode = false;
                };
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                WmsManagementViewModel model = this.ViewModel;
                // AutoClose is checked first, so a set flag closes the activity as soon as it
                // comes back to the foreground and Refresh is skipped.
                if (model.AutoClose)
                {
                    this.Finish();
                    return;                    
                }
                model.Refresh();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();

                // Clean runs each time the activity leaves the foreground, and the matching
                // Refresh in OnResume rebuilds the data.
                ViewModel.Clean();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try
            {
                // Rename gets order 1 and delete gets order 2, so rename is placed first; both
                // items have no title and show only their icons.
                m_renameMenu = menu.Add(0, 0, 1, null);
                m_renameMenu.SetIcon(Resource.Drawable.layer_rename);

                m_deleteMenu = menu.Add(1, 1, 2, null);
                m_deleteMenu.SetIcon(Resource.Drawable.layer_remove);
                m_deleteMenu.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener((item) =>
                    {
                        ViewModel.DeleteServiceCommand.Execute(null);
                        return true;
                    }));
                m_renameMenu.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener((item) =>
                        {
                            ViewModel.RenameServiceCommand.Execute(null);
                            return true;
                        }));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
