using System;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;
using static ALRINOR.Zeno.Framework.DialogEvents;
using ALRINOR.Zeno.SurveyEngines;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// View model for the dialog that edits a symbol size.
    /// </summary>
    /// <seealso cref="MvvmCross.Core.ViewModels.MvxViewModel" />
    internal class SymbolSizeEditorViewModel : MvxViewModel, IValueModifierDialog, IAcceptCancelButtonViewModel
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Backing var for Size
        /// </summary>
        private int m_nSize;

        /// <summary>
        /// Setting Max Value of slider
        /// </summary>
        private int m_nMaxValue = 30;

        /// <summary>
        /// Gets or sets the Max Value of slider
        /// </summary>
        /// <value>
        /// The Max Value of slider
        /// </value>
        public int MaxValue { get { return m_nMaxValue; } set { m_nMaxValue = value; RaisePropertyChanged(() => MaxValue); } }

        /// <summary>
        /// Gets or sets the Size
        /// </summary>
        /// <value>
        /// The Size
        /// </value>
        public int Size { get { return m_nSize; } set { m_nSize = value; RaisePropertyChanged(() => Size); RaisePropertyChanged(() => DisplayValue); } }

        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <value>
        /// The display value.
        /// </value>
        public string DisplayValue { get { return m_nSize.ToString(); } }


        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolSizeEditorViewModel"/> class.
        /// </summary>
        public SymbolSizeEditorViewModel()
        {
        }

        #region IAcceptCancelButonViewModel

        /// <summary>
        /// Method to handle Ok button clicked
        /// </summary>
        private void OnOkButtonClicked()
        {
            // Handlers are called before Close, so they can still read Value while the dialog is
            // open.
            if (OnClosed != null)
                OnClosed(DialogViewResult.OK);
            this.Close(this);
        }

        /// <summary>
        /// Cancel Event.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            // Cancel reports Canceled, and Size keeps its last value.
            if (OnClosed != null)
                OnClosed(DialogViewResult.Cancel);
            this.Close(this);
        }

        /// <summary>
        /// Gets the title of the dialog.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get { return m_strTitle; } set { m_strTitle = value; RaisePropertyChanged(() => Title); } }

        /// <summary>
        /// Gets the message of the dialog.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            // The title and message default to the width texts; callers pass a title and message
            // for size edits.
            get { return m_strMsg; }
            set { m_strMsg = value; RaisePropertyChanged(() => Message); }
        }

        /// <summary>
        /// Field to hold msg 
        /// </summary>
        private string m_strMsg = Strings.SymbolWidth;

        /// <summary>
        /// Field for title
        /// </summary>
        private string m_strTitle = Strings.Width;

        /// <summary>
        /// backing field var for accept
        /// </summary>
        private MvxCommand m_cmdOkBtnClicked;
        /// <summary>
        /// Gets the apply command.
        /// </summary>
        /// <value>
        /// The apply.
        /// </value>
        public ICommand Apply
        {
            // The command is built once, on first access, and reused after that.
            get { return m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked); ; }
        }

        /// <summary>
        /// back field var for cmd cancel
        /// </summary>
        private MvxCommand m_cmdCancelBtnClicked;
        /// <summary>
        /// Gets the command cancel.
        /// </summary>
        /// <value>
        /// Action Handler for the Cancel button on the dialog.
        /// </value>
        public ICommand Cancel
        {
            // The command is built once, on first access, and reused after that.
            get { return m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked); }
        }
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value { get { return m_nSize; } set { int size;
                // Only values whose string form parses as an int are accepted; "2.5" or text
                // leaves Size unchanged, and a null value throws.
                if(int.TryParse(value.ToString(),out size))
                    Size = size; } }
        /// <summary>
        /// Occurs when [on closed].
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;
        /// <summary>
        /// For backfield variable
        /// </summary>
        private string m_strAcceptButtonText = SurveyEngines.Strings.Ok;

        /// <summary>
        /// Gets the Text for button in current UI culture
        /// </summary>
        /// <value>
        /// The accept button text.
        /// </value>
        public string AcceptButtonText
        {
            // The text is fixed from the resources when the model is created and can be replaced
            // through the setter.
            get { return m_strAcceptButtonText; }
            set { m_strAcceptButtonText = value; RaisePropertyChanged(() => AcceptButtonText); }
        }
        /// <summary>
        /// For backfield variable
        /// </summary>
        private string m_strCancelButtonText = SurveyEngines.Strings.Cancel;

        /// <summary>
        /// Gets the cancel button text.
        /// </summary>
        /// <value>
        /// The text for button in current UI culture
        /// </value>
        public string CancelButtonText
        {
            // The text is fixed from the resources when the model is created and can be replaced
            // through the setter.
            get { return m_strCancelButtonText; }
            set { m_strCancelButtonText = value; RaisePropertyChanged(() => CancelButtonText); }
        }
        #endregion
    }
}
