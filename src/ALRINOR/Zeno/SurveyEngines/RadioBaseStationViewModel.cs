/*
 * Backs a dialog that edits one radio connection's base station ID. The Connection setter loads
 * the current ID into UseUniqueBaseStation and StationID, the view edits those two properties, and
 * the Apply command checks the input and writes the result back into that same RadioConnection
 * object. A valid entry, or an unchecked box, closes the dialog and raises OnClosed with OK.
 * Cancel closes it with Cancel. An out-of-range or unparsable ID raises OnError and leaves the
 * dialog open. Connection must be set before Apply runs, since the check reads the connection's
 * correction data format.
 */
using System;
using System.Windows.Input;
using Android.Bluetooth;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GNSS.Realtime;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class RadioBaseStationViewModel : MvxViewModel, IDialogViewModel, IDialogEvents, IPageValidationEvents, IAcceptCancelButtonViewModel
    {
        #region Private Declaration

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string m_strTitle = Strings.BaseStation; 
        private string m_strMsg;
        private string m_strAcceptButtonText = Strings.Ok;
        private string m_strCancelButtonText = Strings.Cancel;
        private string m_strStaionID;
        private bool m_bUseUniqueStation;
        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        private RadioConnection m_radioConnection;

        #endregion

        public RadioBaseStationViewModel()
        {
        }

        #region Public Properties

        public string UseBaseStationText
        {
            get { return Strings.UseUniqueBaseStation; }
        }

        public string BaseStationIDText
        {
            get { return Strings.BaseStationID; }
        }

        public bool UseUniqueBaseStation
        {
            get { return m_bUseUniqueStation; }
            set
            {
                m_bUseUniqueStation = value;
                RaisePropertyChanged(() => UseUniqueBaseStation);
            }
        }

        public string StationID
        {
            get { return m_strStaionID; }
            set
            {
                m_strStaionID = value;
                RaisePropertyChanged(() => StationID);
            }
        }

        public RadioConnection Connection
        {
            get { return m_radioConnection; }

            // The value must not be null, because its BaseStationID is read at once. An empty or
            // null ID turns the checkbox off and clears StationID; any other text turns it on and
            // copies the text.
            set
            {
                m_radioConnection = value;
                if (string.IsNullOrEmpty(m_radioConnection.BaseStationID))
                {
                    UseUniqueBaseStation = false;
                    StationID = "";
                }
                else
                {
                    UseUniqueBaseStation = true;
                    StationID = m_radioConnection.BaseStationID;
                }
            }
        }

        #endregion

        #region ICommands

        private void OnOkButtonClicked()
        {
            try
            {
                if (UseUniqueBaseStation)
                {
                    // The upper bound comes from the connection's data format: 31 for the CMR
                    // family, 1023 for RTCM v3 messages 1005, 1006 and 1008 and for IntelliPos,
                    // and 4095 for message 1004. Any other format leaves the bound at 0, so only
                    // an ID of 0 passes.
                    int maxID = 0;
                    switch (m_radioConnection.RealtimeCorrectionSettings.DataFormat)
                    {
                        case RTKDataFormat.CMR:
                        case RTKDataFormat.CMRPlus:
                        case RTKDataFormat.CMRv3:
                            maxID = 31;
                            break;

                        case RTKDataFormat.RTCMv3_Message_1005:
                        case RTKDataFormat.RTCMv3_Message_1006:
                        case RTKDataFormat.RTCMv3_Message_1008:
                        case RTKDataFormat.RTCMv3_IntelliPos:
                            maxID = 1023;
                            break;

                        case RTKDataFormat.RTCMv3_Message_1004:
                            maxID = 4095;
                            break;
                    }

                    // A parse failure (non-numeric, empty, null or out of int range) is swallowed
                    // and leaves id at -1, which the range check rejects. For example, "40" under
                    // CMR fails because 40 > 31, while "4000" under message 1004 passes.
                    int id = -1;
                    try
                    {
                        id = int.Parse(StationID);
                    }
                    catch { }

                    if (id < 0 || id > maxID)
                    {
                        string msg = Strings.MsgInvalidBaseStationID;
                        // The localized message is used as a format string with the range text as
                        // its first argument; if formatting throws, the unformatted message is
                        // shown instead.
                        try
                        {
                            msg = string.Format(msg, string.Format("0 >= ID <= {0}", maxID));
                        }
                        catch { }
                        ShowErrorMessage(msg);
                        // Returning here skips OnClosed and Close, so the dialog stays open for
                        // the user to correct the ID.
                        return;
                    }

                    // The text is stored as typed, not as the parsed number, so leading zeros or
                    // surrounding spaces that int.Parse accepts are kept.
                    m_radioConnection.BaseStationID = StationID;
                }
                else
                {
                    // An empty ID is what the RTK properties list displays as Any.
                    m_radioConnection.BaseStationID = string.Empty;
                }
                
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // An exception in the block above is only logged, so the dialog still reports OK and
            // closes even if the write did not happen.
            if (OnClosed != null)
            {
                OnClosed.Invoke(DialogViewResult.OK);
            }
            Close(this);
        }

        /// <summary>
        /// Raises OnClosed with Cancel and closes without touching the connection, so edits to
        /// StationID made in the dialog are dropped.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            try
            {
                if (OnClosed != null)
                {
                    OnClosed.Invoke(DialogViewResult.Cancel);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            Close(this);
        }

        /// <summary>
        /// Without an OnError subscriber the validation message is silently dropped.
        /// </summary>
        private void ShowErrorMessage(string strMsg)
        {
            if (OnError != null)
            {
                OnError.Invoke(strMsg);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public string Title
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Message
        {
            get
            {
                return m_strMsg;
            }
            set
            {
                m_strMsg = value;
                RaisePropertyChanged(() => Message);
            }
        }

        public ICommand Apply
        {
            get
            {
                // The command is created on first access and then cached, so the view always binds
                // to the same instance.
                m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
                return m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return m_cmdCancelBtnClicked;
            }
        }
        #endregion

        #region IDialogEvents Members

        public event DialogEvents.OnClosedEventHandler OnClosed;

        #endregion

        #region IValidationEvents Members

        public event PageValidationEvents.OnErrorEventHandler OnError;

        #endregion

        #region IAcceptCancelButtonViewModel Members
        public string AcceptButtonText
        {
            get { return m_strAcceptButtonText; }
            set
            {
                m_strAcceptButtonText = value;
                RaisePropertyChanged(() => AcceptButtonText);
            }
        }

        public string CancelButtonText
        {
            get { return m_strCancelButtonText; }
            set
            {
                m_strCancelButtonText = value;
                RaisePropertyChanged(() => CancelButtonText);
            }
        }

        #endregion

    }
}
