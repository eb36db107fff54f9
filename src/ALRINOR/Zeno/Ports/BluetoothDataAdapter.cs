/*
 * Gives one Bluetooth RFCOMM link to a remote device a stream-style Read/Write interface and
 * raises connect, disconnect and connection-lost events. Open either dials the remote address for
 * an outgoing link or, for an incoming one, starts an AcceptThread that waits for that address to
 * connect in. Either way, the resulting socket's input and output streams feed Read and Write. A
 * RemoteConnectionListener registered with the application context watches for ACL disconnects of
 * the configured address and reports them through InvokeOnConnectionLost, which for incoming links
 * also restarts listening. Close releases streams, socket, accept thread and the receiver
 * registration, and Open registers the receiver again, so the two can be called in turn.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Reflection;

using log4net;
using Android.App;
using Android.Content;
using Android.Bluetooth;

namespace ALRINOR.Zeno.Ports
{
    public class BluetoothDataAdapter : ISerialDataTransfer, IBluetoothPortEvents
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// -1 makes Open create the socket from the service record UUID; any other value takes the
        /// reflection path instead.
        /// </summary>
        private int m_nChannel = -1;
        private System.IO.Stream m_strmInput;
        private System.IO.Stream m_strmOutput;
        private string m_strBtAddress;
        private BluetoothConnectionType m_eConnectionType = BluetoothConnectionType.Outgoing;

        private BluetoothSocket    m_btSocket;
        private BluetoothDevice    m_btDevice;
        /// <summary>
        /// Set only for incoming links. Close drops it only while it is still alive, so a finished
        /// thread stays referenced and InvokeOnConnectionLost can see that it has ended.
        /// </summary>
        private AcceptThread       m_btAcceptThread;
        private RemoteConnectionListener m_btRemoteConnectionListener;
        private IntentFilter m_intentFilter;
        /// <summary>
        /// Tracks the receiver registration so that Open and Close register and unregister it once
        /// per cycle; Android rejects unregistering a receiver that is not registered.
        /// </summary>
        private bool m_bReceiverRegistered;

        //SPP service UUID 
        internal static readonly Java.Util.UUID SPS_UUID = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// The disconnect receiver is registered here, before Open, so disconnects of the address
        /// are watched from construction until the next Close.
        /// </summary>
        public BluetoothDataAdapter(string strBluetoothAddress, int nChannel = -1, BluetoothConnectionType eConnectionType = BluetoothConnectionType.Outgoing)
        {
            m_nChannel = nChannel;
            m_eConnectionType = eConnectionType;
            m_strBtAddress = strBluetoothAddress;
            
            IntentFilter intentFilter = new IntentFilter();
            intentFilter.AddAction(BluetoothDevice.ActionAclDisconnected);
            intentFilter.AddAction(BluetoothDevice.ActionAclDisconnectRequested);
            m_intentFilter = intentFilter;
            
            m_btRemoteConnectionListener = new RemoteConnectionListener(this);
            Application.Context.RegisterReceiver(m_btRemoteConnectionListener, intentFilter);
            m_bReceiverRegistered = true;
        }

        /// <summary>
        /// Subscriber exceptions are logged and swallowed, so they cannot unwind Open or the accept
        /// thread that raised the event.
        /// </summary>
        private void InvokeOnConnected(string strName, string strAddress)
        {
            try
            {
                if (OnConnected != null)
                    OnConnected.Invoke(strName, strAddress); 
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnDisconnected(string name, string address)
        {
            try
            {
                if (OnDisconnected != null)
                    OnDisconnected.Invoke(name, address); 
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// For an incoming link whose accept thread has already finished, Close followed by Open
        /// starts a new AcceptThread, so the adapter waits for the device to reconnect; Close
        /// raises OnDisconnected along the way. OnConnectionLost is raised only after that, so
        /// subscribers find the new listener already running. A thread that is still waiting is
        /// left alone.
        /// </summary>
        private void InvokeOnConnectionLost(string name, string address)
        {
            try
            {
                if (m_eConnectionType == BluetoothConnectionType.Incoming)
                {
                    if (m_btAcceptThread != null && !m_btAcceptThread.IsAlive)
                    {
                        this.Close(); this.Open();
                    }
                }
                
                if (OnConnectionLost != null)
                    OnConnectionLost.Invoke(name, address); 
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public BluetoothDevice Device
        {
            get { return m_btDevice; }
            set { m_btDevice = value; }
        }

        /// <summary>
        /// AcceptThread hands over an accepted socket through this setter. The setter also rebinds
        /// both streams, so later Read and Write calls use the new socket.
        /// </summary>
        public BluetoothSocket Socket
        {
            get { return m_btSocket; }
            set
            {
                m_btSocket = value;
                m_strmInput  = m_btSocket.InputStream;
                m_strmOutput = m_btSocket.OutputStream;
            }
        }

        /// <summary>
        /// Asks the default adapter for the device at the stored address; any exception, such as
        /// the one thrown for a malformed address, ends in false.
        /// </summary>
        public bool IsBonded()
        {            
            try
            {
                BluetoothDevice btRemoteDevice = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(m_strBtAddress);
                return (btRemoteDevice.BondState == Bond.Bonded); 
            }
            catch (Exception)
            {
            }

            return false;   
        }
        
        #region IVirtualPort Members

        /// <summary>
        /// Reads the address from the connected device, so it has a value only once a device has
        /// been set; assigning it is not supported.
        /// </summary>
        public string  PortName
        {
            get { return m_btDevice.Address; }
            set { throw new NotSupportedException(); }
        }

        public void Init()
        {
        }

        public void Open()
        {
            // Re-registers the disconnect receiver when an earlier Close removed it.
            if (!m_bReceiverRegistered)
            {
                Application.Context.RegisterReceiver(m_btRemoteConnectionListener, m_intentFilter);
                m_bReceiverRegistered = true;
            }

            BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;
            if (!btAdapter.IsEnabled)
                btAdapter.Enable();

            // Always cancel discovery because it will slow down a connection
            btAdapter.CancelDiscovery();

            // If a channel was specified, get the device, else use one of the existing connections
            // Establish a connection with a remote Bluetooth device.
            //
            // Use reflection to bond (the preferred method is to use btDevice.CreateInsecureRfcommSocketToServiceRecord(uuid))
            // when using this class with device's that don't implement the serial port service it is good practice to try bonding. 
            //
            // Some additional information here: - http://stackoverflow.com/questions/13341926/android-bluetooth-connection-failure-after-paring-the-device

            if (m_eConnectionType == BluetoothConnectionType.Incoming)
            {
                // Incoming: Open returns at once. The AcceptThread later installs the socket and
                // raises OnConnected, and until then IsOpen is true only because the thread is
                // alive.
                m_btAcceptThread = new AcceptThread(this);
                m_btAcceptThread.Start();
            }
            else
            {
                // Outgoing: the connection is made on the calling thread, and any failure during
                // socket creation or Connect propagates out of Open.
                m_btDevice = btAdapter.GetRemoteDevice(m_strBtAddress);

                if (m_nChannel == -1)
                {
                    m_btSocket = m_btDevice.CreateInsecureRfcommSocketToServiceRecord(SPS_UUID);
                }
                else
                {
                    // Finds the hidden createRfcommSocket method by name through Java reflection;
                    // Single throws if no declared method matches, or if more than one does.
                    Java.Lang.Reflect.Method method = m_btDevice.Class.GetDeclaredMethods().Single(x => x.Name == "createRfcommSocket");
                    m_btSocket = method.Invoke(m_btDevice, 2) as BluetoothSocket;
                }

                // The fixed pauses of two seconds before Connect and one second after it make
                // every outgoing Open take at least three seconds.
                System.Threading.Thread.Sleep(2000);

                m_btSocket.Connect();

                System.Threading.Thread.Sleep(1000);

                // The streams are taken only after Connect returns, so Read and Write both return
                // 0 until a connection exists.
                m_strmInput  = m_btSocket.InputStream;
                m_strmOutput = m_btSocket.OutputStream;

                InvokeOnConnected(m_btDevice.Name, m_btDevice.Address);
            }
        }

        /// <summary>
        /// Each step is null-checked and any error is logged. The finally block clears the socket,
        /// device and streams and unregisters the receiver even when a step throws, which leaves
        /// the adapter ready for another Open.
        /// </summary>
        public void Close()
        {
            try
            {
                // Close the input and output streams
                if (m_strmInput != null)
                    m_strmInput.Close();
                if (m_strmOutput != null)
                    m_strmOutput.Close();

                // Close the socket
                if (m_btSocket != null)
                    m_btSocket.Close();

                if (m_btAcceptThread != null)
                {
                    if (m_btAcceptThread.IsAlive)
                    {
                        // Stop closes the server socket, which makes a blocked Accept in Run throw
                        // so that the thread exits.
                        m_btAcceptThread.Stop();
                        m_btAcceptThread = null;
                    }
                }

                InvokeOnDisconnected(m_btDevice.Name, m_btDevice.Address);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                m_btSocket     = null;
                m_btDevice     = null;
                m_strmInput    = null;
                m_strmOutput   = null;

                if (m_bReceiverRegistered)
                {
                    Application.Context.UnregisterReceiver(m_btRemoteConnectionListener);
                    m_bReceiverRegistered = false;
                }
            }
        }

        /// <summary>
        /// A connected socket counts as open, and so does a live accept thread that is still
        /// waiting for an incoming peer.
        /// </summary>
        public bool IsOpen()
        {
            if (m_btSocket == null || !m_btSocket.IsConnected)
            {
                if (m_btAcceptThread == null || !m_btAcceptThread.IsAlive)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For SerialDataBuffer class
        /// </summary>
        public int Read(byte[] byBuffer, int nOffset, int nCount)
        {
            // Returns 0 when no stream exists yet, when the stream reports no data available, or
            // when reading throws. An IOException here means the link dropped and is logged only
            // at debug level.
            int nReadCount = 0;
            try
            {
                if (m_strmInput == null)
                {
                    return 0;
                }

                if (m_strmInput.IsDataAvailable())
                {
                    nReadCount = m_strmInput.Read(byBuffer, nOffset, nCount);
                }
            }
            catch (Java.IO.IOException ex)
            {
                log.Debug("Bluetooth connection lost.", ex); // log4net log - debug
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return nReadCount;
        }

        public int Write(byte[] byBuffer, int nOffset, int nCount)
        {
            int nWriteCount = 0;
            try
            {
                // Stream.Write gives no partial count, so a write that returns normally is
                // reported as all nCount bytes.
                if (m_strmOutput != null)
                {
                    m_strmOutput.Write(byBuffer, nOffset, nCount);
                    nWriteCount = nCount;
                }
            }
            catch (Exception)
            {
                
            }

            // 0 when no output stream is open or the write threw, as after a dropped link.
            return nWriteCount;
        }

        #endregion

        #region BluetoothDataAdapter Events

        public event BluetoothPortEvents.OnConnectedEventHandler OnConnected;

        public event BluetoothPortEvents.OnDisconnectedEventHandler OnDisconnected;
        
        public event BluetoothPortEvents.OnConnectionLostEventHandler OnConnectionLost;

        #endregion

        /// <summary>
        /// When this device is not already connectable and discoverable, asks the user, through the
        /// system discoverable request, to make it discoverable for 300 seconds. NewTask is
        /// required because the activity is started from the application context rather than from
        /// an activity.
        /// </summary>
        public static void EnsureDeviceBluetoothDiscoverable()
        {
            try
            {
                if (BluetoothAdapter.DefaultAdapter.ScanMode != ScanMode.ConnectableDiscoverable)
                {
                    Intent discoverableIntent = new Intent(BluetoothAdapter.ActionRequestDiscoverable);
                	discoverableIntent.SetFlags(ActivityFlags.NewTask);
                    discoverableIntent.PutExtra(BluetoothAdapter.ExtraDiscoverableDuration, 300);
                    Application.Context.StartActivity(discoverableIntent);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Waits on an RFCOMM server socket for the configured remote address to connect, then
        /// hands the accepted socket to the owning adapter.
        /// </summary>
        class AcceptThread : Java.Lang.Thread
        {
            private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            BluetoothDataAdapter m_btDataAdapter;
            BluetoothServerSocket m_btServerSocket;

            public AcceptThread(BluetoothDataAdapter btDataAdapter)
            {
                try
                {
                    Name = "BTConnectionListener";

                    m_btDataAdapter = btDataAdapter;
                    
                    BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;

                    // If the listening socket cannot be created, the error is only logged and the
                    // server socket stays null, so Accept in Run throws at once and the thread
                    // ends.
                    m_btServerSocket = btAdapter.ListenUsingRfcommWithServiceRecord("ALRINOR.Zeno.SerialPortService", BluetoothDataAdapter.SPS_UUID);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

            /// <summary>
            /// Accept blocks until a peer connects or the server socket is closed. Closing it
            /// through Stop makes Accept throw, which ends the loop with the terminated message.
            /// </summary>
            public override void Run()
            {
                while (true)
                {
                    try
                    {
                        BluetoothSocket btSocket = m_btServerSocket.Accept();

                        // A connection from any other address is closed and not handed to the
                        // adapter.
                        if (btSocket.RemoteDevice.Address != m_btDataAdapter.m_strBtAddress)
                        {
                            btSocket.Close();
                            continue;
                        }

                        // Socket is set before Device and before the event, so OnConnected
                        // handlers find the streams already bound.
                        m_btDataAdapter.Socket = btSocket;
                        m_btDataAdapter.Device = btSocket.RemoteDevice;
                        m_btDataAdapter.InvokeOnConnected(m_btDataAdapter.Device.Name, m_btDataAdapter.Device.Address);

                        log.Info("Remote device connected successfully");
                        break;
                    }
                    catch (Exception)
                    {
                        log.Info("BTConnectionListener terminated");
                        break;
                    }
                    finally
                    {
                        // The finally block closes the listening socket after every pass,
                        // including the successful one, so no further peer is accepted.
                        this.Stop();
                    }
                }
            }

            /// <summary>
            /// The server socket is nulled after closing, so repeated calls do nothing.
            /// </summary>
            public void Stop()
            {
                try
                {
                    if (m_btServerSocket != null)
                    {
                        m_btServerSocket.Close();
                        m_btServerSocket.Dispose();
                        m_btServerSocket = null;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        class RemoteConnectionListener : BroadcastReceiver
        {
            BluetoothDataAdapter m_btAdapter;

            public RemoteConnectionListener(BluetoothDataAdapter btAdapter)
            {
                m_btAdapter = btAdapter;   
            }

            /// <summary>
            /// The adapter subscribes to both the disconnect-requested and the disconnected
            /// broadcasts, but only ACL disconnected is acted on here; the request broadcast is
            /// ignored.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                try
                {
                    if (intent.Action == BluetoothDevice.ActionAclDisconnected)
                    {
                        // Only an ACL disconnect of this adapter's remote device raises
                        // OnConnectionLost for this adapter.
                        BluetoothDevice btDevice = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        if (btDevice != null && btDevice.Address == m_btAdapter.m_strBtAddress)
                            m_btAdapter.InvokeOnConnectionLost(btDevice.Name, btDevice.Address);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }
    }
}
