/*
 * An Android activity for antenna search that reuses the sensor search screen but binds it to an
 * AntennaSearchViewModel. OnCreate turns the AutoClose intent flag into an MvxBundle. It loads the
 * view model through the MvvmCross loader when none is attached and initialises it once, all
 * before the base class inflates the bound layout. OnPause runs the view model's search command
 * whenever a search is still in progress as the activity leaves the foreground.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Bluetooth;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GNSS.Devices;

namespace ALRINOR.Zeno.SurveyEngines
{
    [Activity(Icon = "@drawable/settings")]
    public class AntennaSearchView : MeasurementDeviceSearchView
    {
        #region Private Data

        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // The flag defaults to false when the starting intent carries no AutoClose extra;
                // it is passed on to the view model as the string "True" or "False".
                bool bAutoClose = Intent.GetBooleanExtra(AutoClose, false);
                Dictionary<string, string> bundleParams = new Dictionary<string, string> { { AutoClose, bAutoClose.ToString() } };
                MvxBundle bundle1 = new MvxBundle(bundleParams);

                if (ViewModel == null)
                {
                    var vmLoader = Mvx.Resolve<IMvxViewModelLoader>();
                    ViewModel = (MvxViewModel)(AntennaSearchViewModel)vmLoader.LoadViewModel(new MvxViewModelRequest(typeof(AntennaSearchViewModel), bundle1, null, null), null);
                }

                // The IsInitialized check keeps Init from running a second time when the activity
                // is recreated with a view model that is already set up.
                if (!(ViewModel as AntennaSearchViewModel).IsInitialized)
                {
                    ViewModel.Init(bundle1);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // This runs even if view model setup threw, because errors are only logged. The base
            // call sets the sensor title and layout, so the Antenna title must be assigned after
            // it.
            base.OnCreate(bundle);
            this.Title = Strings.Antenna;
        }

        protected override void OnPause()
        {
            base.OnPause();
            try
            {
                // If the cast gives null, the resulting exception is logged and pausing continues
                // normally.
                if ((ViewModel as AntennaSearchViewModel).IsSearching)
                {
                    (ViewModel as AntennaSearchViewModel).SetSearchCommand.Execute(null);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
