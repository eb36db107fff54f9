/*
 * A map tool that takes GNSS positions, either one point per press or a stream toggled on and off,
 * as chosen by the streaming setting in the position settings. Init must run before Execute: it
 * looks up the GNSS survey system, reads the settings, subscribes to the streaming setting and to
 * survey-system activation, then raises the initial state and icon. If no GNSS system is found,
 * Init returns before any of that, so nothing is subscribed or raised. Execute checks location
 * services, then measures a point or toggles streaming, reporting Pressed while a stream runs.
 */
namespace ALRINOR.Zeno.ZenoMobile.Tools
{
	using System;

	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Locations;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;

	using log4net;

	using ALRINOR.Zeno.Framework;
	using ALRINOR.Zeno.GNSS;
	using ALRINOR.Zeno.Disto;

	using Strings = ALRINOR.Zeno.ZenoMobile.Strings;

	/// <summary>
	/// This class takes a GPS position.
	/// </summary>
	class MeasureGPSPosition : ZenoTool, IToolEvents
	{
		// *************************************************************************************
		// CONSTANTS
		// *************************************************************************************

		/// <summary>
		/// The unique identifier of this tool
		/// </summary>
		public static Guid GUID = new Guid("{A36BBB62-85B2-498D-B8D3-D4E6A6B9007A}");

		// *************************************************************************************
		// publics
		// *************************************************************************************

        /// public events:
		public event ToolEvents.OnStateChangedEventHandler OnStateChanged;
		public event ToolEvents.OnBitmapChangedEventHandler OnBitmapChanged;

		// *************************************************************************************
		// constructor
		// *************************************************************************************

		public MeasureGPSPosition() : base(GUID, Strings.MeasureGPSPositionToolName, "", "", Strings.MeasureGPSPositionTooltip, 0)
		{
		}

		#region Event Handler

		#endregion

		#region Enumerations




		#endregion

		#region Properties

		/// <summary>
		/// Gets the state.
		/// </summary>
		public override ToolState State
		{
			get
			{
				// Holds only the stored state set by survey-system activation and Disto setup
				// events; the Pressed/Enabled values from the streaming toggle are raised through
				// OnStateChanged without being stored here.
				return this.m_eToolState;
			}
		}

