/*
 * Shows a list of accounts whose view model drives an Android contextual action mode. When the
 * view model's IsEditModeEnabled turns on, the activity starts an action mode with a delete item,
 * and when it turns off, the mode ends. The action mode title tracks how many accounts are
 * selected, and the options menu item runs the add-account command. Each resume refreshes the view
 * model, and the event handlers log and swallow exceptions.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/settings")]
    public class AccountInfoView : Framework.MvxAddableListActivityEx
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The running contextual action mode. It is null whenever edit mode is off, so every
        /// handler checks it before use.
        /// </summary>
        private ActionMode m_actionMode = null;
        /// <summary>
        /// Created once in OnCreate; it supplies the delete menu item each time an action mode
        /// starts.
        /// </summary>
        private AppCore.ActionModeCallback m_actionModeCallback = null;

        /// <summary>
        /// Null when the base view model is missing or is not an AccountInfoViewModel, which is why
        /// callers test it before use.
        /// </summary>
        private AccountInfoViewModel ViewModel
        {
            get { return base.ViewModel as AccountInfoViewModel; }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.Title = Strings.SetDropBoxTitle;
            var res = base.OnCreateOptionsMenu(menu);
            // MenuItem is the item the base class exposes after building the menu. Its click runs
            // the add-account command and returns true to mark the click handled.
            this.MenuItem.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener(item =>
            {
                ViewModel.AddAccountCommand.Execute(null);
                return true;
            }));

            return res;
        }

        protected override void OnResume()
        {
            base.OnResume();
            try {
                // Refreshing on every resume means that returning from another activity shows
                // current data.
                if (ViewModel != null)
                {
                    ViewModel.Refresh();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {

            SetContentView(Resource.Layout.AccountInfoView);

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += (sender, args) =>
                    {
                        try
                        {
                            switch (args.PropertyName)
                            {
                                // Starting stores the new mode. Ending finishes the mode first and
                                // then clears the field, so a later selection change does not
                                // retitle a closed mode.
                                case "IsEditModeEnabled":
                                    if (ViewModel.IsEditModeEnabled)
                                        m_actionMode = this.StartActionMode(m_actionModeCallback);
                                    else
                                    {
                                        if (m_actionMode != null)
                                            m_actionMode.Finish();
                                        m_actionMode = null;
                                    }
                                    break;

                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                };

                ViewModel.SelectedAccountItems.CollectionChanged += (sender, args) =>
                {
                    try
                    {
                        // The title shows the selected count, e.g. three selected accounts give
                        // "3"; with no action mode running, the change is ignored.
                        if (m_actionMode != null)
                            m_actionMode.Title = ViewModel.SelectedAccountItems.Count.ToString();
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                };

                // The callback is built after the handlers are attached, but those handlers read
                // it only when an event fires later.
                m_actionModeCallback = new AppCore.ActionModeCallback();
                m_actionModeCallback.OnCreateActionModeEvent += m_actionModeCallback_OnCreateActionModeEvent;

            }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

        }

        private void m_actionModeCallback_OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try {
            // Adds item id 1 in group 0 with order 1, shown as an icon in the bar at all times.
            var m_deleteMenu = menu.Add(0, 1, 1, Resource.Drawable.delete);
            m_deleteMenu.SetIcon(Resource.Drawable.delete);
            m_deleteMenu.SetShowAsAction(ShowAsAction.Always);
            m_deleteMenu.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                {
                    try
                    {
                        // An exception from the delete command is logged here, and the click is
                        // still reported as handled.
                        ViewModel.DeleteSelectedItems.Execute(null);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                    return true;
                }));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

        }

        /// <summary>
        /// Names TocView as the parent activity type the base class asks for.
        /// </summary>
        protected override Type ParentActivity
        {
            get { return typeof(TocView); }
        }

    }
}
