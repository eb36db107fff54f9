/*
 * Last page of the radio RTK profile wizard. Pressing Next first opens a status dialog that tracks
 * the profile's device. Only after that dialog closes, and perhaps after a save confirmation, does
 * the page save the profile, make it current and finish the wizard. The m_bShowStatusPage flag
 * picks which of those two paths Deactivate takes.
 */
using System;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.SurveyDevices;

namespace ALRINOR.Zeno.SurveyEngines
{
    using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
    /// <summary>
    /// This is the view model for the general properties of a RTK Profile in the wizard
    /// </summary>
    internal class RadioRTKDetailsViewModel : RadioRTKPropertiesViewModel, IWizardPage
    {
        #region Fields
        String m_strTitle = Strings.RTKCorrectionDetails;
        private Object[] m_arrParams = null;
        private Boolean m_bShowStatusPage = false;
        /// <summary>
        /// Set from Parameters. Its Finish command ends the whole wizard once this page has saved.
        /// </summary>
        private IWizardDialog m_wizDlg = null;
        #endregion

        #region Services

        /// <summary>
        /// Runs when the status dialog closes. Clearing the flag first means any Deactivate(Next)
        /// call that follows takes the save path instead of reopening the dialog.
        /// </summary>
        private void vmStatusIndicator_OnClosed(ALRINOR.Zeno.Framework.DialogViewResult result)
        {
            try
            {
                m_bShowStatusPage = false;
                if (result == ALRINOR.Zeno.Framework.DialogViewResult.OK)
                {
                    // On OK the profile is not saved yet. The user is asked through a confirmation
                    // dialog, and its close handler decides what happens next.
                    var dlgConfirmSave = new ConfirmationDialogViewModel()
                        { Title = Strings.SaveProfile, Message = Strings.RTKFailSaveProfile };
                    ((IDialogEvents)dlgConfirmSave).OnClosed += new DialogEvents.OnClosedEventHandler(DlgConfirmSave_OnClosed);
                    this.ShowDialogViewModel(dlgConfirmSave);
                }
                else
                {
                    // Any other result saves straight away: Deactivate now saves and closes the
                    // page, and the wizard is finished only if that succeeds.
                    if (this.Deactivate(PageNavigationType.Next))
                        m_wizDlg.Finish.Execute();
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void DlgConfirmSave_OnClosed(ALRINOR.Zeno.Framework.DialogViewResult result)
        {
            try
            {
                // Cancel saves and finishes like a non-OK status result. Any other answer re-arms
                // the flag, so the page stays open and the next Next press shows the status dialog
                // again.
                if (result == ALRINOR.Zeno.Framework.DialogViewResult.Cancel)
                {
                    if (this.Deactivate(PageNavigationType.Next))
                        m_wizDlg.Finish.Execute();
                }
                else
                {
                    m_bShowStatusPage = true;
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Title for the page
        /// </summary>
        public String Title 
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }
        #endregion
       
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public RadioRTKDetailsViewModel()
        {
        }
        #endregion

        #region Base Implementation
        /// <summary>
        /// Activates the page
        /// </summary>
        public void Activate()
        {
            // WizardViewModel calls this after setting Parameters when it moves forward to the
            // page, so each forward visit starts with the status dialog.
            m_bShowStatusPage = true;
        }

        /// <summary>
        /// Deactivates the page
        /// </summary>
        public Boolean Deactivate(PageNavigationType eType)
        {
            try
            {
                if (eType == PageNavigationType.Next)
                {
                    // Show status view
                    if (m_bShowStatusPage == true)
                    {
                        // Profile.Device is cast with as, so a device without ITaskTracker reaches
                        // the dialog as null. Returning false keeps the wizard on this page, and
                        // the flow continues in vmStatusIndicator_OnClosed.
                        var vmStatusIndicator = new TaskTrackerViewModel(Profile.Device as ITaskTracker)
                        {
                            AutoCloseOnFinish = true
                        };
                        vmStatusIndicator.OnClosed += new DialogEvents.OnClosedEventHandler(vmStatusIndicator_OnClosed);
                        this.ShowDialogViewModel(vmStatusIndicator);
                        return false; // no close here
                    }

                    // store the new profile 
                    if (String.IsNullOrEmpty(Profile.Description))
                    {
                        // An empty description gets a default chosen by device type: a BeaconRadio
                        // gets the beacon text, and any other device gets the radio text.
                        Profile.Description = (Profile.Device is BeaconRadio) ? Strings.BeaconProfile : Strings.RadioProfile;
                    }
                    Profile.Save();
                    Profile.Active = true;

                    RealtimeProfileManager profileManager = GNSSMeasurementEngine.ProfileManager;
                    // A profile the manager doesn't know by ID is inserted at position 0. A known
                    // one is only made current, so saving it again adds no duplicate.
                    if (profileManager.QueryProfile(Profile.ID) == null)
                    {
                        profileManager.InsertProfile(0, Profile);
                    }
                    profileManager.CurrentProfile = Profile;
                    Mvx.Resolve<IMvxMessenger>().Publish(new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.RealtimeProfilesCountChanged));

                    // The page's close result becomes Deactivate's result, which both dialog close
                    // handlers check before running Finish.
                    return base.Close(this);
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
                return false;
            }
            // Reached on Backward navigation only; a logged exception keeps the page open.
            return true; // always close
        }

        /// <summary>
        /// Determines whether the page has a wizard
        /// </summary>
        public bool HasWizard()
        {
            // False makes WizardViewModel move on with GetNextPage rather than open a child
            // wizard, so the null Wizard property below is not used there.
            return false;
        }

        /// <summary>
        /// Parameters for this page
        /// </summary>
        public Object[] Parameters 
        {
            get { return m_arrParams; }
            set 
            {
                m_arrParams = value;

                try
                {
                    // Every IWizardDialog and IRealtimeProfile found is kept, so the last of each
                    // kind wins. A null array throws here and is logged, leaving Profile and
                    // m_wizDlg as they were.
                    foreach (Object obj in m_arrParams)
                    {
                        if (obj is IWizardDialog)
                        {
                            m_wizDlg = (obj as IWizardDialog);
                        }
                        if (obj is IRealtimeProfile)
                        {
                            Profile = obj as IRealtimeProfile;
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(null, ex);
                }
            }
        }

        /// <summary>
        /// Reference to the setup wizard this step belongs to
        /// </summary>
        public IWizard Wizard { get { return null; } }
        #endregion
    }
}
