/*
 * Wraps Android Bluetooth discovery and turns its broadcasts into events. The constructor gets the
 * default adapter, asks for it to be enabled, and registers a nested receiver for discovery
 * started, device found and discovery finished. StartScan restarts discovery and clears the set of
 * reported addresses, and the receiver passes each broadcast to the matching Fire method. Devices
 * are reported at most once per scan, keyed by address. Dispose unregisters the receiver.
 */
using System;
using System.Collections.Generic;

using log4net;

using Android.Bluetooth;
using Android.Content;
using Android.App;

namespace ALRINOR.Zeno.SurveyEngines
{
    class BluetoothManager : IDisposable
    {
        public delegate void OnScanStartedEventHandler();
        public delegate void OnScanFinishedEventHandler();
        public delegate void OnBluetoothDeviceFoundEventHandler(BluetoothDevice Device);

        public event OnScanStartedEventHandler OnScanStarted;
        public event OnScanFinishedEventHandler OnScanFinished;
        public event OnBluetoothDeviceFoundEventHandler OnBluetoothDeviceFound;

        private EventReceiver m_eventReceiver;
        /// <summary>
        /// Addresses already reported in the current scan. StartScan clears it, so a device seen in
        /// an earlier scan is reported again.
        /// </summary>
        private List<string> m_lstBtAddress;
        /// <summary>
        /// A static field, so every instance shares it, and each constructor assigns it again.
        /// </summary>
        private static BluetoothAdapter m_btAdapter;

        private static readonly ILog log = LogManager.GetLogger
        (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public BluetoothManager()
        {
            try
            {
                // Enable is only requested and the constructor continues right away; nothing here
                // waits for the adapter to turn on.
                m_btAdapter = BluetoothAdapter.DefaultAdapter;

                if (!m_btAdapter.IsEnabled)
                {
                    m_btAdapter.Enable();
                }

                // One receiver is registered for three filters. The single UnregisterReceiver in
                // Dispose removes all three.
                m_eventReceiver = new EventReceiver(this);

                IntentFilter intentfilter = new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished);
                Application.Context.RegisterReceiver(m_eventReceiver, intentfilter);

                intentfilter = new IntentFilter(BluetoothAdapter.ActionDiscoveryStarted);
                Application.Context.RegisterReceiver(m_eventReceiver, intentfilter);

                intentfilter = new IntentFilter(BluetoothDevice.ActionFound);
                Application.Context.RegisterReceiver(m_eventReceiver, intentfilter);

                m_lstBtAddress = new List<string>();
            }
            catch (Exception ex)
            {
                // log4net is given a null message and the exception.
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// Cancels any scan still running before clearing the address list and starting again.
        /// Results arrive later through the receiver.
        /// </summary>
        public void StartScan()
        {
            try
            {
                if (m_btAdapter.IsDiscovering)
                    StopScan();

                m_lstBtAddress.Clear();
                m_btAdapter.StartDiscovery();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// Returns false when the adapter was never assigned, for example when the constructor
        /// failed before that point.
        /// </summary>
        public bool IsScanning()
        {
            if (m_btAdapter != null)
                return m_btAdapter.IsDiscovering;

            return false;
        }

        public void StopScan()
        {
            try
            {
                m_btAdapter.CancelDiscovery(); 
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// Unregisters the receiver, so the manager hears no more discovery broadcasts.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Application.Context.UnregisterReceiver(m_eventReceiver);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// Deduplicates by address. For example, if the same device is broadcast twice during one
        /// scan, only the first call reaches subscribers. Nothing is recorded while no handler is
        /// attached.
        /// </summary>
        private void FireOnBluetoothDeviceFound(BluetoothDevice Device)
        {
            if ((OnBluetoothDeviceFound != null) &&
                !m_lstBtAddress.Contains(Device.Address))
            {
                m_lstBtAddress.Add(Device.Address);
                OnBluetoothDeviceFound(Device);
            }
        }

        private void FireOnScanFinished()
        {
            if (OnScanFinished != null)
            {
                OnScanFinished();
            }
        }

        private void FireOnScanStarted()
        {
            // The null-conditional call skips the raise when no handler is attached.
            OnScanStarted?.Invoke();
        }

        /// <summary>
        /// Receives the adapter's broadcasts and sends each action to the matching Fire method of
        /// the owning manager. Actions it does not check for are ignored.
        /// </summary>
        private class EventReceiver : BroadcastReceiver
        {
            private BluetoothManager m_btManager;
            private static readonly ILog log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            public EventReceiver(BluetoothManager btManager)
            {
                m_btManager = btManager;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                try
                {
                    string action = intent.Action;

                    if (action == BluetoothDevice.ActionFound)
                    {
                        // The found device comes from the intent's ExtraDevice extra.
                        BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        m_btManager.FireOnBluetoothDeviceFound(device);
                    }
                    else if (action == BluetoothAdapter.ActionDiscoveryStarted)
                    {
                        m_btManager.FireOnScanStarted();
                    }
                    else if (action == BluetoothAdapter.ActionDiscoveryFinished)
                    {
                        m_btManager.FireOnScanFinished();
                    }
                }
                catch (Exception e)
                {
                    log.Error(null, e);
                }
            }
        }
    }
}
