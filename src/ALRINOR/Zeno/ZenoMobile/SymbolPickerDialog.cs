using System.Collections.ObjectModel;
using System.Windows.Input;
using Android.Graphics;
using ALRINOR.Zeno.Framework;
using static ALRINOR.Zeno.Framework.DialogEvents;
using ALRINOR.Zeno.SurveyEngines;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// View for SymbolPickerGridView
    /// </summary>
    public class SymbolPickerGridViewWrapper : MvxViewModel
    {
        /// <summary>
        /// Gets or sets the symbol style.
        /// </summary>
        /// <value>
        /// The symbol style.
        /// </value>
        public int SymbolStyle { get; set; }
        /// <summary>
        /// Gets or sets the showable symbol.
        /// </summary>
        /// <value>
        /// The showable symbol.
        /// </value>
        public Bitmap ShowableSymbol { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show border].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show border]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowBorder { get { return _showBorder; } set { _showBorder = value; RaisePropertyChanged(() => ShowBorder); } }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; RaisePropertyChanged(()=>IsSelected); } }
        /// <summary>
        /// Backing field var for IsSelected.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Backing field for show border.
        /// </summary>
        private bool _showBorder;
    }
    /// <summary>
    /// ViewModel for SymbolPickerDialog
    /// </summary>
    /// <seealso cref="MvvmCross.Core.ViewModels.MvxViewModel" />
    /// <seealso cref="ALRINOR.Zeno.Framework.IDialogViewModel" />
    public class SymbolPickerDialogViewModel : MvxViewModel, IDialogViewModel, IDialogEvents
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Field for symbol chosen
        /// </summary>
        private SymbolPickerGridViewWrapper m_symbolChosen;

        /// <summary>
        /// Gets or sets the chosen symbol.
        /// </summary>
        /// <value>
        /// The chosen symbol.
        /// </value>
        public SymbolPickerGridViewWrapper ChosenSymbol { get; set; }

        /// <summary>
        /// Back field for symbol selected command
        /// </summary>
        private MvxCommand<SymbolPickerGridViewWrapper> m_cmdSymbolChosen;
        /// <summary>
        /// Gets the symbol selected.
        /// </summary>
        /// <value>
        /// The symbol selected.
        /// </value>
        public ICommand SymbolSelected
        {
            // The command is created lazily once and reused on every later get.
            get
            {
                return m_cmdSymbolChosen = m_cmdSymbolChosen ?? new MvxCommand<SymbolPickerGridViewWrapper>(UpdateItemSelections); 
            }
        }
        /// <summary>
        /// Methods to handle updates of itemselection changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void UpdateItemSelections(SymbolPickerGridViewWrapper sender)
        {
            //Dialog will always close, choice will be returned.
            ChosenSymbol = sender;
            // Tapping a grid item accepts at once; there is no separate confirm step for a choice.
            OnOkButtonClicked();
        }

        /// <summary>
        /// Backing field for SymbolsAvailable
        /// </summary>
        private ObservableCollection<SymbolPickerGridViewWrapper> m_grdSymbolItems = new ObservableCollection<SymbolPickerGridViewWrapper>();
        /// <summary>
        /// Gets the symbols available.
        /// </summary>
        /// <value>
        /// The symbols available.
        /// </value>
        public ObservableCollection<SymbolPickerGridViewWrapper> SymbolsAvailable { get { return m_grdSymbolItems; } set { m_grdSymbolItems = value; RaisePropertyChanged(()=>SymbolsAvailable); } }
        /// <summary>
        /// Backing field for column count
        /// </summary>
        private int m_intColumnCount = 3;
        /// <summary>
        /// Gets the columns count.
        /// </summary>
        /// <value>
        /// The columns count.
        /// </value>
        public int ColumnsCount { get { return m_intColumnCount; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolPickerDialogViewModel"/> class.
        /// </summary>
        /// <param name="columnsCount">The columns count.</param>
        public SymbolPickerDialogViewModel(int columnsCount = 3)
        {
            
            // The parameter defaults to 3, the same as the field's initial value, so the column
            // count is 3 unless a caller passes another.
            m_intColumnCount = columnsCount; 
        }
        /// <summary>
        /// String for title
        /// </summary>
        private string m_strTitle = Strings.Symbol;
        /// <summary>
        /// The message string
        /// </summary>
        private string m_strMsg = Strings.SymbolIcon;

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
            // The default message comes from the UIControls strings while the title uses this
            // namespace's strings.
            get { return m_strMsg; }
            set { m_strMsg = value; RaisePropertyChanged(() => Message); }
        }

        /// <summary>
        /// Backing field var for accept
        /// </summary>
        private MvxCommand m_cmdOkBtnClicked;
        /// <summary>
        /// Handler for selection of OK button push.
        /// </summary>
        public ICommand Apply
        {
            // The doubled semicolon is an empty statement with no effect.
            get { return m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked); ; }
        }
        /// <summary>
        /// Method to handle Ok button clicked
        /// </summary>
        private void OnOkButtonClicked()
        {
            // Subscribers are notified before the dialog closes, so they can still read
            // ChosenSymbol while it is open.
            if (OnClosed != null)
                OnClosed(DialogViewResult.OK);
            // Close runs even when nobody is subscribed to OnClosed.
            this.Close(this);
        }

        /// <summary>
        /// Back field var for cancel cmd
        /// </summary>
        private MvxCommand m_cmdCancelBtnClicked;
        /// <summary>
        /// Gets the command for Cancel button selection
        /// </summary>
        public ICommand Cancel
        {
            // Cancel reports Canceled, and ChosenSymbol keeps whatever value it had.
            get { return m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked); }
        }

        /// <summary>
        /// Raised when dialog is closed 
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;

        /// <summary>
        /// For backfield variable Ok button text
        /// </summary>
        private string m_strAcceptButtonText = SurveyEngines.Strings.Ok;

        /// <summary>
        /// Gets the Text for Ok button in current UI culture
        /// </summary>
        /// <value>
        /// The accept button text.
        /// </value>
        public string AcceptButtonText
        {
            // The button texts are read from the resource strings when the model is created, so
            // they follow the UI culture in force at that moment.
            get { return m_strAcceptButtonText; }
            set { m_strAcceptButtonText = value; RaisePropertyChanged(() => AcceptButtonText); }
        }
        /// <summary>
        /// For backfield variable cancel button text
        /// </summary>
        private string m_strCancelButtonText = SurveyEngines.Strings.Cancel;

        /// <summary>
        /// Gets the Text for cancel button in current UI culture
        /// </summary>
        /// <value>
        /// The cancel button text.
        /// </value>
        public string CancelButtonText
        {
            get { return m_strCancelButtonText; }
            set { m_strCancelButtonText = value; RaisePropertyChanged(() => CancelButtonText); }
        }

        /// <summary>
        /// Used to Handle Cancel button selection in the dialog.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            // Handlers run before the dialog closes, the same order as for OK.
            if (OnClosed != null)
                OnClosed(DialogViewResult.Cancel);
            this.Close(this);
        }
    }
}
