/*
 * Dialog for choosing how a position is used, from the three PositionUsageType values. The
 * constructor builds the choices with their display strings and preselects the one stored in
 * PositionSettings. Apply writes the selection back to the system settings, saves them, raises
 * OnClosed with OK and closes the dialog; Cancel raises OnClosed with Cancel and closes without
 * touching the settings. OnClosed is raised before Close, so listeners run while the view model is
 * still open.
 */
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class PositionUsageTypeDialogViewModel : MvxViewModel, IDialogEvents
    {
        #region private members.

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        private TypeSelectionItem<PositionUsageType> m_selectedType;
        private ObservableCollection<TypeSelectionItem<PositionUsageType>> m_UsageTypes;

        #endregion private members.

        #region Constructor

        public PositionUsageTypeDialogViewModel()
        {
            // Each choice pairs an enum value with its UI string, and SelectedType must be one of
            // these same instances for the view to show it as chosen.
            m_UsageTypes = new ObservableCollection<TypeSelectionItem<PositionUsageType>>()
            {
                new TypeSelectionItem<PositionUsageType>(PositionUsageType.NewPosition, AppUtilities.ToUIString(PositionUsageType.NewPosition)),
                new TypeSelectionItem<PositionUsageType>(PositionUsageType.ResetPosition, AppUtilities.ToUIString(PositionUsageType.ResetPosition)),
                new TypeSelectionItem<PositionUsageType>(PositionUsageType.VerifyPosition, AppUtilities.ToUIString(PositionUsageType.VerifyPosition))
            };
            // When the settings hold no PositionSettings, SelectedType stays null until the user
            // picks one; First throws out of the constructor if the stored value is not one of the
            // three choices.
            PositionSettings ps = (PositionSettings)ZenoApp.GetInstance().SystemSettings.Get(PositionSettings.Name);
            if (ps != null)
            {
                m_selectedType = m_UsageTypes.First(x => x.Value == ps.PositionUsage);
            }
        }

        #endregion Constructor

        #region public members.

        #region Commands

        public ICommand Apply
        {
            get
            {
                // Commands are created on first read and then reused, so every binding gets the
                // same instance.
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

        #endregion Commands

        #region Properties


        public string AcceptButtonText
        {
            get
            {
                return Strings.OK;
            }
        }

        public string CancelButtonText
        {
            get
            {
                return Strings.Cancel;
            }
        }

        public TypeSelectionItem<PositionUsageType> SelectedType
        {
            get { return m_selectedType; }
            set
            {
                m_selectedType = value;
                RaisePropertyChanged(() => SelectedType);
            }
        }

        public ObservableCollection<TypeSelectionItem<PositionUsageType>> UsageTypes
        {
            get { return m_UsageTypes; }
            set
            {
                m_UsageTypes = value;
                RaisePropertyChanged(() => UsageTypes);
            }
        }

        #endregion Properties

        #endregion public members.

        #region Events

        public event DialogEvents.OnClosedEventHandler OnClosed;

        #endregion Events

        #region Event Processing

        /// <summary>
        /// Reads the settings object again instead of reusing the one from the constructor, sets
        /// its usage, saves, then notifies and closes. If nothing is selected, reading Value
        /// throws, the error is logged and the dialog stays open without raising OnClosed.
        /// </summary>
        private void OnOkButtonClicked()
        {
            try
            {
                ISystemSettings systemSettings = ZenoApp.GetInstance().SystemSettings;
                ((PositionSettings)systemSettings.Get(PositionSettings.Name)).PositionUsage = m_selectedType.Value;
                systemSettings.Save();
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.OK);
                }
                Close(this);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Closing this way leaves the stored position usage as it was, because nothing is written
        /// to the settings.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            try
            {
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.Cancel);
                }
                Close(this);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion Event Processing
    }
}
