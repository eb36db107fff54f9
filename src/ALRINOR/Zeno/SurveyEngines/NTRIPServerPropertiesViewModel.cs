/*
 * A view model for editing the current realtime profile's NTRIP server. The server and mountpoint
 * come from the profile's internet source connection. Mountpoint selection, busy state and the
 * source table command are delegated to an inner SelectMountpointViewModel, whose property changes
 * are re-raised here so bindings to this view model refresh.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.GNSS;
using System.Windows.Input;

namespace ALRINOR.Zeno.SurveyEngines
{
    class NTRIPServerPropertiesViewModel : NTRIPServerViewModel
    {
        #region Private Data

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string m_strMsg;  
        private ISelectionDialogViewModel m_lstDlg;
        private SelectMountpointViewModel m_vmSelMountpt;

        #endregion

        #region Constructor

        public NTRIPServerPropertiesViewModel()
        {
            try
            {
                // The server name cannot be edited on this screen.
                IsNameEnabled = false;

                m_vmSelMountpt = new SelectMountpointViewModel();

                IRealtimeProfile currentProfile = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
                m_vmSelMountpt.Profile = currentProfile;
                // Both handlers are attached before the mountpoint is first assigned.
                m_vmSelMountpt.PropertyChanged += m_vmSelMountpt_PropertyChanged;
                m_vmSelMountpt.OnMountpointSelected += m_vmSelMountpt_OnMountpointSelected;
                this.Parameters = new object[] { currentProfile };

                // A source connection that is not an InternetConnection makes this cast throw; the
                // error is logged, leaving Server and Mountpoint as they were.
                this.Server = ((InternetConnection)currentProfile.Device.SourceConnection).Server;
                this.Mountpoint = ((InternetConnection)currentProfile.Device.SourceConnection).MountpointID;
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        #endregion

        /// <summary>
        /// The value lives on the Server object, so it is stored there rather than in a field of
        /// this view model.
        /// </summary>
        public string Mountpoint
        {
            get
            {
                return this.Server.MountpointID;
            }
            set
            {
                this.Server.MountpointID = value;
                this.RaisePropertyChanged(() => Mountpoint);
            }
        }

        public virtual bool IsNTRIPCheckboxRequired
        {
            get
            {
                return !SystemInfo.IsZenoSmartNetRover();
            }
        }

        /// <summary>
        /// A mountpoint can only be chosen while UseNTRIP is on.
        /// </summary>
        public override bool CanSetMountpoint
        {
            get
            {
                return UseNTRIP;
            }
        }

        public string BusyMessage
        {
            get
            {
                return m_vmSelMountpt.BusyMessage;
            }
            set
            {
                m_vmSelMountpt.BusyMessage = value;
                this.RaisePropertyChanged(() => BusyMessage);
            }
        }

        public bool IsBusy
        {
            get
            {
                return m_vmSelMountpt.IsBusy;
            }
            set
            {
                m_vmSelMountpt.IsBusy = value;
                this.RaisePropertyChanged(() => IsBusy);
            }
        }

        public ICommand ShowSourceTable
        {
            get
            {
                return m_vmSelMountpt.ShowSourceTable;
            }
        }

        /// <summary>
        /// Property names from the inner view model are forwarded as they are, so bound names such
        /// as IsBusy and BusyMessage must match on both sides. Any exception is swallowed.
        /// </summary>
        void m_vmSelMountpt_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                RaisePropertyChanged(e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A mountpoint picked in the source table goes through the setter, which raises the change
        /// notification.
        /// </summary>
        void m_vmSelMountpt_OnMountpointSelected(string Mountpoint)
        {
            this.Mountpoint = Mountpoint;
        }

        /// <summary>
        /// Each read returns a new command wrapping the inherited OK handler.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new MvxCommand(this.OnOkButtonClicked);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new MvxCommand(this.OnCancelButtonClicked);
            }
        }
    }
}
