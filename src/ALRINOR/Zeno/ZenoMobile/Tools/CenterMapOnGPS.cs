/*
 * Toolbar tool that centers the map on the current GNSS position and reports whether it can be
 * used. Init looks up the GNSS survey system, attaches to its engine's device connect, disconnect
 * and change events, and passes each one on to OnStateChanged listeners as a new tool state. State
 * is not stored; it is read from the device's connection each time it is asked for. Execute reads
 * the device position and pans the map to it, and also changes the scale when the map is above
 * AUTO_ZOOM_SCALE. Init must run before Execute, because both rely on the survey system Init
 * stores.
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
using ALRINOR.Zeno.Geometry;

using LogManager = log4net.LogManager;
using ILog = log4net.ILog;
using Java.Lang.Reflect;
using ALRINOR.Zeno.GNSS.Devices;


namespace ALRINOR.Zeno.ZenoMobile.Tools
{
	internal class CenterMapOnGPS : ZenoTool, IToolEvents
	{
		#region Data Members

		public static new Guid GUID = new Guid("{D8C805A4-DC4D-47C3-8ABE-A437C16A4724}");


		private static ILog log = LogManager.GetLogger (MethodInfo.GetCurrentMethod().DeclaringType);

		private ISurveySystem m_surveySystem;

		private ISurveyEngineEvents m_surveyEngineEvents;

		#endregion

		#region Constructors

		public CenterMapOnGPS()
			: base(GUID, Strings.CenterMapOnGPSToolName, "", "", Strings.CenterMapOnGPSTooltip, Resource.Drawable.CenterOnGPS)
		{
		}

		#endregion

		#region Events

		public event ToolEvents.OnStateChangedEventHandler OnStateChanged;

		public event ToolEvents.OnBitmapChangedEventHandler OnBitmapChanged;
		private void OnDeviceDisconnected()
		{
			if (OnStateChanged != null)
				OnStateChanged(ToolState.Disabled);
		}

		private void OnDeviceConnected()
		{
			if (OnStateChanged != null)
				OnStateChanged(ToolState.Enabled);
		}

		private void OnDeviceChanged(ISurveyDevice NewDevice)
		{
			if (OnStateChanged != null)
				OnStateChanged(State);
		}
		#endregion

		#region Properties

		public override ToolState State
		{
			get
			{
				// Starts as Disabled. A null link anywhere in the engine and device chain, or a
				// throwing IsConnected, lands in the empty catch, so the tool reports Disabled
				// instead of failing.
				ToolState iState = ToolState.Disabled;
				try
				{
					if (m_surveySystem.Engine.Device.IsConnected())
						iState = ToolState.Enabled;
				}
				catch
				{
				}
				return iState;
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

				// Handlers from an earlier Init are removed first so that a second Init does not
				// subscribe twice. Removing with a new delegate works because delegates compare
				// equal by target and method.
				if (m_surveyEngineEvents != null)
				{
					m_surveyEngineEvents.OnSurveyDeviceChanged -= new SurveyEngineEvents.OnSurveyDeviceChangedEventHandler(OnDeviceChanged);
					m_surveyEngineEvents.OnSurveyDeviceConnected -= new SurveyEngineEvents.OnSurveyDeviceConnectedEventHandler(OnDeviceConnected);
					m_surveyEngineEvents.OnSurveyDeviceDisconnected -= new SurveyEngineEvents.OnSurveyDeviceDisconnectedEventHandler(OnDeviceDisconnected);
				}

				m_surveyEngineEvents = (ISurveyEngineEvents)m_surveySystem.Engine;

				if (m_surveyEngineEvents != null)
				{
					m_surveyEngineEvents.OnSurveyDeviceChanged += new SurveyEngineEvents.OnSurveyDeviceChangedEventHandler(OnDeviceChanged);
					m_surveyEngineEvents.OnSurveyDeviceConnected += new SurveyEngineEvents.OnSurveyDeviceConnectedEventHandler(OnDeviceConnected);
					m_surveyEngineEvents.OnSurveyDeviceDisconnected += new SurveyEngineEvents.OnSurveyDeviceDisconnectedEventHandler(OnDeviceDisconnected);
				}

				// Pushes the current state once, so listeners match the device before any connect
				// or disconnect event arrives.
				if (OnStateChanged != null)
					OnStateChanged(State);
			}
			catch (Exception exp)
			{
				log.Error(exp);
			}
		}

		public override void Execute()
		{
			try
			{
				IGNSSPosition objPosition;
				objPosition = ((IGNSSPositioningSystem)m_surveySystem.Engine.Device).Position;
				if (objPosition != null)
				{
					IPoint objPoint = objPosition.ToPoint();

					// Example: at scale 10000, which is at or below 25000, the map only pans and
					// keeps its scale. At 50000 it pans and sets the scale to 25000 in the same
					// call.
					if (((IMapView)((IZenoMobileApplication)m_app).Map).Scale <= AUTO_ZOOM_SCALE)
						((IMapView)((IZenoMobileApplication)m_app).Map).SetPosition(objPoint, 800);
					else
						((IMapView)((IZenoMobileApplication)m_app).Map).SetPositionEx(objPoint, AUTO_ZOOM_SCALE, 800);
				}
			}
			catch (Exception exp)
			{
				log.Error(exp);
			}
		}
		#endregion

		private const double AUTO_ZOOM_SCALE = 25000;
	}
}
