/*
 * A dialog view model that lets the user create a datum transformation from WGS84 to the datum of
 * a spatial reference, or edit an existing one. The user picks Bursa-Wolf or Molodensky-Badekas
 * and can attach a CSCS grid model. All ten numeric parameters live in one dictionary keyed by
 * short constants; the bound properties read and write it, and while the dialog is open it holds
 * lengths in the current unit of length. IsCreatingTransformation defaults to true. The caller
 * then sets SpatialReference (a new transformation, which also proposes a free default name) or
 * DatumTransformation (an existing one, whose parameters and grid model are loaded). The Apply
 * command runs Validate, which reports problems through OnError, converts lengths to meters and
 * builds or updates the transformation, then raises OnClosed with OK and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.IO;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.Messenger;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Model object to provide the datum transformation data fields.
    /// </summary>
    internal class DatumTransformationEditViewModel : MvxViewModel, IPageValidationEvents, IDialogViewModel, IDialogEvents, IAcceptCancelButtonViewModel
    {
        /// <summary>
        /// One logger shared by all instances; every catch block in this class writes to it instead
        /// of rethrowing.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Private Members

        //string format for control values, it display three decimal places, e.g. 3.567
        private const string c_strNumFormat = "F3";

        /// <summary>
        /// Keys into m_dictParam2Value and m_dictParam2ParamName; the same key must be used in both
        /// dictionaries so a NaN value can be reported with its display name.
        /// </summary>
        private const string c_strXTrans = "XTran";
        private const string c_strYTrans = "YTran";
        private const string c_strZTrans = "ZTran";
        private const string c_strXRot = "XRot";
        private const string c_strYRot = "YRot";
        private const string c_strZRot = "ZRot";
        private const string c_strX0 = "X0";
        private const string c_strY0 = "Y0";
        private const string c_strZ0 = "Z0";
        private const string c_strScale = "Scale";

        /// <summary>
        /// Unit suffixes appended to the rotation and scale labels; length labels use
        /// m_strUnitLengthInBrackets instead, which is built at run time from the current unit.
        /// </summary>
        private const string c_strUnitSecondsInBrackets = "(\")";
        private const string c_strUnitScaleInBrackets = "[ppm]";

        /// <summary>
        /// Allowed transformation names: one or more ASCII letters, digits, spaces, parentheses,
        /// plus, underscore or hyphen, so "Dakota (3)" passes and an empty string or "Dakota/3"
        /// fails.
        /// </summary>
        private const string c_regex_name = "^[a-z A-Z0-9()+_-]+$";

        private IDatum m_datum1;
        /// <summary>
        /// Spatial reference whose datum becomes Datum2 of a new transformation; it is also used
        /// for the default name and the direction label.
        /// </summary>
        private ISpatialReference m_spatialRef;
        /// <summary>
        /// Transformation being edited, or the one Validate creates; the caller reads it back
        /// through DatumTransformation after OnClosed reports OK.
        /// </summary>
        private IDatumTransformation m_datumTrans;
        /// <summary>
        /// Names of the transformations already defined for the datum of m_spatialRef. It is filled
        /// only by the SpatialReference setter while creating, and used both to pick a free default
        /// name and to reject a duplicate in Validate.
        /// </summary>
        private List<string> m_lstTransNames;

        private ListItem m_itemSelectedTransMethod;
        private ZenoVisibility m_visibilityGeoidOptions;
        private ISelectionDialogViewModel m_dlgSelectCscs; //used to select file for CSCS transformation.
        private string m_strAcceptButtonText;
        private string m_strTitle;

        private ZenoVisibility m_visibilityMolodenskyParams;
        /// <summary>
        /// Choices shown in the CSCS selection dialog: a leading "None" entry with a null Value,
        /// then one entry per available model, named by file name with the full dataset path as
        /// Value.
        /// </summary>
        private List<SelectableListViewItem> m_lstCscsModels;
        private Dictionary<string, double> m_dictParam2Value; //Store the Transformation parameters.
        private string m_strCancelButtonText;

        //stores the translate from key to param names, for example, translates XTran to X Translation.
        private Dictionary<string, string> m_dictParam2ParamName;
        /// <summary>
        /// Factory used to list existing transformations, look up CSCS models and get the WGS84
        /// datum for new transformations.
        /// </summary>
        private SpatialReferenceFactoryClass m_spatialRefFactory;

        private ObservableCollection<ListItem> m_lstTransformationTypes;

        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        /// <summary>
        /// Meter and current-unit references; lengths are converted from meters to the current unit
        /// when loaded, and back to meters in Validate.
        /// </summary>
        private IScalarReference m_scalarRefMeter;
        private IScalarReference m_scalarRefCurrentUnit;
        /// <summary>
        /// Chooses between building a new transformation object in Validate and updating
        /// m_datumTrans in place; it also gates the default-name and duplicate-name logic.
        /// </summary>
        private bool m_bIsCreatingTrans;
        private ICommand m_cmdSelectCscsFile;
        private bool m_bUseCscs; //specify if use grid file for transformation.
        private bool m_bIsCscsModelAvailable;  //specify if any CSCS model available.
        private string m_strTransName;
        /// <summary>
        /// Full path of the chosen CSCS dataset; m_strCscsModelName below holds only its file name,
        /// for display and for matching list entries.
        /// </summary>
        private string m_strCscsFile;
        private string m_strUnitLengthInBrackets;
        private string m_strCscsModelName;

        private INotificationManager m_NotificationManager;

        #endregion

        #region Constructor
        /// <summary>
        /// Everything after the notification manager runs inside a try block. If one step throws,
        /// it is logged and the fields initialised after that step stay null or default.
        /// </summary>
        public DatumTransformationEditViewModel(INotificationManager notificationManager)
        {
            m_strAcceptButtonText = Strings.Ok;
            m_strTitle = Strings.Transformation;
            m_strCancelButtonText = Strings.Cancel;
            m_NotificationManager = notificationManager;
            try
            {
                m_strCscsModelName = Strings.None;
                // Each item's Value is an AlrinorTransformationTypes value;
                // SelectedTransformationType and Validate cast it back.
                m_lstTransformationTypes = new ObservableCollection<ListItem>
                {
                    new ListItem(AlrinorTransformationTypes.BursaWolf, "Alrinor Bursa-Wolf"),
                    new ListItem(AlrinorTransformationTypes.MolodenskyBadekas, "Alrinor Molodensky-Badekas")
                };

                // A new instance assumes creation until the caller sets IsCreatingTransformation
                // to false.
                m_bIsCreatingTrans = true;
                m_visibilityGeoidOptions = ZenoVisibility.Gone;
                m_visibilityMolodenskyParams = ZenoVisibility.Gone;
                m_spatialRefFactory = new SpatialReferenceFactoryClass();
                m_lstTransNames = new List<string>();

                m_dictParam2Value = new Dictionary<string, double>();
                // All ten keys are seeded with zero so that the property getters and Validate can
                // index the dictionary without a missing-key failure, including X0, Y0 and Z0 when
                // Bursa-Wolf is used.
                double dValue = 0.0;

                m_dictParam2Value[c_strXTrans] = dValue;
                m_dictParam2Value[c_strYTrans] = dValue;
                m_dictParam2Value[c_strZTrans] = dValue;
                m_dictParam2Value[c_strXRot] = dValue;
                m_dictParam2Value[c_strYRot] = dValue;
                m_dictParam2Value[c_strZRot] = dValue;
                m_dictParam2Value[c_strScale] = dValue;
                m_dictParam2Value[c_strX0] = dValue;
                m_dictParam2Value[c_strY0] = dValue;
                m_dictParam2Value[c_strZ0] = dValue;

                m_dictParam2ParamName = new Dictionary<string, string>();
                m_dictParam2ParamName[c_strXTrans] = Strings.XTranslation;
                m_dictParam2ParamName[c_strYTrans] = Strings.YTranslation;
                m_dictParam2ParamName[c_strZTrans] = Strings.ZTranslation;
                m_dictParam2ParamName[c_strXRot] = Strings.XRotation;
                m_dictParam2ParamName[c_strYRot] = Strings.YRotation;
                m_dictParam2ParamName[c_strZRot] = Strings.ZRotation;
                m_dictParam2ParamName[c_strScale] = Strings.Scale;
                m_dictParam2ParamName[c_strX0] = Strings.X0;
                m_dictParam2ParamName[c_strY0] = Strings.Y0;
                m_dictParam2ParamName[c_strZ0] = Strings.Z0;

                //Get current unit
                m_scalarRefCurrentUnit = ((UnitSettings)ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name)).UnitOfLength;
                // For example, if the unit's abbreviation is "m", the translation labels read "X
                // Translation (m)" or its localised form.
                m_strUnitLengthInBrackets = "(" + m_scalarRefCurrentUnit.Abbreviation + ")";

                IScalarReferenceFactory scalarFact = new ScalarReferenceFactoryClass();
                // Parameters held by the transformation objects are treated as meters; this
                // reference is the other end of every length conversion.
                m_scalarRefMeter = scalarFact.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitMeters);

                //Initialize the CSCS model items, to provide the selection.
                m_lstCscsModels = new List<SelectableListViewItem>();
                // The CSCS option is offered only when at least one grid model of that type
                // exists; otherwise the list stays empty and the file selection command does
                // nothing.
                IGridBasedTransformationModels transModels = m_spatialRefFactory.GetDatumTransformationModels(alrinorGridBasedTransformationModelType.alrinorGridBasedTrfTypeCSCS);
                m_bIsCscsModelAvailable = transModels.Count > 0;
                if (m_bIsCscsModelAvailable)
                {
                    m_lstCscsModels.Add(new SelectableListViewItem { Name = Strings.None, Value = null });
                    for (int i = 0; i < transModels.Count; i++)
                    {
                        IGridBasedTransformationModel transModel = transModels.get_Model(i);
                        // Display name is just the file name, while Value keeps the full path that
                        // Validate later passes to GetModelByName.
                        m_lstCscsModels.Add(new SelectableListViewItem { Name = Path.GetFileName(transModel.Dataset), Value = transModel.Dataset });
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged only, so the dialog can still open with the fields that
                // were set before the exception.
                log.Error(ex);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a list of transformation methods
        /// </summary>
        public ObservableCollection<ListItem> TransformationMethods
        {
            get
            {
                return m_lstTransformationTypes;
            }
            set
            {
                m_lstTransformationTypes = value;
                RaisePropertyChanged(() => TransformationMethods);
            }
        }

        /// <summary>
        /// Gets or sets the selected transformation method.
        /// </summary>
        public ListItem SelectedTransformationType
        {
            get
            {
                return m_itemSelectedTransMethod;
            }
            set
            {
                m_itemSelectedTransMethod = value;
                RaisePropertyChanged(() => SelectedTransformationType);

                // The value must be set to a non-null item, because it is cast at once; choosing
                // Molodensky-Badekas shows the X0/Y0/Z0 fields and any other type hides them.
                AlrinorTransformationTypes type = (AlrinorTransformationTypes)m_itemSelectedTransMethod.Value;
                MolodenskyParamsVisibility = ((type == AlrinorTransformationTypes.MolodenskyBadekas) ? ZenoVisibility.Visible : ZenoVisibility.Gone);
            }
        }

        /// <summary>
        /// Builds the text shown beside the parameters, such as "(WGS84 to Dakota (48))", taking
        /// the datum name from the spatial reference first, then from the edited transformation's
        /// Datum2, and otherwise using "Local".
        /// </summary>
        public string DirectionLabel
        {
            get
            {
                string strDatumName = "Local";
                if (m_spatialRef != null)
                {
                    strDatumName = m_spatialRef.Datum.Name;
                }
                else if (this.m_datumTrans != null)
                {
                    strDatumName = m_datumTrans.Datum2.Name;
                }
                return string.Format("(WGS84 to {0})", strDatumName);
            }
        }

        /// <summary>
        /// Translation labels carry the current length unit, because the values shown are in that
        /// unit.
        /// </summary>
        public string XTranslationLabel
        {
            get
            {
                return string.Format("{0} {1}", Strings.XTranslation, m_strUnitLengthInBrackets);
            }
        }

        public string YTranslationLabel
        {
            get
            {
                return string.Format("{0} {1}", Strings.YTranslation, m_strUnitLengthInBrackets);
            }
        }

        public string ZTranslationLabel
        {
            get
            {
                return string.Format("{0} {1}", Strings.ZTranslation, m_strUnitLengthInBrackets);
            }
        }

        /// <summary>
        /// Rotation values are shown and stored without conversion, in the unit given by
        /// c_strUnitSecondsInBrackets.
        /// </summary>
        public string XRotationLabel
        {
            get
            {
                return string.Format("{0} {1}", Strings.XRotation, c_strUnitSecondsInBrackets);
            }
        }

        public string YRotationLabel
        {
            get
            {
                return string.Format("{0} {1}", Strings.YRotation, c_strUnitSecondsInBrackets);
            }
        }

        public string ZRotationLabel
        {
            get
            {
                return string.Format("{0} {1}", Strings.ZRotation, c_strUnitSecondsInBrackets);
            }
        }

        public string X0Label
        {
            get
            {
                return string.Format("{0} {1}", Strings.X0, m_strUnitLengthInBrackets);
            }
        }

        public string Y0Label
        {
            get
            {
                return string.Format("{0} {1}", Strings.Y0, m_strUnitLengthInBrackets);
            }
        }

        public string Z0Label
        {
            get
            {
                return string.Format("{0} {1}", Strings.Z0, m_strUnitLengthInBrackets);
            }
        }

        /// <summary>
        /// Scale is passed through unchanged between the dialog and the transformation object; only
        /// the label gives its unit.
        /// </summary>
        public string ScaleLabel
        {
            get
            {
                return string.Format("{0} {1}", Strings.Scale, c_strUnitScaleInBrackets);
            }
        }

        /// <summary>
        /// Gets or sets the name of the transformation.
        /// </summary>
        public string TransformationName
        {
            get
            {
                return m_strTransName;
            }
            set
            {
                m_strTransName = value;
                RaisePropertyChanged(() => TransformationName);
            }
        }


        /// <summary>
        /// Gets or sets transformation X Translation.
        /// </summary>
        public double XTranslation
        {
            get
            {
                // Each parameter property reads and writes its own key in m_dictParam2Value, so
                // Validate sees every edit made through the bindings.
                return m_dictParam2Value[c_strXTrans];
            }
            set
            {
                m_dictParam2Value[c_strXTrans] = value;
                RaisePropertyChanged(() => XTranslation);
            }
        }

        /// <summary>
        /// Gets or sets transformation Y Translation.
        /// </summary>
        public double YTranslation
        {
            get
            {
                return m_dictParam2Value[c_strYTrans];
            }
            set
            {
                m_dictParam2Value[c_strYTrans] = value;
                RaisePropertyChanged(() => YTranslation);
            }
        }

        /// <summary>
        /// Gets or sets transformation Z Translation.
        /// </summary>
        public double ZTranslation
        {
            get
            {
                return m_dictParam2Value[c_strZTrans];
            }
            set
            {
                m_dictParam2Value[c_strZTrans] = value;
                RaisePropertyChanged(() => ZTranslation);
            }
        }

        /// <summary>
        /// Gets or sets transformation X Rotation.
        /// </summary>
        public double XRotation
        {
            get
            {
                return m_dictParam2Value[c_strXRot];
            }
            set
            {
                m_dictParam2Value[c_strXRot] = value;
                RaisePropertyChanged(() => XRotation);
            }
        }

        /// <summary>
        /// Gets or sets transformation Y Rotation.
        /// </summary>
        public double YRotation
        {
            get
            {
                return m_dictParam2Value[c_strYRot];
            }
            set
            {
                m_dictParam2Value[c_strYRot] = value;
                RaisePropertyChanged(() => YRotation);
            }
        }

        /// <summary>
        /// Gets or sets transformation Z Rotation.
        /// </summary>
        public double ZRotation
        {
            get
            {
                return m_dictParam2Value[c_strZRot];
            }
            set
            {
                m_dictParam2Value[c_strZRot] = value;
                RaisePropertyChanged(() => ZRotation);
            }
        }

        /// <summary>
        /// Gets or sets the scale.
        /// </summary>
        public double Scale
        {
            get
            {
                return m_dictParam2Value[c_strScale];
            }
            set
            {
                m_dictParam2Value[c_strScale] = value;
                RaisePropertyChanged(() => Scale);
            }
        }

        /// <summary>
        /// Gets or sets transformation X0.
        /// </summary>
        public double X0
        {
            get
            {
                return m_dictParam2Value[c_strX0];
            }
            set
            {
                m_dictParam2Value[c_strX0] = value;
                RaisePropertyChanged(() => X0);
            }
        }

        /// <summary>
        /// Gets or sets transformation Y0.
        /// </summary>
        public double Y0
        {
            get
            {
                return m_dictParam2Value[c_strY0];
            }
            set
            {
                m_dictParam2Value[c_strY0] = value;
                RaisePropertyChanged(() => Y0);
            }
        }

        /// <summary>
        /// Gets or sets transformation Z0.
        /// </summary>
        public double Z0
        {
            get
            {
                return m_dictParam2Value[c_strZ0];
            }
            set
            {
                m_dictParam2Value[c_strZ0] = value;
                RaisePropertyChanged(() => Z0);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use grid].
        /// </summary>
        /// <value><c>true</c> if [use grid]; otherwise, <c>false</c>.</value>
        public bool UseCSCS
        {
            // Set by the CSCS selection dialog or when a transformation with a grid model is
            // loaded; when true, Validate requires CSCSFile to name an existing file.
            get
            {
                return m_bUseCscs;
            }
            set
            {
                m_bUseCscs = value;
                RaisePropertyChanged(() => UseCSCS);
            }
        }

        /// <summary>
        /// Gets or sets the datum transformation file.
        /// </summary>
        public string CSCSFile
        {
            get
            {
                return m_strCscsFile;
            }
            set
            {
                m_strCscsFile = value;
                RaisePropertyChanged(() => CSCSFile);
            }
        }

        /// <summary>
        /// Gets or sets the name of the CSCS model.
        /// </summary>
        public string CSCSModelName
        {
            get
            {
                return m_strCscsModelName;
            }
            set
            {
                m_strCscsModelName = value;
                RaisePropertyChanged(() => CSCSModelName);
            }
        }

        /// <summary>
        /// Gets or sets the Molodensky params visibility.
        /// </summary>
        public ZenoVisibility MolodenskyParamsVisibility
        {
            get
            {
                return m_visibilityMolodenskyParams;
            }
            set
            {
                m_visibilityMolodenskyParams = value;
                RaisePropertyChanged(() => MolodenskyParamsVisibility);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is creating transformation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is creating transformation; otherwise, <c>false</c>.
        /// </value>
        public bool IsCreatingTransformation
        {
            get
            {
                return m_bIsCreatingTrans;
            }
            set
            {
                m_bIsCreatingTrans = value;
                RaisePropertyChanged(() => IsCreatingTransformation);
            }
        }

        /// <summary>
        /// Gets or sets the datum transformation used for viewing and editing in the UI.
        /// </summary>
        public IDatumTransformation DatumTransformation
        {
            get
            {
                return m_datumTrans;
            }
            set
            {
                try
                {
                    // A null value makes the next line throw; the catch below logs it, and the
                    // parameter fields keep their earlier values.
                    m_datumTrans = value;
                    TransformationName = m_datumTrans.Name;

                    // Bursa-Wolf is the fallback. The Molodensky-Badekas check runs second, so if
                    // both casts succeed, Molodensky-Badekas is chosen.
                    AlrinorTransformationTypes datumTransType = AlrinorTransformationTypes.BursaWolf;
                    if (((ComObjectRoot)m_datumTrans).TryCast<IBursaWolfTransformation>())
                    {
                        datumTransType = AlrinorTransformationTypes.BursaWolf;
                    }
                    if (((ComObjectRoot)m_datumTrans).TryCast<IMolodenskyBadekasTransformation>())
                    {
                        datumTransType = AlrinorTransformationTypes.MolodenskyBadekas;
                    }

                    //Select the current transformation type in dropdown list.
                    foreach (var lstItem in this.m_lstTransformationTypes)
                    {
                        // Setting SelectedTransformationType here also switches the visibility of
                        // the Molodensky fields through its setter.
                        if ((AlrinorTransformationTypes)lstItem.Value == datumTransType)
                        {
                            this.SelectedTransformationType = lstItem;
                            break;
                        }
                    }

                    double xTrans, yTrans, zTrans;
                    double x0, y0, z0;
                    double xRot, yRot, zRot;
                    double scale;
                    // Only the parameters of the detected type are read; for Bursa-Wolf, X0, Y0
                    // and Z0 keep whatever values they already held.
                    if (datumTransType == AlrinorTransformationTypes.BursaWolf)
                    {
                        //Retrieve IBursaWolfTransformation's paramters.
                        ((IBursaWolfTransformation)m_datumTrans).GetParameters(out xTrans, out yTrans, out zTrans, out xRot, out yRot, out zRot, out scale);

                        //Convert the parameter translations to current unit and set them for viewing.
                        XTranslation = m_scalarRefMeter.Convert(xTrans, m_scalarRefCurrentUnit);
                        YTranslation = m_scalarRefMeter.Convert(yTrans, m_scalarRefCurrentUnit);
                        ZTranslation = m_scalarRefMeter.Convert(zTrans, m_scalarRefCurrentUnit);
                        // Rotations and scale are copied as returned; only lengths go through unit
                        // conversion.
                        XRotation = xRot;
                        YRotation = yRot;
                        ZRotation = zRot;
                        Scale = scale;
                    }
                    else if (datumTransType == AlrinorTransformationTypes.MolodenskyBadekas)
                    {
                        //Retrieve IMolodenskyBadekasTransformation's paramters.
                        ((IMolodenskyBadekasTransformation)m_datumTrans).GetParameters(out x0, out y0, out z0, out xTrans, out yTrans, out zTrans, out xRot, out yRot, out zRot, out scale);

                        //Convert the parameter translations to current unit and set them for viewing.
                        X0 = m_scalarRefMeter.Convert(x0, m_scalarRefCurrentUnit);
                        Y0 = m_scalarRefMeter.Convert(y0, m_scalarRefCurrentUnit);
                        Z0 = m_scalarRefMeter.Convert(z0, m_scalarRefCurrentUnit);

                        XTranslation = m_scalarRefMeter.Convert(xTrans, m_scalarRefCurrentUnit);
                        YTranslation = m_scalarRefMeter.Convert(yTrans, m_scalarRefCurrentUnit);
                        ZTranslation = m_scalarRefMeter.Convert(zTrans, m_scalarRefCurrentUnit);
                        // Same handling as the Bursa-Wolf branch, with the three origin
                        // coordinates converted like the translations.
                        XRotation = xRot;
                        YRotation = yRot;
                        ZRotation = zRot;
                        Scale = scale;
                    }

                    //Set the CSCS model for viewing
                    IGridBasedTransformation gridTrans = m_datumTrans != null ? m_datumTrans.QueryInterface<IGridBasedTransformation>() : null;
                    // A transformation with no grid interface or no model resets the CSCS fields,
                    // so values from an earlier load do not remain.
                    if (gridTrans != null && gridTrans.Model != null)
                    {
                        UseCSCS = true;
                        CSCSFile = gridTrans.Model.Dataset;
                        CSCSModelName = Path.GetFileName(gridTrans.Model.Dataset);
                    }
                    else
                    {
                        // These three values match what the selection dialog sets when the "None"
                        // entry is chosen.
                        UseCSCS = false;
                        CSCSFile = "";
                        CSCSModelName = Strings.None;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Gets the select CSCS file.
        /// </summary>
        public ICommand SelectCscsFile
        {
            get
            {
                // The command is created on first access and reused afterwards, so bindings always
                // get the same instance.
                m_cmdSelectCscsFile = m_cmdSelectCscsFile ?? new MvxCommand(ShowCscsFileSelectionDialog);
                return m_cmdSelectCscsFile;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is CSCS file available.
        /// </summary>
        /// <value><c>true</c> if this instance is CSCS file available; otherwise, <c>false</c>.</value>
        public bool IsCSCSFileAvailable
        {
            // Fixed in the constructor; the view can use it to hide or disable the CSCS controls.
            get
            {
                return m_bIsCscsModelAvailable;
            }
        }

        /// <summary>
        /// Gets or sets the datum transformation spatial refererence.
        /// </summary>
        public ISpatialReference SpatialReference
        {
            get
            {
                return m_spatialRef;
            }
            set
            {
                try
                {
                    // When editing, only the reference is stored; a default name is generated only
                    // while IsCreatingTransformation is true, so that flag has to be cleared
                    // before this setter runs.
                    m_spatialRef = value;

                    //Assign a default name for the new transformation.
                    if (IsCreatingTransformation)
                    {
                        // Gathers the names of every transformation already defined for this
                        // datum; Validate later reuses the list to reject duplicate names.
                        IEnumDatumTransformation enumTrans = m_spatialRefFactory.GetDatumTransformationSet(m_spatialRef.Datum).GetDatumTransformations();
                        IDatumTransformation trans = null;
                        while ((trans = enumTrans.Next()) != null)
                        {
                            m_lstTransNames.Add(trans.Name);
                        }

                        // Matches a bracketed number such as "(48)". Only the last match is
                        // removed, and only when it ends the name, so "Dakota (48)" becomes
                        // "Dakota" but "A (1) B" stays unchanged.
                        Regex regex_transName = new Regex(@"\([0-9]*\)");
                        string strDatumName = m_spatialRef.Datum.Name;

                        MatchCollection mcs = regex_transName.Matches(strDatumName);
                        if (mcs != null && mcs.Count > 0)
                        {
                            //Get the last match which is the datum name number, e.g. "Dakota (48)" is replaced by "Dakota".
                            string strTransNrInBrackets = mcs[mcs.Count - 1].Value;
                            if (strDatumName.EndsWith(strTransNrInBrackets))
                            {
                                strDatumName = strDatumName.Substring(0, strDatumName.Length - strTransNrInBrackets.Length).Trim();
                            }
                        }

                        // Tries "Dakota (1)", "Dakota (2)" and so on until a name is free; for
                        // example, with "Dakota (1)" and "Dakota (2)" taken, the proposal is
                        // "Dakota (3)".
                        int nTransCounter = 1;
                        string strTransFormName;
                        while (true)
                        {
                            strTransFormName = string.Format("{0} ({1})", strDatumName, nTransCounter);
                            if (!m_lstTransNames.Contains(strTransFormName))
                            {
                                break;
                            }
                            else
                            {
                                nTransCounter++;
                            }
                        }

                        // Only a proposal: the user may overwrite it, and Validate checks the
                        // final name again.
                        TransformationName = strTransFormName;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(null, ex);
                }
            }
        }

        /// <summary>
        /// Handler for OK button clicked.
        /// </summary>
        private void OnOkButtonClicked()
        {
            // The dialog closes only when Validate returns true; listeners get OnClosed with OK
            // before Close runs.
            if (Validate())
            {
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.OK);
                }
                Close(this);
            }
        }

        /// <summary>
        /// Validates the data and generates the datum transformation.
        /// </summary>
        /// <returns></returns>
        private bool Validate()
        {
            // Checks run in order, and the first failure sends one message through OnError and
            // returns false, leaving the dialog open.
            try
            {
                //Validate transformation name
                if (string.IsNullOrEmpty(m_strTransName))
                {
                    ShowErrorMessage(Strings.MsgEnterTransName);
                    return false;
                }
                // A name that fails the pattern is rejected even if it is not in use.
                if (!Regex.IsMatch(m_strTransName, c_regex_name))
                {
                    ShowErrorMessage(Strings.MsgTransNameNotValid);
                    return false;
                }
                // Duplicates are checked only when creating, so an edited transformation keeps its
                // own name without conflict.
                if (IsCreatingTransformation && m_lstTransNames.Contains(m_strTransName))
                {
                    ShowErrorMessage(Strings.MsgTransformationExists);
                    return false;
                }
                foreach (KeyValuePair<string, double> kvPair in m_dictParam2Value)
                {
                    // Every key is checked, including the origin values of Bursa-Wolf; a field the
                    // view could not parse is expected to arrive here as NaN.
                    if (double.IsNaN(kvPair.Value))
                    {
                        ShowErrorMessage(string.Format(Strings.MsgEnterValidValue, m_dictParam2ParamName[kvPair.Key]));
                        return false;
                    }
                }

                if (m_bUseCscs)
                {
                    // A CSCS selection must point to a file that exists at this moment, not only
                    // one listed when the dialog opened.
                    if (string.IsNullOrEmpty(m_strCscsFile) || !System.IO.File.Exists(m_strCscsFile))
                    {
                        ShowErrorMessage(Strings.MsgEnterCscsFile);
                        return false;
                    }
                }

                //Convert the translations from current unit to meter
                m_dictParam2Value[c_strXTrans] = m_scalarRefCurrentUnit.Convert(m_dictParam2Value[c_strXTrans], m_scalarRefMeter);
                m_dictParam2Value[c_strYTrans] = m_scalarRefCurrentUnit.Convert(m_dictParam2Value[c_strYTrans], m_scalarRefMeter);
                m_dictParam2Value[c_strZTrans] = m_scalarRefCurrentUnit.Convert(m_dictParam2Value[c_strZTrans], m_scalarRefMeter);
                // From here on the dictionary holds lengths in meters, which is what SetParameters
                // receives below.
                m_dictParam2Value[c_strX0] = m_scalarRefCurrentUnit.Convert(m_dictParam2Value[c_strX0], m_scalarRefMeter);
                m_dictParam2Value[c_strY0] = m_scalarRefCurrentUnit.Convert(m_dictParam2Value[c_strY0], m_scalarRefMeter);
                m_dictParam2Value[c_strZ0] = m_scalarRefCurrentUnit.Convert(m_dictParam2Value[c_strZ0], m_scalarRefMeter);

                // A new object of the selected type is built only when creating. When editing, the
                // existing object keeps its type, name, datums and direction, and only its
                // parameters and grid model change.
                if (m_bIsCreatingTrans)
                {
                    // Needs SelectedTransformationType to have been set; the new transformation
                    // always runs forward from WGS84 to the datum of the current spatial
                    // reference.
                    AlrinorTransformationTypes trMethod = (AlrinorTransformationTypes)m_itemSelectedTransMethod.Value;
                    if (trMethod == AlrinorTransformationTypes.BursaWolf)
                    {
                        IBursaWolfTransformation bursaWolfTrans = new BursaWolfTransformationClass();
                        m_datumTrans = (IDatumTransformation)bursaWolfTrans;
                    }
                    else if (trMethod == AlrinorTransformationTypes.MolodenskyBadekas)
                    {
                        IMolodenskyBadekasTransformation molodenskyTrans = new MolodenskyBadekasTransformationClass();
                        m_datumTrans = (IDatumTransformation)molodenskyTrans;
                    }

                    m_datumTrans.Name = m_strTransName;
                    m_datumTrans.Created = DateTime.Now;
                    m_datumTrans.Datum1 = m_spatialRefFactory.GetDatumByType((int)alrinorDatumType.alrinorDatumWGS1984);
                    m_datumTrans.Datum2 = m_spatialRef.Datum; //the datum of the activce coordsys
                    m_datumTrans.TransformationDirection = alrinorTransformationDirection.alrinorTransformForward;
                }

                // The parameters are written according to the interfaces the object supports, so
                // this also covers an edited transformation whose type was not chosen in this
                // dialog.
                if (((ComObjectRoot)m_datumTrans).TryCast<IBursaWolfTransformation>())
                {
                    //Set the IBursaWolfTransformation parameters.
                    ((IBursaWolfTransformation)m_datumTrans).SetParameters(m_dictParam2Value[c_strXTrans], m_dictParam2Value[c_strYTrans], m_dictParam2Value[c_strZTrans],
                                            m_dictParam2Value[c_strXRot], m_dictParam2Value[c_strYRot], m_dictParam2Value[c_strZRot],
                                            m_dictParam2Value[c_strScale]);
                }
                if (((ComObjectRoot)m_datumTrans).TryCast<IMolodenskyBadekasTransformation>())
                {
                    //Set the IMolodenskyBadekasTransformation parameters.
                    ((IMolodenskyBadekasTransformation)m_datumTrans).SetParameters(m_dictParam2Value[c_strX0], m_dictParam2Value[c_strY0], m_dictParam2Value[c_strZ0],
                                            m_dictParam2Value[c_strXTrans], m_dictParam2Value[c_strYTrans], m_dictParam2Value[c_strZTrans],
                                            m_dictParam2Value[c_strXRot], m_dictParam2Value[c_strYRot], m_dictParam2Value[c_strZRot],
                                            m_dictParam2Value[c_strScale]);
                }

                //Seting up CSCS model if selected for this transformation.
                IGridBasedTransformationModel model = null;
                // With UseCSCS false the model stays null, and assigning it below clears any grid
                // model the transformation had.
                if (UseCSCS)
                {
                    // Looks up the model by the full dataset path stored in CSCSFile, the same
                    // string held as Value in the selection list.
                    model = m_spatialRefFactory.GetDatumTransformationModels(alrinorGridBasedTransformationModelType.alrinorGridBasedTrfTypeCSCS).GetModelByName(m_strCscsFile);
                }

                // Grid model and height kind are set on every accept, for both new and edited
                // transformations.
                IGridBasedTransformation gridTrans = (IGridBasedTransformation)m_datumTrans;
                gridTrans.Model = model;
                m_datumTrans.HeightKind = alrinorHeightKind.alrinorHeightKindEllipsoidal;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is logged and, when creating, also shown as a
                // long notification; execution then reaches return true.
                log.Error(null, ex);
                if (m_bIsCreatingTrans)
                {
                    m_NotificationManager.ShowLong(Strings.MsgFailedTransformationCreation);
                }
            }
            return true;
        }

        /// <summary>
        /// Handler for Cancel button clicked.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            // Cancel changes nothing and raises OnClosed with Cancel before closing.
            if (OnClosed != null)
            {
                OnClosed(DialogViewResult.Cancel);
            }
            Close(this);
        }

        /// <summary>
        /// Shows the error message.
        /// </summary>
        /// <param name="strMsg">The string MSG.</param>
        private void ShowErrorMessage(string strMsg)
        {
            // Messages are dropped if no view has subscribed to OnError.
            if (OnError != null)
            {
                OnError(strMsg);
            }
        }

        /// <summary>
        /// Shows file selection dialog to allow user to select a CSCS file.
        /// </summary>
        private void ShowCscsFileSelectionDialog()
        {
            try
            {
                // No dialog opens when there are no CSCS models, matching IsCSCSFileAvailable.
                if (!m_bIsCscsModelAvailable)
                    return;

                // The selection dialog is created and wired once, and reused each time, so the
                // OnClosed handler is attached only once.
                if (m_dlgSelectCscs == null)
                {
                    m_dlgSelectCscs = new SelectionListDialogViewModel();
                    m_dlgSelectCscs.Title = Strings.CscsFile;
                    ((IDialogEvents)m_dlgSelectCscs).OnClosed += SelectCscsFileDialog_OnClosed;
                    m_dlgSelectCscs.Items = m_lstCscsModels;
                }

                // The current model is preselected only if its file still exists; otherwise the
                // "None" entry is chosen.
                string strSelectedItem = File.Exists(m_strCscsFile) ? m_strCscsModelName : Strings.None;
                if (!string.IsNullOrEmpty(strSelectedItem))
                {
                    try
                    {
                        // Single throws unless exactly one entry has that name; the exception is
                        // swallowed and the dialog keeps its earlier selection.
                        m_dlgSelectCscs.SelectedItem = m_lstCscsModels.Single(item => item.Name == strSelectedItem);
                    }
                    catch
                    {

                    }
                }

                this.ShowDialogViewModel((MvxViewModel)m_dlgSelectCscs);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// CSCS model selection dialog OnClosed handler.
        /// </summary>
        /// <param name="result">The result.</param>
        private void SelectCscsFileDialog_OnClosed(DialogViewResult result)
        {
            try
            {
                // Only OK updates the fields; any other result leaves the CSCS choice as it was.
                if (result == DialogViewResult.OK)
                {
                    // The "None" entry has a null Value, so choosing it turns CSCS off and clears
                    // the file.
                    if (m_dlgSelectCscs.SelectedItem.Value == null)
                    {
                        UseCSCS = false;
                        CSCSFile = "";
                        CSCSModelName = Strings.None;
                    }
                    else
                    {
                        UseCSCS = true;
                        CSCSFile = (string)m_dlgSelectCscs.SelectedItem.Value;
                        CSCSModelName = m_dlgSelectCscs.SelectedItem.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region IPageValidationEvents Members

        /// <summary>
        /// OnError event.
        /// </summary>
        public event PageValidationEvents.OnErrorEventHandler OnError;

        #endregion

        #region IDialogViewModel Members

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            // The setter stores the title but raises no change notification, so it has to be set
            // before the view binds to it.
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get
            {
                // Always empty; values written to the setter are ignored.
                return "";
            }
            set
            {

            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the action when Ok button is clicked.
        /// </summary>
        public ICommand Apply
        {
            get
            {
                // The command is created on first access and cached; it runs OnOkButtonClicked and
                // so Validate.
                m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
                return m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                // Created on first access and cached; it closes the dialog without touching the
                // transformation.
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return m_cmdCancelBtnClicked;
            }
        }
        #endregion

        #region IDialogEvents Members

        /// <summary>
        /// OnClosed event.
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;

        #endregion

        #region IAcceptCancelButtonViewModel Members

        /// <summary>
        /// Gets or sets the accept button text.
        /// </summary>
        public string AcceptButtonText
        {
            get
            {
                return m_strAcceptButtonText;
            }
            set
            {
                // Raises a change notification so the button text updates when the caller relabels
                // it.
                m_strAcceptButtonText = value;
                RaisePropertyChanged(() => AcceptButtonText);
            }
        }

        /// <summary>
        /// Gets or sets the cancel button text.
        /// </summary>
        public string CancelButtonText
        {
            get
            {
                return m_strCancelButtonText;
            }
            set
            {
                m_strCancelButtonText = value;
                RaisePropertyChanged(() => CancelButtonText);
            }
        }
        #endregion
    }
}
