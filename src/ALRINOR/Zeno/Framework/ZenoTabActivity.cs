/*
 * Base tab activity: on create it fixes portrait orientation, registers itself as ThemeManager's
 * active view, applies the Theme value and enables the action bar Up arrow when ShowUpNavigation
 * is true, and OnDestroy clears the active view. Subclasses override ShowUpNavigation,
 * ParentActivity and Theme to change this, and a Home tap navigates up to ParentActivity.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Content.PM;

using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;

using log4net;
using Android.Support.V4.App;

namespace ALRINOR.Zeno.Framework
{
 
    public class ZenoTabActivity : MvxTabActivity
    {
        private static string HELP_FILE = "file://mnt/sdcard/Alrinor%20Geosystems/Zeno/Help/Index.html";
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Type m_typeParentActivity;

        /// <summary>
        /// Gets a value indicating whether [show up navigation].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show up navigation]; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool ShowUpNavigation 
        { 
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Up navigation happens only when this returns a type.
        /// </summary>
        protected virtual System.Type ParentActivity
        {
            get
            {
                return m_typeParentActivity;
            }
        }

        protected virtual int Theme
        {
            get
            {
                return ThemeManager.ActivityTheme;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                RequestedOrientation = ScreenOrientation.Portrait;
                ThemeManager.ActiveView = this;
                SetTheme(Theme);
                // Subclasses that return false keep the action bar without the Up arrow.
                if (ShowUpNavigation)
                {
                    ActionBar.SetDisplayHomeAsUpEnabled(true);
                }

                // Keeps the soft keyboard hidden when the activity gets focus.
                Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                // Cleared after base teardown; the next activity to be created sets it again in
                // its OnCreate.
                ThemeManager.ActiveView = null;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

       

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                var id = item.ItemId;

                if (id == Android.Resource.Id.Home)
                {
                    if (ParentActivity != null)
                    {
                        Intent upIntent = new Intent(this, ParentActivity);
                        NavUtils.NavigateUpTo(this, upIntent);
                    }
                    // Home is reported as handled even with no parent, so the base handler never
                    // receives it.
                    return true;
                }

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return base.OnOptionsItemSelected(item);
        }
    }

    /// <summary>
    /// Non-generic shorthand that fixes the view model type to MvxViewModel.
    /// </summary>
    public class ZenoActivity : ZenoActivity<MvxViewModel>
    {
        
    }
}
