using System;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// View-Model used for the 'Wizard Page' to be used for selecting a mountpoint
    /// </summary>
    internal class SelectMountpointViewModel : MountpointsViewModel, ALRINOR.Zeno.Framework.IWizardPage
    {
        #region Member Variables

        /// <summary>
        /// Log4net logger
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stores the optional parameters received from the caller
        /// </summary>
        private object[] m_arrParams;

        /// <summary>
        /// Stores the title of this view-model
        /// </summary>
        private string m_strTitle = Strings.SelectMountpoint; // "Select Mountpoint";

        #endregion

        #region Public Members

        /// <summary>
        /// Gets/Sets the title of this view-model
        /// </summary>
        public string Title
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged<string>(() => Title);
            }
        }

        /// <summary>
        /// Activates this view-model
        /// </summary>
        public void Activate()
        {

        }

        /// <summary>
        /// Deactivates this view-model
        /// </summary>
        /// <param name="eType">Specifies the navigation type</param>
        /// <returns>True if it is okay to navigate away from the view-model</returns>
        public bool Deactivate(ALRINOR.Zeno.Framework.PageNavigationType eType)
        {
            try
            {
                // Forward navigation requires a mountpoint and writes it to the connection; the
                // check reads Mountpoint, which is the same field being written.
                if (eType == ALRINOR.Zeno.Framework.PageNavigationType.Next)
                {
                    if (string.IsNullOrEmpty(Mountpoint))
                    {
                        Msg = Strings.MsgEnterMountpoint; // "Enter mountpoint";
                        ShowErrorMessage();
                        return false;
                    }

                    // This is the only place where the chosen mountpoint is copied into the
                    // profile's connection.
                    m_internetConn.MountpointID = m_strMountpoint;
                }
                else if (eType == ALRINOR.Zeno.Framework.PageNavigationType.Previous || eType == ALRINOR.Zeno.Framework.PageNavigationType.Cancel)
                {
                    // Leaving backward or by default clears the cached list, so the next visit
                    // downloads it again, in case the server settings were changed on an earlier
                    // page.
                    m_lstMountpoints = null;
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }

            // Close is reached after a successful forward check and also after an exception has
            // been logged; only an empty mountpoint returns false early.
            return Close(this);
        }

        /// <summary>
        /// Determines whether this view-model is also capable of providing wizard capability
        /// </summary>
        /// <returns>True if capable</returns>
        public bool HasWizard()
        {
            return false;
        }

        /// <summary>
        /// Gets/sets optional parameters that may be passed when this view-model is activated
        /// </summary>
        public object[] Parameters
        {
            get
            {
                return m_arrParams;
            }
            set
            {
                m_arrParams = value;
                try
                {
                    // When the array holds several profiles, the last one wins; a null array
                    // throws and is only logged.
                    foreach (object oItem in m_arrParams)
                    {
                        // Assigning Profile loads the connection, server and current mountpoint
                        // from that profile.
                        if (oItem is ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile) Profile = oItem as ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile;
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Gets a null value as this view-model does not have any sub-view-models
        /// </summary>
        public ALRINOR.Zeno.Framework.IWizard Wizard
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}
