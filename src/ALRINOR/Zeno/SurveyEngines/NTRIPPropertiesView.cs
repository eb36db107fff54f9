/*
 * Holds the Android views for RTK internet profiles: an activity listing data servers, a profile
 * properties activity, a correction details fragment, a mountpoint selection fragment with a bound
 * progress indicator, and a server editor that works either as a dialog or embedded. Most views
 * subscribe to the view model's OnError in their creation callback and show the message as a short
 * toast. Each of those removes its handler in OnDestroyView. Exceptions in these lifecycle methods
 * are logged instead of thrown, so a failing OnCreateView returns null and the fragment has no
 * content.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    #region Assemblies

    using System;
    using System.Reflection;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Framework;
    using AppCore;
    using GNSS;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Binding.Droid.Views;
    using log4net;
    using MvvmCross.Droid.FullFragging.Fragments;
    using MvvmCross.Platform;
    using MvvmCross.Platform.Droid.Platform;

    #endregion

    /// <summary>
    /// Activity listing RTK data servers. The add menu item comes from MvxAddableListActivityEx;
    /// this class supplies the button text and the add action.
    /// </summary>
    [Activity(Icon = "@drawable/settings")]
    public class NTRIPPropertiesView : MvxAddableListActivityEx
    {
        #region Variables

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IMenuItem m_menuItmAddServer;
        private BindableProgress m_bindableProgress;

        private ActionModeCallback m_actionModeCallback;

        #endregion

        /// <summary>
        /// The base call runs first so the view model exists before the layout is set. The binding
        /// set adds no bindings of its own before it is applied. A failure anywhere is logged and
        /// the activity stays open with whatever was already set up.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                Title = Strings.RTKDataServer;
                SetContentView(Resource.Layout.ntrip_properties_view);
                var set = this.CreateBindingSet<NTRIPPropertiesView, MountpointsViewModel>();

                set.Apply();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Type reported to the base activity as this screen's parent: the internet profile
        /// properties activity.
        /// </summary>
        protected override Type ParentActivity
        {
            get { return typeof(InternetProfilePropertiesView); }
        }

        /// <summary>
        /// Text shown for the base class's add button.
        /// </summary>
        public override string AddButtonToolTip
        {
            get
            {
                return Strings.AddServer;

            }
        }

        /// <summary>
        /// Only the base class's add item is handled here, by running the view model's AddServer
        /// command. Other items go to the base handler, whose result is dropped. True is returned
        /// on every path, even after a logged exception, so the event always counts as consumed.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            try
            {
                if (item.ItemId == this.MenuItem.ItemId)
                {
                    ((NTRIPServersViewModel)ViewModel).AddServer.Execute(null);
                }
                else { base.OnMenuItemSelected(featureId, item); }
            }
            catch (Exception ex)
            { log.Error(ex); }
            return true;
        }
    }

    /// <summary>
    /// Activity showing the RTK profile properties layout for internet profiles, with the RTK
    /// profile list as its parent.
    /// </summary>
    [Activity(Icon = "@drawable/settings")]
    internal class InternetProfilePropertiesView : ZenoActivity
    {
        #region Variables

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private Events

        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Title = Strings.ProfileProperties;
            SetContentView(Resource.Layout.rtk_profile_properties_view);
        }

        protected override Type ParentActivity
        {
            get { return typeof(RTKProfilesView); }
        }
    }

    /// <summary>
    /// Fragment for RTK correction settings. It inflates the same layout as RadioRTKDetailsView.
    /// </summary>
    internal class InternetRTKDetailsView : MvxFragment
    {
        #region Variables

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private Events

        /// <summary>
        /// Uses the application context, so the toast can be shown even when no activity is
        /// attached.
        /// </summary>
        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        #endregion

        #region Public Overrides

        /// <summary>
        /// The base call comes first so ViewModel is available for the cast. If the view model does
        /// not implement IPageValidationEvents, the cast throws, the error is logged and null is
        /// returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                ((IPageValidationEvents)ViewModel).OnError += new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
                return this.BindingInflate(Resource.Layout.rtk_correction_settings_view, null);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
            return null;
        }

        /// <summary>
        /// A new delegate over the same method and instance compares equal to the one added in
        /// OnCreateView, so this removes that subscription. Failures are logged, not thrown.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            try
            {
                ((IPageValidationEvents)ViewModel).OnError -= new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion
    }

    internal class SelectMountpointView : MvxFragment
    {
        #region Variables

        /// <summary>
        /// Progress indicator created on the hosting activity in OnCreateView; only its bindings
        /// change it.
        /// </summary>
        private BindableProgress m_bindableProgress;

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        #region Private Events

        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        #endregion

        #region Public Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                m_bindableProgress = new BindableProgress(Activity);

                // Progress visibility follows IsBusy and its text follows BusyMessage. These
                // bindings are applied before the layout is inflated.
                var set = this.CreateBindingSet<SelectMountpointView, SelectMountpointViewModel>();

                set.Bind(m_bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
                set.Bind(m_bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);

                set.Apply();
                ((IPageValidationEvents)ViewModel).OnError += new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
                return this.BindingInflate(Resource.Layout.rtk_select_mountpoint, null);
            }
            catch (System.Exception ex)
            {
                log.Error(null, ex);
            }
            return null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            try
            {
                ((IPageValidationEvents)ViewModel).OnError -= new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion
    }

    /// <summary>
    /// Server editor that appears either as a dialog or inside a container. m_bShowAsDlg decides
    /// which path OnCreateView takes.
    /// </summary>
    internal class NTRIPServerView : MvxDialogFragment
    {
        #region Variables

        /// <summary>
        /// Set to true only in OnCreateDialog. It stays false when the fragment is placed in a
        /// container.
        /// </summary>
        private bool m_bShowAsDlg;

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private Events

        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        #endregion
        /// <summary>
        /// When the view model closes the dialog, with either result, the fragment is dismissed.
        /// </summary>
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        #region Public Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                // In dialog mode OnCreateDialog has already built the content, so only the base
                // view is returned. Embedded, the layout is inflated with bindings and the
                // mountpoint info block is hidden. If an exception is caught, the method returns
                // null or the view inflated before the failure.
                if (m_bShowAsDlg)
                    return base.OnCreateView(inflater, container, savedInstanceState);
                else
                {
                    base.OnCreateView(inflater, container, savedInstanceState);
                    ((IPageValidationEvents)ViewModel).OnError += new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError  );
                    view = this.BindingInflate(Resource.Layout.rtk_ntrip_server, null);

                    view.FindViewById(Resource.Id.rlMountpointInfo).Visibility = ViewStates.Gone;
                    
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return view;
        }

        /// <summary>
        /// Android calls OnCreateDialog before OnCreateView for a dialog fragment. The flag is
        /// therefore set here first, and the binding context is set up before any binding
        /// inflation. The builder uses the current top activity resolved through MvvmCross.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                m_bShowAsDlg = true;

                this.EnsureBindingContextSet(savedState);


                ((IPageValidationEvents)ViewModel).OnError += new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
                ((IDialogEvents)ViewModel).OnClosed += new DialogEvents.OnClosedEventHandler(Dialog_OnClosed);
                var view = this.BindingInflate(Resource.Layout.rtk_ntrip_server, null);

                // The OK/Cancel panel is inflated with the same binding context and placed in the
                // layout's button holder, rather than using AlertDialog buttons.
                var rlDialog = view.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder) ;
                View vButtonPanel = this.BindingInflate(Resource.Layout.ok_cancel_button, null);
                rlDialog.AddView(vButtonPanel);

                builder.SetTitle(((IDialogViewModel)ViewModel).Title);
                builder.SetView(view);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // After a logged failure a dialog is still created, possibly without title or content.
            return builder.Create();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            try
            {
                ((IPageValidationEvents)ViewModel).OnError -= new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion
    }
}
