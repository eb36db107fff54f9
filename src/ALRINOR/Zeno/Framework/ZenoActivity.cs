/*
 * A generic base activity for the app's MvvmCross screens. On create it applies the current theme
 * and orientation, shows the up arrow by default, and registers itself as ThemeManager.ActiveView
 * until it is destroyed. For screens with a ZenoViewModel it adds an info menu item that opens the
 * view model's InfoUrl in a web-view dialog. Home goes to the parent activity or finishes, and
 * KeyUp subscribers get first chance at each key release before two hardware key codes are
 * checked. Derived classes override ParentActivity and Theme to change navigation and styling.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Views;

namespace ALRINOR.Zeno.Framework
{
    public class ZenoActivity<T> : MvxActivity<T>, IKeyEvents where T : class, IMvxViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The local help page that ShowHelp opens in the browser.
        /// </summary>
        private static readonly string HELP_FILE = "file:///mnt/sdcard/Alrinor%20Geosystems/Zeno/Help/Index.html";

        #region events
        /// <summary>
        /// Raised first in OnKeyUp. A subscriber that sets Handled stops any further processing of
        /// that key.
        /// </summary>
        public event EventHandler<Android.Views.View.KeyEventArgs> KeyUp;
        #endregion
        
        #region properties
        bool m_bShowUpNavigation;
        /// <summary>
        /// The setter also updates the action bar when there is one; without an action bar, only
        /// the field changes.
        /// </summary>
        public bool ShowUpNavigation
        {
            get { return m_bShowUpNavigation; }
            set
            {
                m_bShowUpNavigation = value;
                if (ActionBar != null)
                {
                    ActionBar.SetDisplayHomeAsUpEnabled(m_bShowUpNavigation);
                }
            }
        }

        private Type m_typeParentActivity;
        /// <summary>
        /// Null in this class, and with null, Home just finishes the activity. Subclasses return a
        /// type to navigate up to it instead.
        /// </summary>
        protected virtual Type ParentActivity
        {
            get { return m_typeParentActivity; }
        }
        #endregion
        #region overwritten

        /// <summary>
        /// The theme applied in OnCreate; subclasses may return another resource id.
        /// </summary>
        protected virtual int Theme
        {
            get
            {
                return ThemeManager.ActivityTheme;
            }
        }

        public void ShowHelp()
        {
            Intent myIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(HELP_FILE));
            myIntent.SetFlags(ActivityFlags.NewTask);
            // Points the intent at one browser component instead of letting the system choose a
            // viewer, and NewTask starts it in its own task.
            myIntent.SetComponent(new Android.Content.ComponentName("com.android.browser", "com.android.browser.BrowserActivity"));
            StartActivity(myIntent);
        }

        # region IMenuItem Actions
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                // Only screens whose view model is a ZenoViewModel get the info item.
                if (ViewModel is ZenoViewModel)
                {
                    ZenoViewModel vm = ViewModel as ZenoViewModel;

                    IMenuItem item = menu.Add(0, 0, 0, Strings.ActivityInfo);
                    item.SetIcon(Android.Resource.Drawable.IcMenuHelp).SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener(item1 =>
                    {
                        try
                        {
                            WebViewDialogViewModel vmInfo = new WebViewDialogViewModel();
                            vmInfo.Url = vm.InfoUrl;
                            // Shows the info page as a dialog driven by a new
                            // WebViewDialogViewModel.
                            MvxExtensions.ShowDialogViewModel(null, vmInfo);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                        return true;
                    })).SetShowAsAction(ShowAsAction.Always);
                }

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // Returning true shows the menu even when no item was added.
            base.OnCreateOptionsMenu(menu);
            return true;
        }
        # endregion

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            // Handled starts out false, and subscribers may set it to claim the key.
            var args = new Android.Views.View.KeyEventArgs(false, keyCode, e);
            if (KeyUp != null) KeyUp(this, args);
            if (args.Handled)
                return true;

            try
            {
                // handle keycodes of hardware keys here, because they are not mappable via view
                switch ((int)keyCode)
                {
                    case 131:
                        ShowHelp();
                        args.Handled = true;
                        break;
                    case 133:
                        {
                            string sLogFile = string.Format("{0}/ZenoMobile_{1}.log", Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, DateTime.Now.ToString("yyMMdd_HHmmss"));
                            // logcat -d dumps the current buffer and exits, and -f names the
                            // output file.
                            Java.Lang.Runtime.GetRuntime().Exec(new string[] { "logcat", "-d", "-f", sLogFile });

                            Android.Widget.Toast.MakeText(this, "Logfile created.", ToastLength.Short).Show();
                            break;
                        }
                }
            }
            catch
            {
            }
            // Exceptions in the switch are discarded. A key counts as handled only if its case
            // completed; otherwise the base implementation decides.
            return args.Handled || base.OnKeyUp(keyCode, e);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                switch (item.ItemId)
                {
                    case global::Android.Resource.Id.Home:
                        // Home is consumed only while up navigation is shown; otherwise it falls
                        // through to the base handler.
                        if (ShowUpNavigation)
                        {
                            if (ParentActivity != null)
                            {
                                NavUtils.NavigateUpTo(this, new Intent(this, ParentActivity)); // Navigate to the parent activity
                            }
                            else
                            {
                                Finish();   // just leave this activity
                            }
                            return true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return base.OnOptionsItemSelected(item);
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // The orientation depends on SystemInfo.IsZeno20(). Behind follows the activity
                // beneath in the stack, while SensorLandscape allows landscape in either
                // direction.
                RequestedOrientation = SystemInfo.IsZeno20() ? ScreenOrientation.Behind : ScreenOrientation.SensorLandscape;
                // Registers this activity with the theme manager, and OnDestroy resets the entry
                // to null.
                ThemeManager.ActiveView = this;
                SetTheme(Theme);
                
                ShowUpNavigation = true;
                // The keyboard starts hidden, and the window resizes when the keyboard opens.
                Window.SetSoftInputMode(SoftInput.StateHidden | SoftInput.AdjustResize);
            }
            catch (Exception ex)
            {
                // Creation failures are logged only at debug level.
                log.Debug(ex.Message, ex);
            }
        }
        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                ThemeManager.ActiveView = null;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion
    }
}
