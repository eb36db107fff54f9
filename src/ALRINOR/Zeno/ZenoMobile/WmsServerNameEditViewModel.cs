/*
 * View model for a dialog that edits a WMS server name. The caller passes the current name in the
 * navigation bundle under the WmsServerName key, and InitFromBundle copies it into Name. The OK
 * and Cancel commands on the menubar both close this view model first. They then raise OnClosed
 * with OK or Cancel, so the listener can read Name knowing which button was pressed.
 */
using System;
using System.Reflection;


using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Binding.Droid.BindingContext;

using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class WmsServerNameEditViewModel : MvxViewModel, IDialogEvents
    {
        #region BundleParemters

        #region BundleParemters (Define class)

        /// <summary>
        /// Bundle keys shared by the code that opens the dialog and by InitFromBundle.
        /// </summary>
        public class BundleParemters
        {
            public const string WmsServerName = "WmsServerName";
        }

        #endregion BundleParemters (Define class)

        #endregion BundleParemters

        #region Constructor

        public WmsServerNameEditViewModel()
        {
            OkCancelMenubarViewModel = new OkCancelMenubarViewModel();

            // The OnClosed handler is called directly. A subscriber must therefore be attached
            // before either command runs.
            OkCancelMenubarViewModel.Apply = new MvxCommand(
                () =>
                {
                    Close(this);
                    OnClosed(DialogViewResult.OK);
                });
            OkCancelMenubarViewModel.Cancel = new MvxCommand(
                () =>
                {
                    Close(this);
                    OnClosed(DialogViewResult.Cancel);
                });
        }

        #endregion Constructor

        #region private functions

        /// <summary>
        /// If the key is absent, Name stays null. Any exception, including one from null
        /// parameters, is logged and swallowed, so the dialog still opens with an empty name.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);

                if (parameters.Data.ContainsKey(BundleParemters.WmsServerName))
                {
                    Name = parameters.Data[BundleParemters.WmsServerName];
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        #endregion private functions

        #region public properties

        public string Name
        {
            get
            {
                return m_name;
            }

            // Change notification is raised on every set, even when the value is unchanged.
            set
            {
                m_name = value;
                this.RaisePropertyChanged(() => Name);
            }
        }

        public bool IsValid
        {
            get
            {
                return m_isValid;
            }

            set
            {
                m_isValid = value;
                this.RaisePropertyChanged(() => IsValid);
            }
        }

        public OkCancelMenubarViewModel OkCancelMenubarViewModel
        {
            get { return m_okCancelMenubarViewModel; }

            set
            {
                m_okCancelMenubarViewModel = value;
                this.RaisePropertyChanged(() => OkCancelMenubarViewModel);
            }
        }

        #endregion public properties

        #region private variable members

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string m_name;
        /// <summary>
        /// Starts true, and nothing in this class sets it to false.
        /// </summary>
        private bool m_isValid = true;
        private OkCancelMenubarViewModel m_okCancelMenubarViewModel;

        #endregion private variable members

        #region IDialogEvents members

        public event DialogEvents.OnClosedEventHandler OnClosed;

        #endregion // IDialogEvents members
    }
}
