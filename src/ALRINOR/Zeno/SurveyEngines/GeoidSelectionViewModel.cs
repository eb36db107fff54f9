/*
 * Backs a dialog for choosing how geoid heights are handled: no geoid, a predefined model, a
 * custom geoid file, or a fixed geoid separation value. Four Use flags mirror the chosen
 * GeoidType, and setting any flag to true clears the other three and updates the stored type, so
 * the view's radio buttons stay mutually exclusive. Picking a custom file opens a second selection
 * dialog, filled from the spatial reference factory's geoid models, whose OK result writes back
 * the model name and dataset path. The Apply command validates the input for the current type
 * before raising OnClosed and closing; Cancel closes at once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using log4net;
using log4net.Core;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class GeoidSelectionViewModel : MvxViewModel, IDialogViewModel, IDialogEvents
    {
        private const string c_strNumFormat = "F3";

        #region Enumerations

        /// <summary>
        /// Option kinds; each value matches one of the Use flag properties below.
        /// </summary>
        public enum GeoidType
        {
            None,
            CustomModel,
            PredefinedModel,
            GeoidSeparation
        }

        #endregion

        #region Variables.

        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private GeoidType m_eGeoidType;

        private IGeoidModel m_geoidModel;

        /// <summary>
        /// NaN means no separation has been entered yet; OnOkButtonClicked rejects NaN when the
        /// separation option is chosen.
        /// </summary>
        private double m_dGeoidSep = Double.NaN;

        private ICommand m_cmdSelectGeoidFile;

        private IScalarReference m_scalarRefCurrentUnit;

        private ZenoVisibility m_visibilityGeoidFileName;

        /// <summary>
        /// Created on first use and kept, so its OnClosed handler is subscribed only once.
        /// </summary>
        private ISelectionDialogViewModel m_dlgSelectGeoid;

        private SpatialReferences.SpatialReferenceFactoryClass m_spatialRefFactory;

        private string m_strMsg;

        private string m_strTitle;

        private string m_strGeoidModelName;

        private string m_strGeoidDataset;

        private bool m_bUseGeoidSep;

        private bool m_bUseGeoidPredef;

        private bool m_bUseGeoidFile;

        private bool m_bUseGeoidNone;

        private MvxCommand m_cmdOkBtnClicked;

        private MvxCommand m_cmdCancelBtnClicked;

        private MvxCommand m_cmdCheckGeoidFileOption;

        #endregion

        /// <summary>
        /// Any failure here, such as reading unit settings, is logged and leaves the later fields
        /// at their defaults.
        /// </summary>
        public GeoidSelectionViewModel()
        {
            try
            {
                m_strTitle = Strings.GeoidModel;
                // The field is set directly rather than through Type, so none of the Use flags is
                // raised here.
                m_eGeoidType = GeoidType.PredefinedModel;
                m_visibilityGeoidFileName = ZenoVisibility.Gone;
                m_spatialRefFactory = new SpatialReferences.SpatialReferenceFactoryClass();
                // The current length unit supplies the abbreviation shown in GeoidSeparationLabel.
                m_scalarRefCurrentUnit =
                    ((UnitSettings) ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name)).UnitOfLength;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets geoid typpe.
        /// </summary>
        public GeoidType Type
        {
            get { return m_eGeoidType; }
            // Routes through the matching Use flag, which clears the other flags and assigns the
            // type field again.
            set
            {
                m_eGeoidType = value;

                switch (m_eGeoidType)
                {
                    case GeoidType.None:
                        UseGeoidNone = true;
                        break;

                    case GeoidType.GeoidSeparation:
                        UseGeoidSeparation = true;
                        break;

                    case GeoidType.PredefinedModel:
                        UseGeoidPredefined = true;
                        break;

                    case GeoidType.CustomModel:
                        UseGeoidFile = true;
                        break;
                }
            }
        }

        public string GeoidModelName
        {
            get
            {
                return m_strGeoidModelName;
            }
            set
            {
                m_strGeoidModelName = value;
                RaisePropertyChanged(() => GeoidModelName);

                // Once a model name has been set, the file name field is made visible.
                GeoidFileNameVisibility = ZenoVisibility.Visible;
            }
        }

        public string Dataset
        {
            get { return m_strGeoidDataset; }
            set { m_strGeoidDataset = value; }
        }

        public string GeoidSeparationLabel
        {
            // Appends the unit abbreviation in brackets; with a unit abbreviated "m" the label
            // ends in " (m)".
            get { return String.Format("{0} ({1})", Strings.GeoidSeparation, m_scalarRefCurrentUnit.Abbreviation); }
        }

        public double GeoidSeparation
        {
            get
            {
                return m_dGeoidSep;
            }

            set
            {
                m_dGeoidSep = value;
                RaisePropertyChanged(() => GeoidSeparation);

                // Entering a value also switches the dialog to the separation option.
                if (UseGeoidSeparation != true)
                {
                    UseGeoidSeparation = true;
                }
            }
        }

        public bool UseGeoidSeparation
        {
            get
            {
                return m_bUseGeoidSep;
            }
            set
            {
                m_bUseGeoidSep = value;
                RaisePropertyChanged(() => UseGeoidSeparation);

                // Only a true value clears the others; the nested false assignments skip this
                // branch, so the chain stops after one level.
                if (m_bUseGeoidSep)
                {
                    UseGeoidPredefined = false;
                    UseGeoidFile = false;
                    UseGeoidNone = false;
                    m_eGeoidType = GeoidType.GeoidSeparation;
                }
            }
        }

        public bool UseGeoidPredefined
        {
            get
            {
                return m_bUseGeoidPredef;
            }
            set
            {
                m_bUseGeoidPredef = value;
                RaisePropertyChanged(() => UseGeoidPredefined);

                // Same exclusivity rule as UseGeoidSeparation, selecting the predefined model.
                if (m_bUseGeoidPredef)
                {
                    UseGeoidSeparation = false;
                    UseGeoidFile = false;
                    UseGeoidNone = false;
                    m_eGeoidType = GeoidType.PredefinedModel;
                }
            }
        }

        public bool UseGeoidFile
        {
            get
            {
                return m_bUseGeoidFile;
            }
            set
            {
                m_bUseGeoidFile = value;

                // The file option cannot be switched on when the factory has no geoid models; the
                // value is forced to false before the change is raised, and the other flags and
                // the type are left untouched.
                if (!IsGeoidFileAvailable)
                {
                    m_bUseGeoidFile = false;
                }
                RaisePropertyChanged(() => UseGeoidFile);

                if (m_bUseGeoidFile)
                {
                    UseGeoidSeparation = false;
                    UseGeoidPredefined = false;
                    UseGeoidNone = false;

                    m_eGeoidType = GeoidType.CustomModel;
                }
            }
        }

        public bool UseGeoidNone
        {
            get
            {
                return m_bUseGeoidNone;
            }
            set
            {
                m_bUseGeoidNone = value;
                RaisePropertyChanged(() => UseGeoidNone);

                // Same exclusivity rule, selecting no geoid correction.
                if (m_bUseGeoidNone)
                {
                    UseGeoidFile = false;
                    UseGeoidSeparation = false;
                    UseGeoidPredefined = false;

                    m_eGeoidType = GeoidType.None;
                }
            }
        }

        /// <summary>
        /// Queries the factory on every read; an exception is logged and treated as no models
        /// available.
        /// </summary>
        public bool IsGeoidFileAvailable
        {
            get
            {
                var isAvailable = false;

                try
                {
                    isAvailable = m_spatialRefFactory.GetGeoidModels().Count > 0;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }

                return isAvailable;
            }
        }

        public ZenoVisibility GeoidFileNameVisibility
        {
            get { return m_visibilityGeoidFileName; }
            set
            {
                m_visibilityGeoidFileName = value;
                RaisePropertyChanged(() => GeoidFileNameVisibility);
            }
        }

        public ICommand SelectGeoidFile
        {
            get { return m_cmdSelectGeoidFile = m_cmdSelectGeoidFile ?? new MvxCommand(ShowGeoidFileSelectionDialog); }
        }

        #endregion

        /// <summary>
        /// Selects the file option; it has no effect when no geoid models exist, because the
        /// UseGeoidFile setter refuses it.
        /// </summary>
        private void CheckGeoidFileOption()
        {
            UseGeoidFile = true;
        }

        private void ShowGeoidFileSelectionDialog()
        {
            try
            {
                // Without models the dialog is not shown at all.
                if (!IsGeoidFileAvailable)
                {
                    return;
                }

                if (m_dlgSelectGeoid == null)
                {
                    m_dlgSelectGeoid = new SelectionListDialogViewModel { Title = Strings.GeoidFile };

                    ((IDialogEvents)m_dlgSelectGeoid).OnClosed += SelectGeoidFileDialog_OnClosed;
                }

                // The item list is rebuilt on every opening, so models added since the last
                // opening are included.
                var items = new List<SelectableListViewItem>();

                var models = m_spatialRefFactory.GetGeoidModels();

                for (int i = 0; i < models.Count; i++)
                {
                    var model = models.get_Model(i);

                    // The list shows only the file name, such as "model.bin" from "dir/model.bin",
                    // while the full dataset path is kept as the item value.
                    items.Add(new SelectableListViewItem { Name = Path.GetFileName(model.Dataset), Value = model.Dataset });
                }
                
                m_dlgSelectGeoid.Items = items;

                // Set the selected item to the current model.
                if (!String.IsNullOrEmpty(m_strGeoidModelName))
                {
                    try
                    {
                        // Single throws when no item or more than one item has this name; that
                        // exception is swallowed, so the list opens without a preselected item.
                        m_dlgSelectGeoid.SelectedItem = items.Single(item => item.Name == m_strGeoidModelName);
                    }
                    catch
                    {
                    }
                }

                this.ShowDialogViewModel((MvxViewModel)m_dlgSelectGeoid);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Predefined and None need no further input and always pass validation.
        /// </summary>
        private void OnOkButtonClicked()
        {
            try
            {
                bool bIsValid = true;

                if (m_eGeoidType == GeoidType.GeoidSeparation)
                {
                    if (Double.IsNaN(m_dGeoidSep))
                    {
                        m_strMsg = Strings.MsgGeoidSepInvalid;
                        bIsValid = false;
                    }
                }
                else if (m_eGeoidType == GeoidType.CustomModel)
                {
                    if (String.IsNullOrEmpty(m_strGeoidModelName))
                    {
                        m_strMsg = Strings.MsgEnterGeoidFile;
                        bIsValid = false;
                    }
                }

                // Message has no change notification of its own, so the view is told explicitly;
                // the dialog stays open until the input is corrected.
                if (!bIsValid)
                {
                    RaisePropertyChanged(() => Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            Close(DialogViewResult.OK);
        }

        /// <summary>
        /// Only an OK result changes anything, so cancelling leaves the earlier selection as it
        /// was.
        /// </summary>
        private void SelectGeoidFileDialog_OnClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    // Switches to the file option first, then sets the name, which shows the file
                    // name field, and finally the full dataset path.
                    UseGeoidFile = true;

                    GeoidModelName = m_dlgSelectGeoid.SelectedItem.Name;
                    Dataset = (string)m_dlgSelectGeoid.SelectedItem.Value;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnCancelButtonClicked()
        {
            Close(DialogViewResult.Cancel);
        }

        /// <summary>
        /// Subscribers get the result before the view model closes itself, so they can still read
        /// its properties; exceptions from either step are logged.
        /// </summary>
        private void Close(DialogViewResult result)
        {
            try
            {
                if (OnClosed != null)
                {
                    OnClosed(result);
                }

                Close(this);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #region Implementation of IDialogViewModel

        public string Title
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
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
            }
        }

        /// <summary>
        /// Lazily created and cached, like the other command properties.
        /// </summary>
        public ICommand Apply
        {
            get
            {
                return m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
            }
        }

        public ICommand Cancel
        {
            get
            {
                return m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
            }
        }

        #endregion

        #region Implementation of IDialogEvents

        public event DialogEvents.OnClosedEventHandler OnClosed;

        #endregion

        public string AcceptButtonText
        {
            get
            {
                return Strings.Ok;
            }
        }

        public string CancelButtonText
        {
            get
            {
                return Strings.Cancel;
            }
        }

        /// <summary>
        /// Lets the view select the file option directly, for example when the file name area is
        /// tapped.
        /// </summary>
        public MvxCommand ActivateGeoidFileOption
        {
            get
            {
                return m_cmdCheckGeoidFileOption = m_cmdCheckGeoidFileOption ?? new MvxCommand(CheckGeoidFileOption);
            }
        }
    }
}
