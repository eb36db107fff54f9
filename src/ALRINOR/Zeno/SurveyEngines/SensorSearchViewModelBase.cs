/*
 * Base view model for sensor search screens that holds a title, a searching flag and an observable
 * list of connectable devices for binding. Initialization marks the screen as searching before
 * base initialization runs and sets IsInitialized after it. Subclasses supply the real behaviour
 * through SwitchSensor and SetSearch, which the two commands invoke.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyDevices;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System.Reflection;
using static Android.Manifest;
using Android.App;
using Android.Bluetooth;
using Android.Content;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class SensorSearchViewModelBase : BaseViewModel
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string m_strTitle;
        private bool m_bIsSearching;
        private ObservableCollection<ConnectableDeviceViewModelBase> m_lConnectableDevices = new ObservableCollection<ConnectableDeviceViewModelBase>();

        protected INotificationManager m_Notifications;
        public SensorSearchViewModelBase(INotificationManager notifications)
        {
            m_Notifications = notifications;
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            // Set before base initialization so bindings already show the searching state and the
            // Stop text; IsInitialized turns true only after base.InitFromBundle returns.
            IsSearching = true;
            base.InitFromBundle(parameters);
            IsInitialized = true;
        }
        public bool BluetoothDeviceSelected
        {
            get; set;
        }
        public bool IsSearching
        {
            get { return m_bIsSearching; }
            set
            {
                m_bIsSearching = value;
                // SearchText is derived from this flag, so its change is raised as well.
                RaisePropertyChanged(() => IsSearching);
                RaisePropertyChanged(() => SearchText);
            }
        }
        public string SearchText
        {
            get { return m_bIsSearching ? Strings.Stop : Strings.Search; }
        }
        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; RaisePropertyChanged(() => Title); }
        }
        public ICommand SetSearchCommand
        {
            get { return new MvxCommand(SetSearch); }
        }
        public ICommand SwitchSensorCommand
        {
            get { return new MvxCommand<ConnectableDeviceViewModelBase>(SwitchSensor); }
        }
        public ObservableCollection<ConnectableDeviceViewModelBase> Sensors
        {
            get { return m_lConnectableDevices; }
            set
            {
                // Copies the given items into a new collection, so later changes to the caller's
                // collection are not seen; a null value throws from the ObservableCollection
                // constructor.
                m_lConnectableDevices = new ObservableCollection<ConnectableDeviceViewModelBase>(value);
                RaisePropertyChanged(() => Sensors);
            }
        }
        public bool IsInitialized
        {
            get;
            private set;
        }

        protected virtual void SwitchSensor(ConnectableDeviceViewModelBase toSensor)
        {
            // virtual, should be overridden
        }
        /// <summary>
        /// The default behaviour only toggles the flag, which also flips SearchText between Stop
        /// and Search.
        /// </summary>
        protected virtual void SetSearch()
        {
            // virtual should be overridden
            this.IsSearching = !this.IsSearching;
        }
    }
}
