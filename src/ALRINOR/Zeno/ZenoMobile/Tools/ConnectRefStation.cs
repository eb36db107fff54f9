/*
 * Toolbar toggle that connects or disconnects the GNSS engine's real-time correction provider.
 * Init attaches to the engine's device events and correction provider events, and every one of
 * them goes through InvokeOnStateChanged. That method keeps the cached m_eState and raises
 * OnStateChanged only when the value differs. Disabled follows a disconnected device, Enabled a
 * connected device, and Pressed a connected or requested correction link. Execute switches between
 * Enabled and Pressed at once, then runs the matching connect or disconnect on a background task,
 * and the provider's events update the state again afterwards.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Util;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Map;
using System;
using System.Reflection;
using System.Threading.Tasks;

using LogManager = log4net.LogManager;
using ILog = log4net.ILog;
using Java.Lang.Reflect;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.ZenoMobile.Tools
{
	internal class ConnectRefStation : ZenoTool, IToolEvents
	{
		#region Data Members

		public static new Guid GUID = new Guid("{D13AC2BA-83C2-4D94-949B-8374900B5DB6}");

		private static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private ISurveySystem m_surveySystem;

		private ISurveyEngineEvents m_surveyEngineEvents;

		private IGNSSCorrectionDataProviderEvents m_CorrectionDataProviderEvents;

		/// <summary>
		/// Starts as Disabled, so a first Init with no connected device raises no event. State
		/// returns this cached value and does not query the device.
		/// </summary>
		private ToolState m_eState = ToolState.Disabled;

		#endregion

		#region Constructors

		public ConnectRefStation()
			: base(GUID, Strings.ConnectRefStationToolName, "", "", Strings.ConnectRefStationTooltip, Resource.Drawable.RefStation)
		{
		}

		#endregion

		#region Events

		public event ToolEvents.OnStateChangedEventHandler OnStateChanged;

		public event ToolEvents.OnBitmapChangedEventHandler OnBitmapChanged;

		#endregion

		#region Callbacks

		private void OnDeviceDisconnected()
		{
			InvokeOnStateChanged(ToolState.Disabled);
		}

		private void OnDeviceConnected()
		{
			InvokeOnStateChanged(ToolState.Enabled);
		}

		private void OnDeviceChanged(ISurveyDevice NewDevice)
		{
			InvokeOnStateChanged(State);
		}

		private void OnCorrectionProviderConnected()
		{
			InvokeOnStateChanged(ToolState.Pressed);
		}

		private void OnCorrectionProviderDisconnected()
		{
			try
			{
				// When the provider drops, the tool falls back to Enabled or Disabled depending on
				// whether the GNSS device itself is still connected.
				InvokeOnStateChanged(m_surveySystem.Engine.Device.IsConnected() ? ToolState.Enabled : ToolState.Disabled);
			}
			catch(Exception exp)
			{
				log.Error(exp);
			}
		}

		private void InvokeOnStateChanged(ToolState eNewState)
		{
			try
			{
				// Repeated notifications stop here. For example, Execute sets Pressed, then the
				// provider's connected event asks for Pressed again and raises nothing.
				if (m_eState == eNewState)
					return;
				
				m_eState = eNewState;
				if (OnStateChanged != null)
					OnStateChanged(eNewState);
			}
			catch (Exception exp)
			{
				log.Error(exp);
			}
		}

		#endregion

		#region Properties

		public override ToolState State
		{
			get
			{
				return m_eState;
			}
		}
		#endregion

		#region Methods

		public override void Init(IApplication app)
		{
			try
			{
				m_app = app;
				m_surveySystem = ((ISurveySystemContainer)app).GetSurveySystemByClsid(GNSS.GNSSSurveySystem.Clsid);
				if (m_surveySystem == null)
					return;

				// Handlers from an earlier Init are detached from both event sources first, so a
				// second Init does not subscribe twice.
				if (m_surveyEngineEvents != null)
				{
					m_surveyEngineEvents.OnSurveyDeviceChanged -= new SurveyEngineEvents.OnSurveyDeviceChangedEventHandler(OnDeviceChanged);
					m_surveyEngineEvents.OnSurveyDeviceConnected -= new SurveyEngineEvents.OnSurveyDeviceConnectedEventHandler(OnDeviceConnected);
					m_surveyEngineEvents.OnSurveyDeviceDisconnected -= new SurveyEngineEvents.OnSurveyDeviceDisconnectedEventHandler(OnDeviceDisconnected);
				}

				if (m_CorrectionDataProviderEvents != null)
				{
					m_CorrectionDataProviderEvents.OnConnectedToCorrectionProvider -= new GNSSCorrectionDataProviderEvents.OnConnectedEventHandler(OnCorrectionProviderConnected);
					m_CorrectionDataProviderEvents.OnDisconnectedFromCorrectionProvider -= new GNSSCorrectionDataProviderEvents.OnDisconnectedEventHandler(OnCorrectionProviderDisconnected);
				}

				m_surveyEngineEvents = (ISurveyEngineEvents)m_surveySystem.Engine;

				if (m_surveyEngineEvents != null)
				{
					m_surveyEngineEvents.OnSurveyDeviceChanged += new SurveyEngineEvents.OnSurveyDeviceChangedEventHandler(OnDeviceChanged);
					m_surveyEngineEvents.OnSurveyDeviceConnected += new SurveyEngineEvents.OnSurveyDeviceConnectedEventHandler(OnDeviceConnected);
					m_surveyEngineEvents.OnSurveyDeviceDisconnected += new SurveyEngineEvents.OnSurveyDeviceDisconnectedEventHandler(OnDeviceDisconnected);
				}

				// The same engine object also serves as the correction provider event source. A
				// failed cast is caught below and logged.
				m_CorrectionDataProviderEvents = (IGNSSCorrectionDataProviderEvents)m_surveySystem.Engine;
				m_CorrectionDataProviderEvents.OnConnectedToCorrectionProvider += new GNSSCorrectionDataProviderEvents.OnConnectedEventHandler(OnCorrectionProviderConnected);
				m_CorrectionDataProviderEvents.OnDisconnectedFromCorrectionProvider += new GNSSCorrectionDataProviderEvents.OnDisconnectedEventHandler(OnCorrectionProviderDisconnected);

				InvokeOnStateChanged(m_surveySystem.Engine.Device.IsConnected() ? ToolState.Enabled : ToolState.Disabled);
			}
			catch(Exception exp)
			{
				log.Error(exp);
			}
		}

		public override void Execute()
		{
			try
			{
				ToolState eToolState;
				eToolState = State;
				// Only Enabled and Pressed toggle. When Disabled, with no connected device, a
				// click does nothing.
				switch (eToolState)
				{
					case ToolState.Enabled:
						eToolState = ToolState.Pressed;
						break;
					case ToolState.Pressed:
						eToolState = ToolState.Enabled;
						break;
					default:
						return;
				}

				// The state changes before the work starts so the button responds at once. The
				// task captures the target state through eToolState, so Execute returns without
				// waiting for Connect or Disconnect.
				InvokeOnStateChanged(eToolState);
				new Task(new Action(() =>
				{
					try
					{
						IGNSSRealtimeCorrections objConnectionToCorrectionProvider = (IGNSSRealtimeCorrections)m_surveySystem.Engine;
						// Connect or Disconnect is called only when the current link differs from
						// the target state, so asking for the state it already has does nothing.
						bool bConnected = objConnectionToCorrectionProvider.IsConnected();
						if (eToolState == ToolState.Pressed)
						{
							if (!bConnected)
								objConnectionToCorrectionProvider.Connect();
						}
						else if (eToolState == ToolState.Enabled)
						{
							if (bConnected)
								objConnectionToCorrectionProvider.Disconnect();
						}
					}
					catch (Exception exp)
					{
						log.Error(exp);
					}
				})).Start();
			}
			catch (Exception exp)
			{
				log.Error(exp);
			}
		}
		#endregion
	}
}
