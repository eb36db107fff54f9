/*
 * Hosts the main map screen. It sets up a navigation drawer, a resizable tabbed panel below the
 * map, hardware key shortcuts and compass-accuracy notifications; the panel always has
 * notification and attribute tabs, plus a stakeout tab added only under a commercial, unexpired
 * licence. OnCreate builds the views and handlers, opens or prepares a project, and raises
 * OnCreated last. OnPause and OnResume save and restore the map position, the panel height and
 * tab, and the compass subscription. Panel height always goes through SetContextViewHeight,
 * clamped by bounds that OnLayoutChange computes, while ActiveContextView works out the panel type
 * and visibility that CheckCompass and OnContextViewChanged subscribers rely on.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Device.Service;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.MapRenderEngine;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.ZenoMobile.Tools;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.FullFragging.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// Because orientation and screen-size changes are declared here, Android does not recreate the
	/// activity on rotation; it calls OnConfigurationChanged instead, and the layout listener
	/// recomputes the panel bounds.
	/// </summary>
	[Activity(Label = "Zeno Mobile", MainLauncher = false, Icon = "@drawable/icon", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class MapActivity : ZenoActivity, View.IOnLayoutChangeListener, IMapActivity, IMapActivityEvents, IMvxView<MapActivityViewModel>
	{
		private const string c_strZenoMobileMsgTitle = "Zeno Mobile";
		private IMapView m_map;
		private View m_scaleBar;
		private ZenoMobileApp m_app;
		private ViewGroup m_mainView;
		private ListView m_lvDrawerList;
		private ImageView m_ivNavDrawer;
		private DrawerLayout m_drawerLayout;
		private DrawerListAdapter m_drawerAdapter;
		private List<DrawerListItem> m_lstDrawerItems;
		/// <summary>
		/// Time the last measurement task started; its default minimum value lets the first press
		/// pass the 500 ms debounce in OnKeyUp.
		/// </summary>
		private DateTime m_dtMeasButtonPressed;
		/// <summary>
		/// Values are stored as ints in DrawerListItem.Menu and cast back in the click handler;
		/// header rows use -1, which no member has.
		/// </summary>
		public enum Menu
		{
			EditLayers,
			NewProject,
			OpenProject,
			EditProject,
			ProjectMgt,
			About,
			Help,
			Settings,
		}

		/// <summary>
		/// Acts only while the stakeout tab is active and visible. The calibration view model is
		/// created once and reused, and its cancel event sets the flag that stops the panel layout
		/// handler from calling this again. The dialog and notification appear only when accuracy
		/// is Unknown, so any known accuracy, even low, shows nothing here.
		/// </summary>
		private void CheckCompass()
		{
			try
			{
				IContextView contextView = this.ActiveContextView;
				if (contextView != null && contextView.Type == ContextViewType.Stakeout && contextView.IsVisible())
				{
					if (m_CompassCalibrationViewModel == null)
					{
						m_CompassCalibrationViewModel = new CompassCalibrationInfoViewModel();
						m_CompassCalibrationViewModel.OnCancel += (object sender, EventArgs args) => { m_bCompassCalibrationCanceled = true;  };
					}
					var compassAccuracy = m_Compass.Accuracy;
					m_CompassCalibrationViewModel.MinimalAccuracy = SensorAccuracy.AccuracyMedium;
					
					if (compassAccuracy == SensorAccuracy.Unknown)
					{
						m_CompassCalibrationViewModel.Show();
						ManageCompassNotification(compassAccuracy);
					}
				} 
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// The singleton is registered lazily, so resolving it right away creates the compass and
		/// keeps it in m_Compass; OnResume and OnPause subscribe to its accuracy events, so this
		/// must run in OnCreate first.
		/// </summary>
		private void RegisterCompassService()
		{
			try
			{
				Mvx.RegisterSingleton<ICompass>(() => { return new SurveyEngines.CompassService.Compass(); });
				m_Compass = Mvx.Resolve<ICompass>();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Raised when the user taps the unreliable-compass notification; reopens the calibration
		/// dialog created by CheckCompass.
		/// </summary>
		private void            OnCompassNotificationClicked      (INotification nf)
        {
            try
            {
				m_CompassCalibrationViewModel.Show();
			}
			catch (Exception ex)
            {
                log.Error(ex as Exception);
            }
        }

		/// <summary>
		/// Keeps a single notification under id 10013 in step with compass accuracy. Unknown
		/// accuracy while the cached context view is stakeout posts the clickable unreliable
		/// message. A later change from Unknown to better than low replaces it with the calibrated
		/// message, but only if the earlier one is still listed. The new accuracy is stored so the
		/// next call can detect the transition. Example: Unknown then Medium gives unreliable then
		/// calibrated; Medium then High posts nothing.
		/// </summary>
		private void  ManageCompassNotification(SensorAccuracy eCompassAccuracy)
		{
			try
			{
				INotification nf = null;
				if (eCompassAccuracy == SensorAccuracy.Unknown)
				{
					// m_contextView is the object last refreshed by ActiveContextView, so its type
					// reflects the most recent read of that property, not a fresh one.
					if (m_contextView != null && m_contextView.Type == ContextViewType.Stakeout)
					{
						nf = new Framework.Notification(10013, Strings.CompassUnreliableTitle, Strings.CompassUnreliableMessage);
						(nf as INotificationMessageEvents).NotificationClicked += this.OnCompassNotificationClicked;
					}
				}
				else if (m_eCompassAccuracy == SensorAccuracy.Unknown && eCompassAccuracy > SensorAccuracy.AccuracyLow)
				{
					INotificationManager nfmgr = Framework.NotificationManager.GetInstance();
					if (nfmgr.Find(10013) != null)
					{
						nf = new Framework.Notification(10013, Strings.CompassCalibratedTitle, Strings.CompassCalibratedMessage);
					}
				}
                if (nf != null)
                {
                    INotificationManager nfmgr = Framework.NotificationManager.GetInstance();
                    if (nfmgr.Find(10013) == null)
                        nfmgr.Add(nf);
                    else
                        nfmgr.Update(nf);
                }
				m_eCompassAccuracy = eCompassAccuracy;
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Opens the navigation drawer from the left edge.
		/// </summary>
		private void m_ivNavDrawer_Click(object sender, EventArgs e)
		{
			try
			{
				m_drawerLayout.OpenDrawer((int)GravityFlags.Left);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Looks up the tapped row by position. Header rows carry -1 and are ignored, leaving the
		/// drawer open. Other rows close the drawer and open the matching screen, passing options
		/// through an MvxBundle as strings.
		/// </summary>
		private void m_lvDrawerList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				int nMenu = m_lstDrawerItems[e.Position].Menu;
				if (nMenu >= 0)
				{
					m_drawerLayout.CloseDrawers();
					Menu eMenu = (Menu)nMenu;
					switch (eMenu)
					{
						case Menu.EditLayers:
							MvxExtensions.ShowViewModel<TocViewModel>(null);
							break;
						case Menu.NewProject:
							MvxBundle vm = new MvxBundle();
							// Flags the new project to become active once created.
							vm.Data.Add(ProjectAddEditViewModelBase.BundlePrameters.AutoActivate, true.ToString());
							MvxExtensions.ShowViewModel<ProjectAddViewModel>(vm);
							break;
						case Menu.OpenProject:
							ProjectSelectViewModel projectSelectViewModel = new ProjectSelectViewModel();
							MvxExtensions.ShowDialogViewModel(null, projectSelectViewModel);
							break;
						case Menu.EditProject:
							MvxBundle vmPrj = new MvxBundle();
							// The editor gets the current project's name and storage location,
							// with StorageEditable set to false.
							vmPrj.Data.Add(ProjectEditViewModel.BundlePrameters.ProjectName, m_app.Project.Name);
							vmPrj.Data.Add(ProjectEditViewModel.BundlePrameters.StorageSystem, m_app.Project.StorageLocation.ToString());
							vmPrj.Data.Add(ProjectEditViewModel.BundlePrameters.StorageEditable, false.ToString());
							MvxExtensions.ShowViewModel<ProjectEditViewModel>(vmPrj);
							break;
						case Menu.ProjectMgt:
							MvxBundle vmPrjMgt = new MvxBundle();
							vmPrjMgt.Data.Add("ManageProjects", bool.TrueString);
							MvxExtensions.ShowViewModel<ProjectManagementViewModel>(vmPrjMgt);
							break;
						case Menu.Help:
							ShowHelp();
							break;
						case Menu.About:
							MvxExtensions.ShowViewModel<AboutZenoMobileViewModel>(null);
							break;

						case Menu.Settings:
							MvxExtensions.ShowViewModel<ZenoMobileSettingsViewModel>(null);
							break;
						default:
							break;
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Clamps the requested panel height to the min and max, applies it, then moves the scale
		/// bar to sit just above the panel. The upper bound applies only once OnLayoutChange has
		/// set a positive max. Example: with min 72, max 1000 and map height 1500, a request of
		/// 1200 gives 1000 and a scale bar offset of 1500 - 1000 - 36 = 464; a request of 50 gives
		/// 72.
		/// </summary>
		private void SetContextViewHeight(int nCtxViewHeight)
		{
			m_nContextViewHeight = m_nMaxContextViewHeight > 0 && nCtxViewHeight > m_nMaxContextViewHeight ? m_nMaxContextViewHeight : nCtxViewHeight;
			// The lower bound is checked against the raw request; when the request is at least the
			// minimum, the result of the upper clamp stands.
			m_nContextViewHeight = nCtxViewHeight < m_nMinContextViewHeight ? m_nMinContextViewHeight : m_nContextViewHeight;
			ViewGroup.LayoutParams contextViewLayoutParameters = m_contextViewContainer.LayoutParameters;
			contextViewLayoutParameters.Height = m_nContextViewHeight;
			m_contextViewContainer.LayoutParameters = contextViewLayoutParameters;

			m_scaleBar.TranslationY = m_nMapViewHeight - m_nContextViewHeight - m_nMinContextViewHeight / 2;
		}

		/// <summary>
		/// Forwards key events from the active tab's activity to this activity's key handlers, so
		/// hardware keys still work while the panel has focus.
		/// </summary>
		private void OnContextViewKeyPress(object sender, View.KeyEventArgs args)
		{
			KeyEventActions eAction = args.Event.Action;
			switch (eAction)
			{
				case KeyEventActions.Down:
					args.Handled = OnKeyDown(args.KeyCode, args.Event);
					break;
				case KeyEventActions.Up:
					args.Handled = OnKeyUp(args.KeyCode, args.Event);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Posted to the panel's UI queue; the tag lookup inside keeps a second navigation tab from
		/// being added if this runs more than once.
		/// </summary>
		private void AddStakeOutTab(ALRINOR.Zeno.ProductType eType)
		{
			try
			{
				m_contextViewContainer.Post(() =>
					{
						if (m_contextViewContainer.FindViewWithTag(Strings.ContextViewNavigationTitle) == null)
							m_contextViewContainer.AddTab<NavigationViewModel>(
								new MvxBundle(new Dictionary<string, string> { { "EXTRA_TITLE", Strings.ContextViewNavigationTitle } }));
					});
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Handles only the stakeout product. It first detaches itself from OnLicenseAdded so it is
		/// never subscribed twice, then adds the navigation tab if a commercial, unexpired licence
		/// exists. Otherwise it re-subscribes, so adding a licence later calls it again and adds
		/// the tab without a restart.
		/// </summary>
		private void	AddStakeOutWithLicenseCheck(ALRINOR.Zeno.ProductType product)
		{
			ILicenseManager lm = LicenseManager.GetInstance();
			ILicenseManagerEvents lme = LicenseManager.GetInstance() as ILicenseManagerEvents;
            bool bAlreadyOpen = m_contextViewContainer.FindViewWithTag(Strings.ContextViewNavigationTitle) != null;
            if (product == ProductType.Stakeout)
            {
                if (lme != null)
                    lme.OnLicenseAdded -= this.AddStakeOutWithLicenseCheck;
				ILicenseInfo licenseInfo = lm.QueryLicense(product);
                if (licenseInfo != null && licenseInfo.Edition == EditionType.Commercial && !licenseInfo.IsExpired())
				{
                    if (!bAlreadyOpen)
    					AddStakeOutTab(product);
				}
                else
                {
				    if (lme != null)
                        lme.OnLicenseAdded += this.AddStakeOutWithLicenseCheck;
				}
			}
		}

		protected override int Theme

		{
			// Use the Zeno Theme
			get { return Resource.Style.ZenoTheme; }
		}

		/// <summary>
		/// Handles hardware key releases: a measurement key, a correction-link toggle, and D-pad
		/// zoom. Keys not recognised fall through to the base implementation.
		/// </summary>
		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			bool bHandled = true;
			try
			{
				int iKeyCode = (int)keyCode;
				switch (iKeyCode)
				{
                    // Key code 0 is acted on only with scan code 217, and presses within 500 ms of
                    // the last measurement start are ignored.
                    case 0:
						{
							TimeSpan ts = DateTime.Now - m_dtMeasButtonPressed;
							if (e?.ScanCode == 217 && ts.TotalMilliseconds > 500)
							{
								// While an earlier measurement task is still running, the press is
								// reported as not handled and dropped rather than queued.
								if (m_tskMeasKeyPressed?.Wait(0) == false)
									return false;

								// Measurement runs off the UI thread. If location is off, the user
								// is asked to switch it on. Otherwise the measure tool from any
								// toolbar runs its own flow, with a direct MeasurePoint on the
								// survey system as the fallback.
								m_tskMeasKeyPressed = Task.Run(() =>
								{
									try
									{
										this.m_dtMeasButtonPressed = DateTime.Now;

										IZenoMobileApplication app = ZenoApp.GetInstance() as IZenoMobileApplication;
										IGNSSSurveySystem surveySystem = app?.SurveySystem as IGNSSSurveySystem;
										if (surveySystem != null)
										{
											LocationManager locationManager = GetSystemService(Context.LocationService) as LocationManager;
											if (!SystemInfo.IsLocationEnabled())
											{
												AppUtilities.AskUserToSwichOnGPS(this);
												return true;
											}
												
											ITool tool = null;
											foreach (IToolBar toolBar in app.ToolBars)
											{
												if ((tool = toolBar.FindTool(MeasureGPSPosition.GUID)) != null)
													break;
											}
											if (tool != null)
												tool.Execute();
											else
												surveySystem.MeasurePoint();
										}
										else
											bHandled = false;
									}
									catch (Exception ex)
									{
										log.Error(ex);
									}
									return false;
								});
							}
						}
						break;;
					case 132:  // KEYCODE_BUTTON_R1
						{
							
							// Prefers the reference-station toolbar tool; without it, toggles the
							// real-time correction link, but only for a GNSS survey system whose
							// device is connected.
							ITool tool = null;
							IZenoMobileApplication app = ZenoApp.GetInstance() as IZenoMobileApplication;
							foreach (IToolBar toolBar in app.ToolBars)
							{
								if ((tool = toolBar.FindTool(ConnectRefStation.GUID)) != null)
									break;
							}
							if (tool != null)
								tool.Execute();
							else
							{
								ISurveySystem surveySystem = app.SurveySystem;
								if (surveySystem is IGNSSSurveySystem && surveySystem.Engine.Device.IsConnected())
								{
									IGNSSRealtimeCorrections rtCorrections = surveySystem.Engine as IGNSSRealtimeCorrections;
									if (rtCorrections.IsConnected())
										rtCorrections.Disconnect();
									else
										rtCorrections.Connect();
								}
							}
						}
						break;
					case 19: // KEYCODE_DPAD_UP
						{
							// Zooms with factor 2 about the point at half the frame's width and
							// height; for an 800 by 1200 frame that is (400, 600). The down key
							// below uses 0.5 about the same point.
							IMapView mapView = this.Map;
							RECT mapFrame = mapView.DeviceFrame;
							mapView.Zoom(new double[] { (mapFrame.Right - mapFrame.Left) / 2.0, (mapFrame.Bottom - mapFrame.Top) / 2.0 }, 2);
						}
						break;
					case 20: // KEYCODE_DPAD_DOWN
						{
							IMapView mapView = this.Map;
							RECT mapFrame = mapView.DeviceFrame;
							mapView.Zoom(new double[] { (mapFrame.Right - mapFrame.Left) / 2.0, (mapFrame.Bottom - mapFrame.Top) / 2.0 }, 0.5);
						}
						break;
					default:
						bHandled = false;
						break;
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			// event not handle, pass it on throuch the old school channel
			if (bHandled == false)
				return base.OnKeyUp(keyCode, e);
			return true;
		}

        /// <summary>
        /// Called instead of a restart because of the configuration changes declared on the
        /// activity; resizing is left to the layout listeners.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Order matters: the location service starts first for an early fix, the compass is
        /// registered before OnResume subscribes to it, and the layout must be set before any
        /// FindViewById. It then wires the drawer, panel handlers and tabs, and opens the current
        /// project or leads the user to create, choose or license one. It binds the first toolbar
        /// and raises OnCreated last so subscribers see finished views. An exception logs and skips
        /// the remaining setup.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

				// start the location service to have geolocation signal early
				Android.App.Application.Context.StartService(new Intent(ZenoUtil.GetLocationServiceName()));

                RegisterCompassService();

				this.SetContentView(Resource.Layout.MapView);

				// set a delegate to this activiy to overcome the rude OnLayoutChanged event
				FindViewById<View>(Resource.Id.MapRelative).AddOnLayoutChangeListener(this);

				m_app = (ALRINOR.Zeno.ZenoMobileApp)ZenoApp.GetInstance();
				m_app.MapActivity = this;

				// Headers use -1 so the click handler skips them; list order sets the drawer's
				// display order, independent of the enum's numbering.
				m_lstDrawerItems = new List<DrawerListItem>
				{
					new DrawerListItem {Menu=-1, Text = Strings.MapMenuTitle, IsHeader = true},
					new DrawerListItem {Menu=(int)Menu.EditLayers, Text = Strings.LayersMenuItem, ImageId=Resource.Drawable.map},
					new DrawerListItem {Menu=-1, Text = Strings.ProjectMenuTitle, IsHeader = true},
					new DrawerListItem {Menu=(int)Menu.NewProject, Text = Strings.NewProjectMenuItem, ImageId=Resource.Drawable.plus},
					new DrawerListItem {Menu=(int)Menu.OpenProject, Text = Strings.OpenProjectMenuItem, ImageId= Resource.Drawable.folder},
					new DrawerListItem {Menu=(int)Menu.EditProject, Text = Strings.EditProjectMenuItem, ImageId= Resource.Drawable.pencil},
					new DrawerListItem {Menu=(int)Menu.ProjectMgt, Text = Strings.ProjectMgtMenuItem},
					new DrawerListItem {Menu=-1, Text = Strings.SystemMenuTitle, IsHeader = true},
					new DrawerListItem {Menu=(int)Menu.Settings, Text = Strings.Settings, ImageId=Resource.Drawable.settings},
					new DrawerListItem {Menu=(int)Menu.Help, Text = SurveyEngines.Strings.SetHelpTitle, ImageId = Resource.Drawable.help},
					new DrawerListItem {Menu=(int)Menu.About, Text = SurveyEngines.Strings.SetAboutTitle, ImageId = Resource.Drawable.info}
				};
				m_drawerAdapter = new DrawerListAdapter(this, m_lstDrawerItems);

				m_lvDrawerList = FindViewById<ListView>(Resource.Id.drawerMenu);
				m_scaleBar = FindViewById<View>(Resource.Id.scaleBar);
				m_lvDrawerList.Adapter = m_drawerAdapter;
				m_lvDrawerList.ItemClick += m_lvDrawerList_ItemClick;
				m_drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

				m_ivNavDrawer = FindViewById<ImageView>(Resource.Id.ivNavDrawer);
				m_ivNavDrawer.Click += m_ivNavDrawer_Click;

				// Add context specific views
				m_contextViewContainer = FindViewById<TabHostControl>(Resource.Id.ContextSpecificView);
                TextView quickInfo = FindViewById<TextView>(Resource.Id.txtvQuickInfo);

				// On each tab switch, the new tab's key events are routed here (removed first so
				// the handler stays attached once). The compass is then rechecked, subscribers are
				// told, and the stored height is reapplied through the clamp.
				m_contextViewContainer.TabChanged += (object sender, TabHost.TabChangeEventArgs args) =>
				{
					try
					{
						IKeyEvents tabChangedKeyEvents = m_contextViewContainer.ActiveView.Context as IKeyEvents;
						if (tabChangedKeyEvents != null)
						{
							tabChangedKeyEvents.KeyUp -= this.OnContextViewKeyPress;
							tabChangedKeyEvents.KeyUp += this.OnContextViewKeyPress;
						}
						CheckCompass();
						InvokeOnContextViewChanged(ActiveContextView);
						SetContextViewHeight(m_nContextViewHeight);
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				};

				// Skips events where the bounds did not change; otherwise rechecks the compass
				// unless the user cancelled calibration, a flag nothing in this class clears.
				m_contextViewContainer.OnLayoutChanged += (left, top, right, bottom, oldLeft, oldTop, oldRight, oldBottom) =>
				{
					try
					{
						if (left == oldLeft && top == oldTop && right == oldRight && bottom == oldBottom)
							return;
						IContextView contextView = this.ActiveContextView;
						if (!m_bCompassCalibrationCanceled && contextView != null && contextView.IsVisible())
						{
							this.CheckCompass();
						}
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				};

				this.ViewModel.PropertyChanged += delegate(object sender, PropertyChangedEventArgs args)
				{
					try
					{
						if (args.PropertyName == "QuickInfo")
						{
							quickInfo.StartAnimation(Animations.ShowHideAnimation(500, 2000));
						}
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				};

				// Dragging resizes the panel by subtracting the Y change since the first history
				// sample from the current height. Example: height 400 and a drag from 300 to 280
				// gives delta -20 and a request of 420, so dragging up grows the panel.
				m_contextViewContainer.Scroll += (object sender, MotionEvent args) =>
				{
					try
					{
						if (args.HistorySize > 0)
						{
							int deltaY = (int)(args.GetY() - args.GetHistoricalY(0));
							SetContextViewHeight(m_contextViewContainer.Height - deltaY);
						}
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				};

				// Notification and attribute tabs are always added; the stakeout tab depends on
				// the licence check that follows.
				m_contextViewContainer.AddTab<NotificationManagerViewModel>(
					new MvxBundle(new Dictionary<string, string> { { "EXTRA_TITLE", Strings.ContextViewNotificationsTitle } }));
                    m_contextViewContainer.AddTab<ActiveFeaturesViewModel>(
					new MvxBundle(new Dictionary<string, string> { { "EXTRA_TITLE", Strings.ContextViewAttributeInfoTitle } }));
				AddStakeOutWithLicenseCheck(ProductType.Stakeout);

                // open project or choose one or ask to create one
				if (m_app.Project != null)
					m_app.Project.Open();
                else
                {
                    // With no active project, a default internal WGS84 project is created when
                    // none exist; a storage out-of-memory failure is only logged, so startup
                    // continues to the screens below.
                    IProjectManagement pm = (IProjectManagement)m_app;
                    if (pm.NumProjects == 0)
                        try
                        {
                            pm.CreateProject(Strings.DefaultProjectName, StorageType.Internal, CoordUtil.GetGeographicCoordinateSystemForWGS84(), null, null);
                        }
                        catch (SystemUtilities.FileOperationOutOfMemoryException ex)
                        {
                            log.Debug(ex.Message, ex);
                        }

					// Checking for license states
					string sMessage = null;
					// Picks at most one toast: missing licence, expired licence, or, where the
					// device check holds, maintenance that is absent or ended before this release
					// date.
					ILicenseInfo license = LicenseManager.GetInstance().QueryLicense(ProductType.Stakeout);
					if(license == null)
						sMessage = String.Format(AppCore.Strings.LicenseNotValidMsg, AppCore.AppUtilities.ToUiString(ZenoApp.GetInstance().Product));
					else if(license.IsExpired())
						sMessage = String.Format(AppCore.Strings.LicensedExpiredMsg, AppCore.AppUtilities.ToUiString(ZenoApp.GetInstance().Product));
					else if(SystemInfo.IsAlrinorDevice())
					{
						if (license.MaintenanceInfo == null || license.MaintenanceInfo.ExpiryDate < Product.Info(ProductType.Stakeout).ReleaseDate)
							sMessage = String.Format(AppCore.Strings.LicenseUpgradeMsg, AppCore.AppUtilities.ToUiString(ZenoApp.GetInstance().Product));
					}
					if(sMessage != null)
						Toast.MakeText(this, sMessage, ToastLength.Long).Show();
	
					// A valid licence goes straight to project management. Otherwise the licence
					// overview opens without back navigation, and the bundle names project
					// management along with the controllers, product and update details.
					if(AppCore.AppUtilities.IsProductValidLicensed(ProductType.Stakeout))
						MvxExtensions.ShowViewModel<ProjectManagementViewModel>(null);		// Will take care of license check and project management choices
					else
					{
						MvxBundle vm = new MvxBundle();
						vm.Data.Add("LicensedViewModel", typeof(ProjectManagementViewModel).FullName);
						vm.Data.Add("AllowBackNavigation", false.ToString());
						vm.Data.Add("IFileSelectionController", typeof(LicenseFileSelectionController).FullName);
						vm.Data.Add("ILicenseFileController", typeof(LicenseFileSelectionController).FullName);
						vm.Data.Add("ProductType", ProductType.Stakeout.ToString());
						vm.Data.Add("IUpdateManager", typeof(Zeno.AppCore.MyWorldUpdateManager).FullName);
						vm.Data.Add(AppCore.MyWorldUpdateManagerBase.BundleParameters.ComponentName, ALRINOR.Zeno.Framework.UpdateCode.StakeoutApp.ToString());
						vm.Data.Add(AppCore.MyWorldUpdateManagerBase.BundleParameters.ApplicationVersion, Product.Info(ProductType.Stakeout).Version);
						vm.Data.Add(AppCore.MyWorldUpdateManagerBase.BundleParameters.EquipmentNumber, SystemInfo.GetEquipmentId().ToString());
						MvxExtensions.ShowViewModel<LicenseOverviewViewModel>(vm);
					}
				}

				// Now init the toolbars
				int nToolBarId = 0;
				// Only the first toolbar is bound to the action bar; the others are counted but
				// not shown here.
				foreach (IToolBar tb in ZenoApp.GetInstance().ToolBars)
				{
					if (nToolBarId == 0)	// first toolbar is our top thing
						(this.FindViewById(Resource.Id.ActionBar) as IToolBarCtrl).Tools = tb.Tools;
					++nToolBarId;
				}

				// access extended device functions
				try
				{
					// Looked up only when SystemInfo.IsZeno20() holds. Any error leaves
					// m_deviceService null, and OnPause and OnResume check that before touching
					// the navigation bar.
					if (SystemInfo.IsZeno20())
					{
						IBinder binder = ServiceManager.GetService("DeviceService");
						if (binder != null)
							m_deviceService = DeviceServiceStub.AsInterface(binder);
					}
				}
				catch { } // Ignore

				InvokeOnCreated();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
        }

		/// <summary>
		/// Saves state for OnResume: the map centre, scale and rotation go into the project, and
		/// the panel height and tab into this activity's preferences. It also detaches the compass
		/// listener and shows the navigation bar again. Each step has its own try, so one failure
		/// does not skip the rest.
		/// </summary>
		protected override void OnPause()
        {
			base.OnPause();
			try
			{
				// update the project's inital map pos
				Project project = m_app.Project as Project;
				if (project != null)
				{
					IPoint ptMapCenter = null;
					try { ptMapCenter = this.Map?.Position; } catch { ; } // ignore error because of an exception in TriLib for device "Nexus 7 (2012)" with Android 5.0.2
					if (ptMapCenter != null)
					{
						project.SetInitialMapCenter(ptMapCenter, Map.Scale, Map.Rotation);
						project.Save();
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			try
			{
                (m_Compass as ISensorEvents).OnAccuracyChanged -= this.ManageCompassNotification;
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			try
			{
				// Zeroing the cached map height makes the next OnLayoutChange recompute the bounds
				// and reapply the restored panel height.
				m_nMapViewHeight = 0;
				if (m_nContextViewHeight >= 0)
				{
					var editor = this.GetPreferences(0).Edit();
					editor.PutInt("m_contextSpecificView.Height", m_nContextViewHeight);
					editor.PutInt("m_contextSpecificView.CurrentTab", m_contextViewContainer.CurrentTab);
					editor.Commit();
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			try
			{
				if (m_deviceService != null)
					m_deviceService.NavigationBarHide = false;
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Reverses OnPause: restores rotation, then centre and scale when a centre was saved, and
		/// reloads panel height and tab, using 0 when absent. It also subscribes to compass
		/// accuracy and hides the navigation bar. The reloaded height is applied later through
		/// SetContextViewHeight, by OnLayoutChange or a tab change.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			try
			{
				if (m_app.Project != null)
				{
					double scale;
					double rotation;
					IPoint mapCenter;
					IMapView mapView = this.Map;
					(m_app.Project as Project).GetInitialMapCenter(out mapCenter, out scale, out rotation);
					mapView.SetRotation(rotation, 0);
					if (mapCenter != null)
						mapView.SetPositionEx(mapCenter, scale, 0);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			try
			{
				var prefs = this.GetPreferences(0);
				m_nContextViewHeight = prefs.GetInt("m_contextSpecificView.Height", 0);
				m_contextViewContainer.CurrentTab = prefs.GetInt("m_contextSpecificView.CurrentTab", 0);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			try
			{
                (m_Compass as ISensorEvents).OnAccuracyChanged += this.ManageCompassNotification;

				if (m_deviceService != null)
					m_deviceService.NavigationBarHide = true;
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// The GL map view is destroyed before OnDestroyed subscribers run.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			try
			{
				(this.Map as MapView).Destroy();
				InvokeOnDestroyed();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		protected override void OnRestart()
		{
			base.OnRestart();
		}

		/// <summary>
		/// Resumes the map's GL surface on start, pairing with the pause in OnStop, so rendering
		/// follows visibility rather than focus.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();
			try
			{
				FindViewById<Android.Opengl.GLSurfaceView>(Resource.Id.MapView).OnResume();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		protected override void OnStop()
		{
			base.OnStop();
			try
			{
				FindViewById<Android.Opengl.GLSurfaceView>(Resource.Id.MapView).OnPause();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Looked up once and cached; stays null if the map view does not implement IMapView.
		/// </summary>
		public IMapView Map
		{
			get
			{
				if (m_map == null) m_map = FindViewById<Android.Opengl.GLSurfaceView>(Resource.Id.MapView) as IMapView;
				return m_map;
			}
		}

		/// <summary>
		/// Root relative layout, looked up once and cached.
		/// </summary>
		public ViewGroup View
		{
			get
			{
				if (m_mainView == null) m_mainView = FindViewById<ViewGroup>(Resource.Id.MapRelative);
				return m_mainView;
			}
		}

		/// <summary>
		/// Class-wide logger.
		/// </summary>
		private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region Context Specific Views
		/// <summary>
		/// Last seen height of the root map layout; 0 forces OnLayoutChange to recompute the
		/// bounds.
		/// </summary>
		private int m_nMapViewHeight;
		/// <summary>
		/// Current panel height in pixels, saved to preferences in OnPause.
		/// </summary>
		private int m_nContextViewHeight;
		/// <summary>
		/// Lower bound, 36 dp converted to pixels.
		/// </summary>
		private int m_nMinContextViewHeight;
		/// <summary>
		/// Upper bound, root height minus toolbar height; 0 disables the upper clamp.
		/// </summary>
		private int m_nMaxContextViewHeight;
		private ContextView m_contextView;
		private TabHostControl m_contextViewContainer;
		/// <summary>
		/// Pending measurement task; while it runs, further measurement presses are dropped.
		/// </summary>
		private Task m_tskMeasKeyPressed;

		private Device.Service.IDeviceService m_deviceService;
		private ICompass m_Compass;
        /// <summary>
        /// Set only by the calibration dialog's cancel event.
        /// </summary>
        private bool m_bCompassCalibrationCanceled = false;
        /// <summary>
        /// Last accuracy seen by ManageCompassNotification. It starts at Unknown, so the first good
        /// reading can post the calibrated message.
        /// </summary>
        private SensorAccuracy m_eCompassAccuracy = SensorAccuracy.Unknown;
		private CompassCalibrationInfoViewModel m_CompassCalibrationViewModel;

		/// <summary>
		/// Mutable snapshot reused by ActiveContextView for the panel's type and visibility.
		/// </summary>
		internal class ContextView : IContextView
		{
			public bool Visible { get; set; }
			public ContextViewType Type { get; set; }
			public bool IsVisible() { return Visible; }
		}

		/// <summary>
		/// Returns null while no tab view exists. Otherwise it maps the current tab's view model to
		/// a type. The panel counts as visible only when its window is visible and it is taller
		/// than the minimum plus 40 dp; at density 2 that is 72 + 80 = 152 px. A visibility flip
		/// raises OnContextViewChanged from inside this getter, so reading it can notify
		/// subscribers.
		/// </summary>
		public IContextView ActiveContextView
		{
			get
			{
				if (m_contextViewContainer.ActiveView == null)
					return null;

				if (m_contextView == null)
					m_contextView = new ContextView();

				var wasVisible = m_contextView.IsVisible();

				MvxActivity activity = m_contextViewContainer.CurrentView?.Context as MvxActivity;
				IMvxViewModel viewModel = activity.ViewModel;

				if (viewModel is NotificationManagerViewModel)
					m_contextView.Type = ContextViewType.Notifications;
				else if (viewModel is ActiveFeaturesViewModel)
					m_contextView.Type = ContextViewType.Attributes;
				else if (viewModel is NavigationViewModel)
					m_contextView.Type = ContextViewType.Stakeout;
				else
					m_contextView.Type = ContextViewType.Unknown;

				m_contextView.Visible = m_contextViewContainer.WindowVisibility == ViewStates.Visible && m_contextViewContainer.MeasuredHeight > m_nMinContextViewHeight + (int)(40f * Resources.DisplayMetrics.Density);

				if (m_contextView.IsVisible() != wasVisible)
					InvokeOnContextViewChanged(m_contextView);

				return m_contextView;
			}
		}

		/// <summary>
		/// Reapplies the stored height on the main thread without clamping or moving the scale bar.
		/// </summary>
		public void RefreshActiveContextView()
		{
			MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
			{
				ViewGroup.LayoutParams contextViewLayoutParameters = m_contextViewContainer.LayoutParameters;
				contextViewLayoutParameters.Height = m_nContextViewHeight;
				m_contextViewContainer.LayoutParameters = contextViewLayoutParameters;
			});
		}
		#endregion

		#region Activity Events
		public event MapActivityEvents.OnCreatedEventHandler OnCreated;
		public event MapActivityEvents.OnDestroyedEventHandler OnDestroyed;
		public event MapActivityEvents.OnContextViewChangedEventHandler OnContextViewChanged;

		/// <summary>
		/// Handler exceptions are logged here and in the two invokers below, so a subscriber cannot
		/// break the lifecycle method that raises the event.
		/// </summary>
		private void InvokeOnCreated()
		{
			if (OnCreated != null)
			{
				try { OnCreated.Invoke(); }
				catch (Exception ex) { log.Error(ex); }
			}
		}

		private void InvokeOnDestroyed()
		{
			if (OnDestroyed != null)
			{
				try { OnDestroyed.Invoke(); }
				catch (Exception ex) { log.Error(ex); }
			}
		}

		private void InvokeOnContextViewChanged(IContextView ctxView)
		{
			if (OnContextViewChanged != null)
			{
				try { OnContextViewChanged(ctxView); }
				catch (Exception ex) { log.Error(ex); }
			}
		}
		#endregion

		#region View.IOnLayoutChangeListener implementation
		/// <summary>
		/// Runs on every layout of the root map layout. With an empty toolbar, the map view's top
		/// is set to 5. Bounds are recomputed only when the root height changes: min 36 dp, max
		/// root height minus toolbar height, and then the stored height is clamped again.
		/// Exceptions are swallowed without logging.
		/// </summary>
		public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
		{
			try
			{
				View toolBar = FindViewById(Resource.Id.ActionBar);

				IToolBarCtrl toolBarCtrl = toolBar as IToolBarCtrl;
				if (toolBarCtrl != null && toolBarCtrl.NumberOfTools == 0)
					FindViewById(Resource.Id.MapView).Top = 5;
				
				int nMapViewHeight = FindViewById(Resource.Id.MapRelative).Height;
				if (m_nMapViewHeight != nMapViewHeight)
				{
					m_nMapViewHeight = nMapViewHeight;
					m_nMinContextViewHeight = (int)(36f * Resources.DisplayMetrics.Density);
					m_nMaxContextViewHeight = m_nMapViewHeight - toolBar.Height;
					SetContextViewHeight(m_nContextViewHeight);
				}
			}
			catch
			{; }

			return;
		}
		#endregion
		#region New design
		/// <summary>
		/// Typed access to the MvvmCross view model; the setter stores through the base property.
		/// </summary>
		public new MapActivityViewModel ViewModel
		{
			get { return base.ViewModel as MapActivityViewModel; }
			set { base.ViewModel = value; }
		}
		#endregion
	}
}
