/*
 * An abstract MvvmCross dialog fragment that switches its host activity to the dialog theme on
 * create and back to the activity theme on destroy. Theme can be overridden, but the restore in
 * OnDestroy always uses ThemeManager.ActivityTheme.
 */
using log4net;
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.FullFragging.Fragments;

namespace ALRINOR.Zeno.Framework
{
	public abstract class ZenoDialog : MvxDialogFragment
	{
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        protected virtual int Theme
        {
            get
            {
                return ThemeManager.DialogTheme;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            try
            {
                // Sets the theme on the host Activity, not only on this fragment, and logs any
                // failure.
                Activity.SetTheme(Theme); 
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                // Restores the activity theme regardless of which theme was active before this
                // dialog opened.
                Activity.SetTheme(ThemeManager.ActivityTheme); 
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

    }
}
