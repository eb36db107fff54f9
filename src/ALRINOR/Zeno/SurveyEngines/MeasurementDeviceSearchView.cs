/*
 * The base activity for sensor search screens. It remembers at construction whether Bluetooth was
 * already on. On destroy it switches Bluetooth off again only if this screen's use turned it on
 * and no Bluetooth device was chosen, and then disposes the view model. AutoClose is the shared
 * key that subclasses read from the intent.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Bluetooth;

using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.Droid.BindingContext;

using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;

namespace ALRINOR.Zeno.SurveyEngines
{
    [Activity(Icon = "@drawable/settings")]
    public class MeasurementDeviceSearchView : ZenoActivity
    {
        #region Constructor

        public MeasurementDeviceSearchView()
            : base()
        {
            // Records the Bluetooth state at construction. DefaultAdapter is null on hardware
            // without Bluetooth, so there is nothing to turn off again on exit.
            m_bBluetoothEnabled = BluetoothAdapter.DefaultAdapter?.IsEnabled ?? true;
        }

        #endregion

        #region Private Data

        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The false initialiser is overwritten because the constructor body runs after field
        /// initialisers.
        /// </summary>
        bool m_bBluetoothEnabled = false;

        /// <summary>
        /// Used both as the intent extra name and as the view model bundle key, so callers and
        /// AntennaSearchView must use this exact string.
        /// </summary>
        public const string AutoClose = "AutoClose";
        #endregion

        #region Android Built-in Methods and Event Handlers

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.Title = Strings.Sensor;
            this.SetContentView(Resource.Layout.sensor_search_view);
        }


        /// <summary>
        /// Bluetooth is disabled only when all three hold: it was off at construction, it is now
        /// enabled or discovering, and the view model reports no Bluetooth device selected. A
        /// chosen device keeps its link.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                // Base teardown runs first; anything thrown by it or below is logged, so the
                // remaining cleanup may be skipped.
                base.OnDestroy();
                IGNSSDevice device = GNSSMeasurementEngine.Device;
                if (!m_bBluetoothEnabled)
                {
                    if (BluetoothAdapter.DefaultAdapter.IsEnabled || BluetoothAdapter.DefaultAdapter.IsDiscovering)
                    {
                        if (!(ViewModel as SensorSearchViewModelBase).BluetoothDeviceSelected)
                        {
                            BluetoothAdapter.DefaultAdapter.Disable();
                        }
                    }
                }
                (ViewModel as IDisposable)?.Dispose();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion
    }
}
