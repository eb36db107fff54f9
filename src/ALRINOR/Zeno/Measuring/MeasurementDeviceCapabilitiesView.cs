/*
 * Defines the Android screens for measurement devices: four activities and one dialog fragment.
 * Each activity calls the base OnCreate, sets a title and inflates one layout; the sensor settings
 * and cable detector screens share the generic settings layout and differ only in title.
 * MeasurementValueDefinitionView takes its title from its view model instead of a fixed string.
 * The dialog wraps a binding-inflated offsets layout in an AlertDialog and closes it when its view
 * model raises OnClosed.
 */
using Android.Content;
using Android.OS;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyEngines;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins;
using System;
using ALRINOR.Zeno.Measuring;
using MvvmCross.Binding.Droid.Views;
using Android.Views;
using Android.Widget;
using MvvmCross.Core.Views;
using Android.Graphics;
using MvvmCross.Platform;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Binding.Droid.BindingContext;
using System.Reflection;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Activity that shows the capabilities layout under the Output title.
    /// </summary>
    [Android.App.Activity(Icon = "@drawable/settings")]
    public class MeasurementDeviceCapabilitiesView : ZenoActivity
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = SurveyEngines.Strings.Output;
            SetContentView(SurveyEngines.Resource.Layout.measurement_device_capabilities);
        }
    }

    class MeasurementDevicePositionOffsetsDialogView : MvxDialogFragment
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stays null when ViewModel is some other type, and that null later decides whether the
        /// close handler is attached.
        /// </summary>
        MeasurementDevicePositionOffsetsDialogViewModel m_vmOffsetsDialog;

        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            // The builder uses the current top activity. If binding fails below, the error is
            // logged and a dialog without the custom view is still returned.
            var builder = new Android.App.AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);//Get the builder
            try
            {
                m_vmOffsetsDialog = ViewModel as MeasurementDevicePositionOffsetsDialogViewModel;
                // Must run before BindingInflate below, which reads BindingContext; if that
                // context is not an MvxAndroidBindingContext, the cast yields null and the call
                // throws into the catch.
                EnsureBindingContextSet(savedInstanceState);

                //Add the custom view to it
                var view = (BindingContext as MvxAndroidBindingContext).BindingInflate(SurveyEngines.Resource.Layout.measurement_device_position_offsets, null);
                var coord = new Rect();
                Activity.Window.DecorView.GetWindowVisibleDisplayFrame(coord);
                // Reached only when inflation succeeded, so after a logged failure the builder
                // holds no custom view.
                builder.SetView(view);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // Runs whether or not the try block completed, so a dialog is always created and
            // returned.
            var dlg = builder.Create();
            if (m_vmOffsetsDialog != null)
            {
                // Closing the view model cancels the dialog. The handler is attached only when
                // ViewModel has the expected type.
                m_vmOffsetsDialog.OnClosed += new DialogEvents.OnClosedEventHandler((result) =>
                {
                    // The lambda captures this dlg instance, so a close from the view model
                    // cancels exactly the dialog returned below.
                    dlg.Cancel();
                });
            }
            return dlg;
        }
    }

    [Android.App.Activity(Icon = "@drawable/settings")]
    public class MeasurementDeviceSettingsView : ZenoActivity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = SurveyEngines.Strings.SensorSettings;
            SetContentView(SurveyEngines.Resource.Layout.generic_settings_view);
        }
    }

    [Android.App.Activity(Icon = "@drawable/settings")]
    public class CableDetectorsSettingsView : ZenoActivity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Unlike the other activities, this title comes from the SurveyDevices string
            // resources rather than SurveyEngines.
            Title = ALRINOR.Zeno.SurveyDevices.Strings.SensorCategoryCableDetectorName;
            SetContentView(SurveyEngines.Resource.Layout.generic_settings_view);
        }
    }

    [Android.App.Activity(Label = "", Icon = "@drawable/settings")]
    public class MeasurementValueDefinitionView : ZenoActivity
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // The cast expects a MeasurementValueDefinitionViewModel; any other view model type
            // makes this line throw.
            Title = (ViewModel as MeasurementValueDefinitionViewModel).Title;
            SetContentView(SurveyEngines.Resource.Layout.measurement_value_definiton);
        }
    }
}
