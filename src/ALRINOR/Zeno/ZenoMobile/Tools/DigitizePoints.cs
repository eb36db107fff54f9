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

using LogManager = log4net.LogManager;
using ILog = log4net.ILog;
using Java.Lang.Reflect;


namespace ALRINOR.Zeno.ZenoMobile.Tools
{
	/// <summary>
	/// Digitize Points toolbar button that switches to the digitizer survey system
	/// so that users can digitize points with no GPS.
	/// </summary>
	internal class DigitizePoints : ZenoTool, IToolEvents
	{
		#region Data Members

		public static new Guid GUID = new Guid("{8254001A-4594-480C-BCED-9F294A8CAFA5}");

		private static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private ISurveySystem m_surveySystem;

		/// <summary>
		/// Starts ENABLED because digitizing does not depend on a receiver being connected.
		/// </summary>
		private ToolState m_eToolState = ToolState.Enabled;

		#endregion

		#region Constructors

		public DigitizePoints()
			: base(GUID, Strings.DigitizePointsToolName, "", "", Strings.DigitizePointsTooltip, Resource.Drawable.Digitize)
		{
		}

		#endregion

		#region Events

		public event ToolEvents.OnStateChangedEventHandler OnStateChanged;

		public event ToolEvents.OnBitmapChangedEventHandler OnBitmapChanged;

		#endregion

		#region Properties

		public override ToolState State
		{
			get
			{
				return m_eToolState;
			}
		}
		#endregion

		#region Methods

		public override void Init(IApplication app)
		{
			// Editor streaming and manual digitizing exclude each other: the button is disabled
			// while streaming and shows its earlier state again when it stops.
			m_app = app;
			((IFeatureEditorEvents)((IZenoMobileApplication)m_app).Editor).OnStreamingStarted += new FeatureEditorEvents.OnStreamingStartedEventHandler(() => 
			{
				try
				{
					m_eToolState = ToolState.Disabled;
					// OnStateChanged is raised without a null check; with no subscriber the
					// exception is caught and logged, and the state field is already updated.
					OnStateChanged(m_eToolState);
				}
				catch (Exception exp)
				{
					log.Error(exp);
				}
			});
			((IFeatureEditorEvents)((IZenoMobileApplication)m_app).Editor).OnStreamingStopped += new FeatureEditorEvents.OnStreamingStoppedEventHandler(() =>
			{
				try
				{
					// Digitizing stays selected through streaming: while the digitizer is still the
					// active system the button shows pressed again, so a click leaves digitizing.
					m_eToolState = ((IZenoMobileApplication)m_app).SurveySystem == ((ISurveySystemContainer)m_app).GetSurveySystemByClsid(DigitizerSystem.Clsid) ? ToolState.Pressed : ToolState.Enabled;
					OnStateChanged(m_eToolState);
				}
				catch (Exception exp)
				{
					log.Error(exp);
				}
			});
		}

		public override void Execute()
		{
			try
			{
				IZenoMobileApplication objApp = (IZenoMobileApplication)m_app;
				// Entering digitizing keeps the active survey system so leaving can restore it;
				// the saved reference is cleared after restoring.
				if (m_eToolState == ToolState.Enabled)
				{
					m_eToolState = ToolState.Pressed;
					m_surveySystem = objApp.SurveySystem;
					objApp.SurveySystem = ((ISurveySystemContainer)m_app).GetSurveySystemByClsid(DigitizerSystem.Clsid);
				}
				else
				{
					m_eToolState = ToolState.Enabled;
					// Leaving restores whatever system was active on entry, which may be null if
					// digitizing was never entered through this tool.
					objApp.SurveySystem = m_surveySystem;
					m_surveySystem = null;
				}
				OnStateChanged(m_eToolState);
			}
			catch (Exception exp)
			{
				log.Error(exp);
			}
		}
		#endregion
	}
}
