/*
 * Drives a Disto over two TCP connections to the same address. Commands go out on Port, and their
 * replies come back through m_tcpReader into m_distoSubscriptions. Unsolicited device events
 * arrive on a second connection whose reader feeds EventChannelReaderDataReceived. Instance
 * commands are queued and drained by a background sending thread. Connect must follow setting
 * Port; it opens both connections, starts the readers and starts a thread that checks every five
 * seconds by network ping plus a protocol Ping, disconnecting on failure. IsConnected and
 * IsDeviceLeveled each subscribe a one-off callback, queue a command and block up to five seconds
 * for the reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Threading;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyDevices;
using log4net;
using IVirtualPort = ALRINOR.Zeno.Ports.IVirtualPort;

namespace ALRINOR.Zeno.Disto.Devices
{
    public class DistoDevice : ISurveyDevice2, IDistoDevice, IDistoDeviceEvents, ISurveyDeviceEvents
    {
        /// <summary>
        /// The command connection uses 22222 and the event connection 22223 on the same IP address,
        /// as Connect shows.
        /// </summary>
        internal const short UDP_BROADCAST_PORT = 22222;
        internal const short TCP_COMMUNICATION_PORT = 22222;
        internal const short TCP_EVENT_PORT = 22223;
        /// <summary>
        /// Milliseconds. 5000 is both the network ping timeout and how long IsConnected and
        /// IsDeviceLeveled wait for a reply, so a single Ping call can block for about ten seconds.
        /// </summary>
        const short DISTO_CONNECTION_TIMEOUT = 5000;
        /// <summary>
        /// How long Stop waits for the sending thread to signal m_stopSendingHandle.
        /// </summary>
        const short STOP_SENDING_TIMEOUT = 3000;
        const short PING_LOOP_SLEEP = 5000;
        #region members

        /// <summary>
        /// Second connection for unsolicited device events, created anew by each Connect. Ping and
        /// IsConnected dereference it, so they need a prior Connect.
        /// </summary>
        ITcpIpPort m_tcpClientEventChannel;
        AsyncCallback m_readCallBack;
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pending outgoing commands with their protocol. Send enqueues and SendingJob dequeues,
        /// each under a lock on the queue itself.
        /// </summary>
        private Queue<KeyValuePair<CommandProtocol, string>> m_commands;
        private DistoResponseReader m_tcpReader;
        private DistoResponseReader m_tcpReaderEventChannel;
        private Thread m_sendingThread;
        private AutoResetEvent m_connectionWaitHandle;
        /// <summary>
        /// Signalled by SendingJob as it exits, so Stop can wait for the thread to finish.
        /// </summary>
        private AutoResetEvent m_stopSendingHandle;

        private Exception m_connectionError;
        private bool m_isDeviceLeveled;
        private ITcpIpPort m_virtualPort;
        private DistoCommandSubscription m_distoSubscriptions;
        /// <summary>
        /// Loop condition of PingJob; set by Connect and cleared by Stop.
        /// </summary>
        private bool m_isDistoAliveCheckRunning;
        
        #endregion
        
        #region constructor

        public DistoDevice()
        {
            m_commands = new Queue<KeyValuePair<CommandProtocol, string>>();
            m_distoSubscriptions = new DistoCommandSubscription();
            m_connectionWaitHandle = new AutoResetEvent(false);
            m_stopSendingHandle = new AutoResetEvent(false);
            // Each reader gets a line-reading function and a data-available check. Both swallow
            // exceptions and return null or false, so port failures are logged rather than thrown
            // to the reader.
            m_tcpReader = new DistoResponseReader(() =>
                {
                    try
                    {
                        return Port.ReadLine();
                    }
                    catch (System.Exception e)
                    {
                        log.Error(e.Message, e);
                    }

                    return null;
                },
                                       () =>
                                           {
                                               try
                                               {
                                                   // Port is tested for null first because it stays
                                                   // null until the property is set.
                                                   return  Port != null && Port.BytesToRead > 0 && Port.IsOpen;

                                               }
                                               catch (System.Exception e)
                                               {
                                                   log.Debug(e.Message, e);
                                                   return false;
                                               }
                                           });

            m_tcpReaderEventChannel = new DistoResponseReader(() =>
            {
                try
                {
                    // The event channel is held as ITcpIpPort and cast to IVirtualPort for line
                    // and status access.
                    return ((IVirtualPort)m_tcpClientEventChannel).ReadLine();
                }
                catch (System.Exception e)
                {
                    log.Error(e.Message, e);
                }
                return null;
            },
                      () =>
                      {
                          try
                          {
                              return m_tcpClientEventChannel != null && ((IVirtualPort)m_tcpClientEventChannel).IsOpen
                                     && ((IVirtualPort)m_tcpClientEventChannel).BytesToRead > 0;
                          }
                          catch (System.Exception e)
                          {
                              log.Debug(e.Message, e);
                              return false;
                          }
                      });
            m_tcpReader.Name = "Tcp Reader";
            m_tcpReaderEventChannel.Name = "Tcp Event Reader";
            m_sendingThread = new Thread(SendingJob);
            
        }


        #endregion

        #region properties
        /// <summary>
        /// True while a sending thread is looping. Send sets it before starting the thread, and
        /// Stop clears it.
        /// </summary>
        public bool IsSending { get; private set; }

        #endregion

        #region private methods

        /// <summary>
        /// Called with each line from the event channel. The line is parsed into typed args, and
        /// only DistoEventEventArgs instances are dispatched on their EventCode to the device's
        /// public events.
        /// </summary>
        private void EventChannelReaderDataReceived(DistoResponseReceivedArgs responseReceivedArgs)
        {

            var eventArgs = DistoCommandCodeHelper.CreateCommandEventArgs(responseReceivedArgs.Response) as DistoEventEventArgs;

			if (eventArgs != null)
			{
			    log.Debug("Message with code received: " + eventArgs.EventCode);

                switch ((DistoEventCodes)eventArgs.EventCode)
                {
                    // m_isDeviceLeveled is only updated while OnDeviceLeveled has subscribers.
                    case DistoEventCodes.LevelStatus:
                        if (OnDeviceLeveled != null)
                        {
                            var eA = eventArgs as DistoLevelStatusEventArgs;
                            if (OnDeviceLeveled != null && eA != null)
                            {

                                if (IsLeveled(eA.LevelStatus))
                                {
                                    m_isDeviceLeveled = true;
                                }
                                else
                                {
                                    m_isDeviceLeveled = false;
                                }

                                OnDeviceLeveled(m_isDeviceLeveled);
                                log.Debug("LevelMessage Received: " + eA.LevelStatus);
                            }
                            else
                            {
                                log.Debug("args nto of typed disto level status event args");
                            }
                            
                        }

                        break;
                    // A polar measurement without an image is reported with a null image argument.
                    case DistoEventCodes.MeasurePolar:

                         var de = eventArgs as DistoEventMeasurePolarEventArgs;
                         if (de != null)
                         {
                             if (OnPointMeasured != null)
                             {
                                 log.Debug(string.Format("invoking OnPointMeasured: HZ:{0}, V:{1}, Dist:{2}", de.HZ, de.V , de.Dist));
                                 OnPointMeasured(de.HZ, de.V, de.Dist, null);
                             }
                             else
                             {
                                 log.Debug("no lsitender on OnPointMeasured");
                             }
                         }
                        else
                         {
                            log.Debug("error while casting to DistoEventMeasurePolarEventArgs");
                         }

                        break;

                    // Same as MeasurePolar, but the ImageSvga bytes are passed along.
                    case DistoEventCodes.MeasurePolarImage:

                        var deArg = eventArgs as DistoEventMeasurePolarImageEventArgs;
                        if (deArg != null)
                        {
                            log.Debug(string.Format("invoking OnPointMeasured: HZ:{0}, V:{1}, Dist:{2}", deArg.HZ, deArg.V, deArg.Dist));
                            if (OnPointMeasured != null)
                            {
                                OnPointMeasured(deArg.HZ, deArg.V, deArg.Dist, deArg.ImageSvga);
                            }
                            else
                            {
                                log.Debug("no lsitender on OnPointMeasured");
                            }   
                        }
                        else
                        {
                            log.Debug("error while casting to DistoEventMeasurePolarImageEventArgs");
                        }

                        break;

                    default:
                        log.Debug("received unknown DistoEventCode");
                        break;
                }

			}
			else
			{
				log.Debug("eventchannel got null as eventargs parameter");
			}
            
        }

        /// <summary>
        /// Only the two tilt-plane-determined states count as leveled; every other status reads as
        /// not leveled.
        /// </summary>
        private bool IsLeveled(LevelStatus status)
        {
            return status == LevelStatus.TiltPlaneRedermined || status == LevelStatus.TiltPlaneRedeterminedAndChanged;
        }

        /// <summary>
        /// Queues the attribute's code for the sending thread. An enum member without
        /// DistoCommandInfoAttribute throws CommandNotSupportedException to the caller.
        /// </summary>
        private void Send(DistoCommands command)
        {
            var info = DistoCommandCodeHelper.GetCommandInfo(command);
            if (info != null)
            {
                Send(info.CommandCode, info.Protocol);
            }
            else
            {
                throw new CommandNotSupportedException(command);
            }
        }

        /// <summary>
        /// Writes straight to the given port, bypassing the queue and the sending thread. Every
        /// failure, including an unsupported command, is logged and swallowed.
        /// </summary>
        internal static void Send(DistoCommands command, IVirtualPort port)
        {
            try
            {
                var info = DistoCommandCodeHelper.GetCommandInfo(command);
                if (info != null)
                {
                    log.Debug("sending: " + info.CommandCode);
                    port.WriteLine(info.CommandCode);
                }
                else
                {
                    throw new CommandNotSupportedException(command);
                }
            }
            catch (Exception e)
            {
                log.Debug(string.Format("error while using generic send method: " + e.Message), e);
            }

        }

        /// <summary>
        /// The command is enqueued before the thread check, so a command added while SendingJob
        /// runs is picked up on its next pass. IsSending is set before Start, so the new thread's
        /// loop condition already holds.
        /// </summary>
        private void Send(string command, CommandProtocol protocol)
        {
            lock (m_commands)
            {
                m_commands.Enqueue(new KeyValuePair<CommandProtocol, string>(protocol, command));
            }
            if(!IsSending || m_sendingThread == null)
            {
                IsSending = true;
                m_sendingThread = new Thread(SendingJob);
                m_sendingThread.Start();
            }
            log.Debug(string.Format("added command: {0} to sending queue and started thread if not running", command));
        }

        /// <summary>
        /// Example: "AB" becomes the bytes 0x41 0x42 0x0D; characters outside ASCII are encoded as
        /// '?'.
        /// </summary>
        internal static byte[] GetBytesWithCr(string command)
        {
            return System.Text.Encoding.ASCII.GetBytes(command + "\r");
        }
        
        /// <summary>
        /// A closed or missing port only logs and drops the command. A write that throws gets one
        /// retry after Port is closed and reopened, and a failed retry is only logged.
        /// </summary>
        private void SendTcp(string command)
        {
            try
            {
                    //expected  errors
                    if(Port != null && Port.IsOpen)
                    {
                        Port.WriteLine(command);   
                    }
                    else
                    {
                        log.Debug(string.Format("cannot send tcp command. DetailedInfo is Port null:{0}; is Port open: {1}", Port == null, Port != null && Port.IsOpen));
                    }
            }
            catch(Exception e)
            {
                log.Debug("error while sending via tcp: " + e.Message, e);

                try
                {
                    if (Port != null)
                    {
                        log.Debug("fallback! closing, opening, sending - port");
                        Port.Close();
                        Port.Open();
                        Port.WriteLine(command);                        
                    }
                }
                catch (Exception)
                {
                    log.Debug("fallback failed: " + e.Message, e);
                }

            }

        }

        /// <summary>
        /// Polls the queue every 100 ms while IsSending holds. A Udp command throws, which ends the
        /// loop. Either way the finally signals the wait handle and calls Stop, which also clears
        /// the ping loop flag, so any exit of this thread ends the alive check too.
        /// </summary>
        private void SendingJob()
        {
            try
            {
				while (IsSending)
				{
				    if (m_commands.Count > 0)
				    {
				        KeyValuePair<CommandProtocol, string> sendingCommand;
				        lock (m_commands)
				        {
				            sendingCommand = m_commands.Dequeue();
				        }
                        log.Debug("sending command: " + sendingCommand.Value + "via :" + sendingCommand.Key);
				        switch (sendingCommand.Key)
				        {
				            case CommandProtocol.Udp:
				                throw new NotSupportedException("disto device is not able to send udp commands");

				            case CommandProtocol.Tcp:
				                SendTcp(sendingCommand.Value);
				                break;

				            default:
				                break;
				        }
				    }
				    Thread.Sleep(100);
				}
            }
            catch(Exception e)
            {
                log.Debug("error while sending message to disto", e);
            }
            finally
            {
                log.Debug("sending thread run out");
                // Set before Stop so that, on an exception exit where IsSending is still true,
                // Stop's WaitOne on this same thread returns at once instead of waiting three
                // seconds.
                m_stopSendingHandle.Set();
                Stop();
            }
        }

        /// <summary>
        /// Runs on the thread started by Connect. A failed check calls Disconnect, which clears
        /// m_isDistoAliveCheckRunning through Stop and so ends the loop, then raises
        /// OnConnectionLost on this thread. A successful check sleeps five seconds. An exception is
        /// logged, and the next check starts without sleeping.
        /// </summary>
        private void PingJob()
        {
            while(m_isDistoAliveCheckRunning)
            {
                try
                {
                    var result = Ping();
                    switch (result)
                    {
                        case DistoPingResult.Success:
                            log.Debug("disto available" + SerialNumber);
                            break;
                        case DistoPingResult.Timeout:
                            log.Debug("disto network ping timed out");
                            break;
                        case DistoPingResult.NoProtocolResponse:
                            log.Debug("disto no protocol response");
                            break;
                        case DistoPingResult.Unknown:
                            log.Debug("unknown error");
                            break;
                    }


                    if (result != DistoPingResult.Success)
                    {
                        Disconnect();
                        if (OnConnectionLost != null)
                        {
                            OnConnectionLost(result);
                        }
                    }
                    else
                    {
                        Thread.Sleep(PING_LOOP_SLEEP);
                    }
                }
                catch (Exception e)
                {
                    log.Debug("exception while pinging: " + e.Message, e);
                }
            }
            log.Debug("pinging job run out");
        }

        /// <summary>
        /// Clears both loop flags. For the sending thread it also drops the reference and waits up
        /// to STOP_SENDING_TIMEOUT for SendingJob's exit signal; it does not wait for the ping
        /// thread.
        /// </summary>
        private void Stop()
        {
            log.Debug("stopping disto threads");
            if (m_isDistoAliveCheckRunning)
            {
                log.Debug("stopping disto reading loop");
                m_isDistoAliveCheckRunning = false;

            }
            if (IsSending)
            {
                log.Debug("stopping disto reading loop");
                IsSending = false;
                m_sendingThread = null;
                if(!m_stopSendingHandle.WaitOne(STOP_SENDING_TIMEOUT))
                {
                    log.Debug("Closing sending thread timed out after:" + STOP_SENDING_TIMEOUT);
                }
            }
        }

        #endregion

        #region public methods
        
        /// <summary>
        /// Sends MeasureAngle and waits up to DISTO_CONNECTION_TIMEOUT for the reply routed through
        /// m_distoSubscriptions. Returns false on timeout or when the reply is not
        /// DistoMeasureAngleEventArgs. The subscription is removed on both paths.
        /// </summary>
        public bool IsDeviceLeveled()
        {
            bool isDeviceLeveled = false;
            var isAliveEvent = new AutoResetEvent(false);

			Action<DistoCommandEventArgs> action = args =>
			   {
			       var eventArgs = args as DistoMeasureAngleEventArgs;
			       if (eventArgs != null)
			       {
			           isDeviceLeveled = IsLeveled(eventArgs.LevelStatus);
			       }
			       isAliveEvent.Set();
			   };

			m_distoSubscriptions.AddSubscription(DistoCommands.MeasureAngle, action);
            Send(DistoCommands.MeasureAngle);

            if (!isAliveEvent.WaitOne(DISTO_CONNECTION_TIMEOUT))
            {
                log.Debug("isconnected ping timedout after: " + DISTO_CONNECTION_TIMEOUT);
            }
            m_distoSubscriptions.RemoveSubscription(DistoCommands.MeasureAngle, action);
            return isDeviceLeveled;
        }

        /// <summary>
        /// Combines a network check and a protocol check. The ping status maps Success to Success,
        /// TimedOut to Timeout and anything else to Unknown; a failed IsConnected then overrides
        /// all of these with NoProtocolResponse.
        /// </summary>
        public DistoPingResult Ping()
        {
            var pingresult = DistoPingResult.Success;
            var ping = new Ping();
            // Pings the event channel's address, which Connect copies from Port.
            PingReply reply = ping.Send(m_tcpClientEventChannel.IPAddress, DISTO_CONNECTION_TIMEOUT);


            switch (reply.Status)
            {
                case IPStatus.Success:
                    pingresult = DistoPingResult.Success;
                    break;

                case IPStatus.TimedOut:
                    pingresult = DistoPingResult.Timeout;
                    break;

                default:
                    pingresult = DistoPingResult.Unknown;
                    break;
            }

            if(!IsConnected())
            {
                pingresult = DistoPingResult.NoProtocolResponse;
            }

            return pingresult;
        }

        #endregion

        #region ISurveyDevice implementation

        public string Name
        {
            get { return "Disto S910"; }
        }

        /// <summary>
        /// The setter accepts only an ITcpIpPort and throws NotSupportedException otherwise, null
        /// included; Connect further casts the port to the concrete TcpIpPort.
        /// </summary>
        public IVirtualPort Port
        {
            get
            {
                return m_virtualPort;
            }

            set
            {
                if (!(value is ITcpIpPort))
                {
                    throw new NotSupportedException("only tcp port connection is supported with disto");
                }

                m_virtualPort = (ITcpIpPort)value;
            }
        }

		/// <summary>
		/// OnConnect is raised before anything opens. The command port is closed and reopened, a
		/// new event connection to the same address on TCP_EVENT_PORT is opened, both readers are
		/// hooked and started, and the alive-check thread begins. Any failure in that sequence is
		/// wrapped in ConnectionErrorException with the port's address. An exception from an
		/// OnConnected handler is logged and rethrown unchanged.
		/// </summary>
		public void Connect()
		{
			if (Port == null)
			{
				throw new ConnectionErrorException("no Port to connect defined", null, null);
			}

			if (OnConnect != null)
			{
				OnConnect.Invoke();
			}

			try
			{

                Port.Close();
                Port.Open();

                m_tcpClientEventChannel = new TcpIpPort(((TcpIpPort)Port).IPAddress, TCP_EVENT_PORT);
                if (((IVirtualPort)m_tcpClientEventChannel).IsOpen)
                {
                    ((IVirtualPort)m_tcpClientEventChannel).Close();
                }
                ((IVirtualPort)m_tcpClientEventChannel).Open();

                // Disconnect removes exactly these two handlers, so each Connect should be matched
                // by a Disconnect before the next one.
                m_tcpReader.OnDataReceived += m_distoSubscriptions.CommandReaderDataReceived;
				m_tcpReaderEventChannel.OnDataReceived += EventChannelReaderDataReceived;

                m_tcpReader.Start();
				m_tcpReaderEventChannel.Start();

                Thread pingthread = new Thread(PingJob);
			    // The flag is set before Start so that PingJob's loop condition holds on its first
			    // check.
			    m_isDistoAliveCheckRunning = true;
				pingthread.Start();
			}
			catch (Exception e)
			{
				log.Debug("error while connection to disto", e);
                throw new ConnectionErrorException("connect failed", ((TcpIpPort) Port).IPAddress, e);
			}

			try
			{
				if (OnConnected != null)
				{
					log.Debug("onconnected invoked");
					OnConnected.Invoke();
				}
			}
			catch (Exception e)
			{
				log.Debug(e.Message, e);
				throw;
			}


		}

		/// <summary>
		/// Order matters: Stop halts the sending and alive-check loops first, then the handlers are
		/// unhooked, the readers stopped and both ports closed, between OnDisconnect and
		/// OnDisconnected. Any exception is logged and swallowed, skipping the remaining steps.
		/// PingJob also calls this from its own thread.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Threading.WaitHandle.WaitOne(System.Int32,System.Boolean)")]
		public void Disconnect()
		{
			try
			{
				log.Debug("disconnecting");
				Stop();

				m_tcpReaderEventChannel.OnDataReceived -= EventChannelReaderDataReceived;
				m_tcpReader.OnDataReceived -= m_distoSubscriptions.CommandReaderDataReceived;

				if (OnDisconnect != null)
				{
					OnDisconnect();
				}

				if (m_tcpReader != null)
				{
					m_tcpReader.Stop();
				}

				if (m_tcpReaderEventChannel != null)
				{
					m_tcpReaderEventChannel.Stop();
				}

				if (Port != null)
				{
					Port.Close();
				}
				if (m_tcpClientEventChannel != null)
				{
					((IVirtualPort)m_tcpClientEventChannel).Close();
				}



				if (OnDisconnected != null)
				{
					OnDisconnected();
				}
			}
			catch (Exception e)
			{
				log.Debug("error while disconnecting: " + e.Message, e);
			}
		}

		/// <summary>
		/// Sends Ping and waits up to DISTO_CONNECTION_TIMEOUT for any reply routed to the Ping
		/// subscription; the callback sets the captured flag from another thread. Even with a
		/// reply, a closed event channel makes the result false.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Threading.WaitHandle.WaitOne(System.Int32,System.Boolean)")]
		public bool IsConnected()
		{
			bool isConnected = false;
			var isConnectedEvent = new AutoResetEvent(false);

			Action<DistoCommandEventArgs> action = e =>
			   {
			       log.Debug("is connected response handling");
			       isConnected = true;
			       isConnectedEvent.Set();
			   };

			m_distoSubscriptions.AddSubscription(DistoCommands.Ping, action);
			Send(DistoCommands.Ping);

            if (!isConnectedEvent.WaitOne(DISTO_CONNECTION_TIMEOUT))
            {
                log.Debug("isconnected ping timedout after: " + DISTO_CONNECTION_TIMEOUT);
            }
            m_distoSubscriptions.RemoveSubscription(DistoCommands.Ping, action);
            log.Debug("isconnected: " + isConnected);

			if (!((IVirtualPort)m_tcpClientEventChannel).IsOpen)
			{
				log.Debug("tcp channel is not open");
				isConnected = false;
			}
			return isConnected;
		}

		/// <summary>
		/// Reading this property always throws NotSupportedException.
		/// </summary>
		public Guid DriverID
		{
			get { throw new NotSupportedException(); }
		}

		public string SerialNumber { get; set; }
		public string FirmwareVersion { get; set; }

		#endregion

		#region events
		/// <summary>
		/// These are raised from the event channel reader's callback. OnConnectionLost is raised on
		/// the ping thread, not on the thread that called Connect.
		/// </summary>
		public event DistoDeviceEvents.OnDeviceLeveledHandler OnDeviceLeveled;
		public event DistoDeviceEvents.OnPointMeasuredHandler OnPointMeasured;
		public event DistoDeviceEvents.OnConnectionLostHandler OnConnectionLost;

		public event SurveyDeviceEvents.OnConnectEventHandler OnConnect;
		public event SurveyDeviceEvents.OnConnectedEventHandler OnConnected;
		public event SurveyDeviceEvents.OnDisconnectEventHandler OnDisconnect;
		public event SurveyDeviceEvents.OnDisconnectedEventHandler OnDisconnected;
		#endregion

		/// <summary>
		/// Thrown by the instance Send for an enum member without DistoCommandInfoAttribute; the
		/// message names the command.
		/// </summary>
		internal class CommandNotSupportedException : Exception
		{
			internal CommandNotSupportedException(DistoCommands command)
				: base("Command is not supported: " + command)
			{
				Command = command;
			}

			DistoCommands Command { get; set; }
		}


    }
}