		/// <summary>
		/// Gets the bitmap.
		/// </summary>
		public override Bitmap Bitmap
		{
			get
			{
				// Evaluated on each read, so the icon follows the current streaming setting; the
				// bitmaps themselves are cached.
				return this.GetBitmap();
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// Initializes the object.
		/// </summary>
		/// <param name="app">The application.</param>
		public override void Init(IApplication app)
		{
			try
			{
				this.m_app = app;

				// If the application does not implement ISurveySystemContainer, the cast throws
				// and the outer catch logs it.
				this.m_surveySystem = ((ISurveySystemContainer)app).GetSurveySystemByClsid(GNSSSurveySystem.Clsid);

				if(this.m_surveySystem == null)
				{
					return;
				}

				this.m_posSettings = (PositionSettings)((IPropertySet)this.m_app.SystemSettings).Get(PositionSettings.Name);
				// Reacts only to the streaming IsActive property: the icon is refreshed, and
				// switching streaming off also stops a running stream.
				this.m_posSettings.Streaming.OnPropertyChanged += (IProperty prop) =>
				{
                    try
                    {
                        if (prop.Name == PropertySet.GetPropertyName<PositionSettings.StreamingSettings>(x => x.IsActive))
                        {
                            if (this.OnBitmapChanged != null)
                            {
                                this.OnBitmapChanged(this.GetBitmap());
                            }

							// Only turning streaming off needs action here, because turning it on
							// merely changes the icon and the next Execute starts the stream.
							if (((PositionSettings.StreamingSettings)prop.PropertySet).IsActive == false)
							{
								#region Turn off Streaming

								this.m_bStreaming = false;
								((IGNSSSurveySystem)(this.m_surveySystem)).StopStreaming();

								if(this.OnStateChanged != null)
								{							  
									// m_bStreaming was just cleared, so this always raises
									// Enabled.
									this.OnStateChanged(this.m_bStreaming?ToolState.Pressed:ToolState.Enabled);
								}

								#endregion
							}
                        }
                    }
                    catch(Exception exc)
                    {
                        log.Error(exc);
                    }
				};

				// System events
				if (this.m_zenoAppEvents != null)
				{
					// Handlers from an earlier Init are removed before subscribing again, so
					// repeated Init calls do not stack activation handlers.
					this.m_zenoAppEvents.OnSurveySystemActivated -= this.OnSurveySystemActivated;
					this.m_zenoAppEvents.OnSurveySystemDeactivated -= this.OnSurveySystemDeactivated;
				}

				this.m_zenoAppEvents = (IZenoMobileApplicationEvents)this.m_app;
				if (this.m_zenoAppEvents != null)
				{
					this.m_zenoAppEvents.OnSurveySystemActivated += this.OnSurveySystemActivated;
					this.m_zenoAppEvents.OnSurveySystemDeactivated += this.OnSurveySystemDeactivated;
				}

				if(this.OnStateChanged != null)
				{
					// Lets listeners draw the tool's starting state and icon right after
					// initialisation.
					this.OnStateChanged(this.State);
				}

				if(this.OnBitmapChanged != null)
				{
					this.OnBitmapChanged(this.GetBitmap());
				}
			}
			catch (Exception exc)
			{
				MeasureGPSPosition.log.Error(exc);
			}
		}

		private void OnSurveySystemDeactivated(ISurveySystem System)
		{

		}

		private void OnSurveySystemActivated(ISurveySystem System)
		{
			try
			{
				// With no OnStateChanged listener, the whole switch is skipped and m_eToolState is
				// not updated.
				if (this.OnStateChanged != null)
				{
					// System types not listed below keep the previous m_eToolState, which is then
					// raised unchanged.
					switch (System.Type)
					{
						case SurveySystemType.GNSS:
							{
								this.m_eToolState = ToolState.Enabled;
								break;
							}

						case SurveySystemType.DistoTPS:
							{
								// A Disto total station allows measuring only until its setup is
								// complete; for example, a finished setup gives Disabled and no
								// subscriptions.
								this.m_eToolState = ((ISurveyEngineDisto)System.Engine).IsSetupCompleted() ? ToolState.Disabled : ToolState.Enabled;

								if (this.m_eToolState == ToolState.Enabled)
								{
									#region Disto

									// Subscription
									((ISurveyEngineDistoEvents)System.Engine).OnSetupCompleted += () =>
									{
										this.m_eToolState = ToolState.Disabled;

										if (OnStateChanged != null)
										{
											OnStateChanged(m_eToolState);
										}
									};

									((ISurveyEngineDistoEvents)System.Engine).OnCreatingNewSetup += () =>
									{
										this.m_eToolState = ToolState.Enabled;

										if (OnStateChanged != null)
										{
											OnStateChanged(m_eToolState);
										}
									};
									#endregion
								}

								break;
							}

						case SurveySystemType.Digitizer:
							{
								this.m_eToolState = ToolState.Disabled;
								break;
							}
					}

					// init
					this.OnStateChanged(this.m_eToolState);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Gets the bitmap.
		/// </summary>
		/// <returns>The bitmap object.</returns>
		private Bitmap GetBitmap()
		{
			// Returns null if loading the resource throws; the error is logged.
			Bitmap bmp = null;

			try
			{
				// Uses the streaming icon only when settings were read and streaming is active,
				// and the single-point icon otherwise, including before Init.
				if (this.m_posSettings != null && this.m_posSettings.Streaming.IsActive == true)
				{
					#region Streaming

					if (this.m_bmpStreamingPos == null)
					{
						// Each icon is decoded once and kept in its field for later calls.
						this.m_bmpStreamingPos = Bitmap.CreateBitmap(Android.Graphics.BitmapFactory.DecodeResource(Application.Context.Resources,
							2130837763));
					}

					bmp = this.m_bmpStreamingPos;

					#endregion
				}
				else
				{
					#region Single Point

					if (this.m_bmpSinglePos == null)
					{
						this.m_bmpSinglePos = Bitmap.CreateBitmap(Android.Graphics.BitmapFactory.DecodeResource(Application.Context.Resources,
							2130837762));
					}

					bmp = this.m_bmpSinglePos;

					#endregion
				}
			}
			catch(Exception exc)
			{
				MeasureGPSPosition.log.Error(exc);
			}

			return bmp;
		}

		/// <summary>
		/// Executes the tool.
		/// </summary>
		public async override void Execute()
		{
			// Because Execute is async void, callers cannot await it; exceptions thrown after the
			// await still reach this catch.
			try
			{
				LocationManager locMgr = (LocationManager)Application.Context.GetSystemService(Application.LocationService);

				// With location services off, the user is asked to switch GPS on, using the active
				// view's context, and nothing is measured.
				if (SystemInfo.IsLocationEnabled() == false)
				{
					ZenoMobile.AppUtilities.AskUserToSwichOnGPS(((View)this.m_app.ActiveView).Context);
					return;
				}

                // Requires Init to have found the GNSS system and read the settings; otherwise the
                // calls below throw and the error is logged.
                var surveySystemGNSS = (IGNSSSurveySystem)this.m_surveySystem;

				// single point?
				if (this.m_posSettings.Streaming.IsActive == false)
				{
					// A single-point measurement raises no state change.
					surveySystemGNSS.MeasurePoint();
				}
				else
				{
					 // toogle the streaming
					if (this.m_bStreaming)
					{
						// A running stream is stopped at once; otherwise the awaited
						// StartStreaming result records whether streaming actually began.
						this.m_bStreaming = false;
						surveySystemGNSS.StopStreaming();
					}
					else
					{
						this.m_bStreaming = await surveySystemGNSS.StartStreaming();
					}

					// event
					if (this.OnStateChanged != null)
					{
						// Pressed marks a running stream; Enabled follows a stop or a start that
						// returned false.
						this.OnStateChanged(this.m_bStreaming ? ToolState.Pressed : ToolState.Enabled);
					}

				}
			}
			catch (Exception exc)
			{
				MeasureGPSPosition.log.Error(exc);
			}
		}

		#endregion

		// *************************************************************************************
		// privates
		// *************************************************************************************

		/// <summary>
		/// A value indicating if the survey system is streaming
		/// </summary>
		private bool m_bStreaming;

		/// <summary>
		/// The location manager.
		/// </summary>
		private LocationManager m_locMgr;

		/// <summary>
		/// GNSS survey system found in Init; it is null when none is registered.
		/// </summary>
		private ISurveySystem m_surveySystem;
		/// <summary>
		/// Position settings, whose Streaming part chooses between single point and streaming.
		/// </summary>
		private PositionSettings m_posSettings;

		/// <summary>
		/// Icons cached lazily by GetBitmap, one per mode.
		/// </summary>
		private Bitmap m_bmpSinglePos;
		private Bitmap m_bmpStreamingPos;

		/// <summary>
		/// Kept so that a later Init can unsubscribe the activation handlers.
		/// </summary>
		private IZenoMobileApplicationEvents m_zenoAppEvents;

        /// <summary>
        /// Starts as Enabled and changes only through survey-system activation and Disto setup
        /// events.
        /// </summary>
        private ToolState m_eToolState = ToolState.Enabled;

		/// <summary>
		/// The log object
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


	}//end class MeasureGPSPosition
}//end namespace ALRINOR.Zeno.ZenoMobile.Tools
