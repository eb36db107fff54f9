/*
 * Provides an activity that shows the symbology editing layout, plus three empty subclasses that
 * register separate activity types sharing that same behaviour. On create, each activity sets its
 * title and content view. Each names TocView as its parent for up navigation and disposes its view
 * model when stopped. Any exception in these lifecycle steps is logged and not rethrown.
 */
using System;
using System.Reflection;

using Android.App;
using MvvmCross.Binding.Droid.Views;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Util;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Android.App.Activity(Icon = "@drawable/settings")]
    public class EditSymbologyBaseView : ALRINOR.Zeno.Framework.ZenoActivity
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Up navigation returns to TocView, whichever subclass is showing.
        /// </summary>
        protected override Type ParentActivity
        {
            get
            {
                return typeof(TocView);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                Title = Strings.Symbology;

                SetContentView(Resource.Layout.Layout_Symbology);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnStop()
        {
            try
            {
                base.OnStop();

                // Disposal happens in OnStop rather than OnDestroy, so it also runs when the
                // activity is only hidden behind another one.
                if (ViewModel is IDisposable)
                {
                    ((IDisposable)ViewModel).Dispose();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
    }

    /// <summary>
    /// Adds no members; it only registers a distinct activity type that inherits every base
    /// behaviour, as do the two classes below.
    /// </summary>
    [Android.App.Activity(Icon = "@drawable/settings")]
    public class EditSymbologyFeatureLayerView : EditSymbologyBaseView
    {
    }

    [Android.App.Activity(Icon = "@drawable/settings")]
    public class EditSymbologyVirtualCadLayerView : EditSymbologyBaseView
    {
    }

    [Android.App.Activity(Icon = "@drawable/settings")]
    public class EditSymbologyCadLayerView : EditSymbologyBaseView
    {
    }
}
