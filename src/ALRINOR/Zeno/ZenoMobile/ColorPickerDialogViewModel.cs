/*
 * Backs a colour-picking dialog: the caller sets Color to the starting colour, shows the dialog,
 * and reads Color back in its OnClosed handler. The Apply and Cancel commands raise OnClosed with
 * OK or Cancel and then close the view model, and an exception in either path is logged rather
 * than rethrown. The title is set from a localized string in the constructor, and the button
 * captions are read-only localized strings.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyEngines;
using MvvmCross.Core.ViewModels;
using System;
using System.Reflection;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Colour picker dialog; the caller reads Color after OnClosed reports Ok.
    /// </summary>
    class ColorPickerDialogViewModel : MvxViewModel, IDialogViewModel, IDialogEvents
    {
        /// <summary>
        /// One static logger shared by all instances, named after the declaring type found by
        /// reflection.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ColorPickerDialogViewModel()
        {
            m_strTitle = Strings.PickColor;
        }
        #region Notify propes

        private System.Drawing.Color m_color;
        public System.Drawing.Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                // Raising the change lets bindings pick up a colour that the caller sets before
                // the dialog is shown.
                RaisePropertyChanged(() => Color);
            }
        }

        #endregion

        #region On btn click events

        /// <summary>
        /// Reached only through the Apply command.
        /// </summary>
        private void OnOkButtonClicked()
        {
            try
            {
                // OnClosed is raised before Close so subscribers read Color while the dialog is
                // still alive.
                if (OnClosed != null)
                    OnClosed(DialogViewResult.OK);
                // Close runs even with no subscribers, because the null check guards only the
                // event.
                Close(this);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnCancelButtonClicked()
        {
            try
            {
                // Cancel raises the same event with Cancel, so subscribers must check the result
                // before using Color.
                if (OnClosed != null)
                    OnClosed(DialogViewResult.Cancel);
                Close(this);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region ViewModel props

        public string AcceptButtonText
        {
            get { return ALRINOR.Zeno.SurveyEngines.Strings.Ok; }
        }

        public string CancelButtonText
        {
            get
            {
                return Strings.Cancel;
            }
        }

        private string m_strTitle;
        public string Title
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }

        private string m_strMsg;
        public string Message
        {
            get { return m_strMsg; }
            set
            {
                m_strMsg = value;
                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Backing field for Apply; it stays null until Apply is first read.
        /// </summary>
        private MvxCommand m_cmdOkBtnClicked;
        public ICommand Apply
        {
            get
            {
                // Created once and cached so bindings always get the same command instance.
                m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
                return m_cmdOkBtnClicked;
            }
        }

        private MvxCommand m_cmdCancelBtnClicked;
        public ICommand Cancel
        {
            get
            {
                // Cached the same way as Apply, so the command is built on first read only.
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return m_cmdCancelBtnClicked;
            }
        }

        #endregion

        #region IDialogEvents Members

        /// <summary>
        /// Raised just before the view model closes, carrying the result of whichever button was
        /// pressed.
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;

        #endregion
    }
}
