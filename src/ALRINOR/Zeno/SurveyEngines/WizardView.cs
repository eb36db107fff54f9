/*
 * Runs the RTK setup wizard in a portrait activity that hosts one page fragment at a time. On
 * creation it registers itself with the fragment presenter as host for IWizardPage requests and
 * loads a map from view model type names to fragment types. It then starts the wizard's Run
 * command. When a page is requested, Show creates the mapped fragment, gives it the wizard's
 * current page as its view model, and swaps it into the fragment container.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    #region Assemblies

    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Framework;
    using GNSS;
    using log4net;
    using MvvmCross.Droid.FullFragging.Fragments;
    using MvvmCross.Platform;
    #endregion

    #region Class: WizardView

    [Activity(Icon = "@drawable/settings", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WizardView : ZenoActivity, IFragmentHost
    {
        #region Variables

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The activity's view model, cast once in OnCreate. Its CurrentWizardPage becomes the view
        /// model of each page shown.
        /// </summary>
        private WizardViewModel m_viewModel;


        /// <summary>
        /// Maps a view model type's short name to the fragment type that displays it. It stays
        /// empty until OnCreate fills it.
        /// </summary>
        private Dictionary<string, Type> m_dictViewModel2Frag = new Dictionary<string, Type>();

        #endregion
        #region Public Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = Strings.RtkWizard;

            SetContentView(Resource.Layout.wizard_view);
            try
            {
                m_viewModel = (WizardViewModel)ViewModel;
                // Registration and the map come before Run executes, so Show can resolve pages
                // from that point on.
                Mvx.Resolve<IFragmentPresenter>().Register(nameof(IWizardPage), this);
                FragmentHelper fh = new FragmentHelper();
                m_dictViewModel2Frag = fh.GetViewModelFragmentMap();
                m_viewModel.Run.Execute();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override Type ParentActivity
        {
            get { return typeof(RTKProfilesView); }
        }

        #endregion

        /// <summary>
        /// The lookup key is the request's view model type name. An unmapped name throws
        /// KeyNotFoundException, which is logged and makes Show return false. The fragment receives
        /// the wizard's CurrentWizardPage, not a view model built from the request. A mapped type
        /// that is neither MvxFragment nor MvxDialogFragment commits an empty transaction and still
        /// returns true.
        /// </summary>
        public bool Show(MvvmCross.Core.ViewModels.MvxViewModelRequest Request)
        {
            bool bResult = true;
            try
            {
                object oFragmentObject = Activator.CreateInstance(m_dictViewModel2Frag[Request.ViewModelType.Name]);
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                if (oFragmentObject is MvxFragment)
                {
                    MvxFragment fragment = oFragmentObject as MvxFragment;
                    fragment.ViewModel = m_viewModel.CurrentWizardPage;
                    ft.Replace(Resource.Id.fragment_container, fragment);
                }
                else if (oFragmentObject is MvxDialogFragment)
                {
                    MvxDialogFragment dialogFragment = oFragmentObject as MvxDialogFragment;
                    dialogFragment.ViewModel = m_viewModel.CurrentWizardPage;
                    ft.Replace(Resource.Id.fragment_container, dialogFragment);
                }
                ft.Commit();
            }
            catch (Exception ex)
            {
                bResult = false;
                log.Error(ex);
            }
            return bResult;
        }
    }

    #endregion
}
