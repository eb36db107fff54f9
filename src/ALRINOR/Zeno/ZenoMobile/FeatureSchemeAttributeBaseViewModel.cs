/*
 * Drives a screen that adds a new attribute column to a layer's table or edits an existing one,
 * holding the alias, database name, type and flags the view binds to. InitFromBundle reads the
 * layer and an optional field index from the navigation bundle, loads an existing field through
 * Load, and fills the list of types the user may pick. Each type has its own settings dialog,
 * created on demand by GetConfigurationDialog and cached per type, while m_configurationDialog
 * holds the one Save should use. Save validates the names, copies them and the flags onto the
 * dialog's field, adds or updates the column, fixes up automatic fields and saves the project;
 * Apply closes the screen only when Save returns true.
 */
using System;
using log4net;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using Strings = ALRINOR.Zeno.ZenoMobile.Strings;

namespace ALRINOR.Zeno.ZenoMobile 
{
    public class FeatureSchemeAttributeBaseViewModel : MvxViewModel
    {
        #region Constants and Fields

        /// <summary>
        /// One logger is shared by every instance and named after the declaring type.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        public event EventHandler ViewModelFinished;
        /// <summary>
        /// The table that gets the new column, or whose column is edited; InitFromBundle resolves
        /// it from the layer index.
        /// </summary>
        protected ITable m_featureClass;
        /// <summary>
        /// Null while a new column is being created; holding a field means edit mode, which Save
        /// uses to choose between AddField and UpdateField.
        /// </summary>
        protected IField m_storedFeatureField;
        protected TypeSelectionItem<FeatureAttributeType> m_selectedDataType;
        /// <summary>
        /// The dialog whose field Save writes. Null means Save fetches the cached dialog for the
        /// selected type and saves it first.
        /// </summary>
        protected FeatureSchemeAttributeBaseDialogViewModel m_configurationDialog;
        /// <summary>
        /// Keeps one dialog per attribute type, so switching types back and forth reuses the
        /// settings already entered for each.
        /// </summary>
        protected Dictionary<FeatureAttributeType, FeatureSchemeAttributeBaseDialogViewModel> m_dialogViewModels;

        /// <summary>
        /// Position of the edited column in the table's fields; also the column read when scanning
        /// rows for the highest auto number.
        /// </summary>
        int m_fieldIndex;

        OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
        string m_aliasName;
        string m_aliasNameValidationMessage;
        bool m_isAliasNameValid = true;

        List<TypeSelectionItem<FeatureAttributeType>> m_dataTypes;

        string m_databaseName;
        string m_databaseNameValidationMessage;
        bool m_isDatabaseNameValid = true;
        
        int m_featureClassIndex;
        bool m_isRequired;
        bool m_isHeritable;
        ZenoVisibility m_dataTypeVisibility;
        ZenoVisibility m_dataBehaviourVisibility;
        /// <summary>
        /// True once DatabaseName holds a non-blank value set through its setter; while false, each
        /// alias change generates a new database name.
        /// </summary>
        bool m_manuallyTyped = false;

        ICommand m_configureDataTypeCommand;
        bool m_isEditable;
        bool m_isDatabaseNameChangeable;
        INotificationManager m_NotificationManager;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Builds the OK/Cancel menubar: Cancel closes the screen without saving, Apply closes it
        /// only after a successful Save, and both log rather than rethrow any exception.
        /// </summary>
        public FeatureSchemeAttributeBaseViewModel(INotificationManager notificationManager)
        {
            m_NotificationManager = notificationManager;
            m_acceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            m_acceptCancelMenubarViewModel.Cancel = new MvxCommand(() =>
            {
                try
                {
                    ChangePresentation(new MvxClosePresentationHint(this));
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
            m_acceptCancelMenubarViewModel.Apply = new MvxCommand(() =>
            {
                try
                {
                    if (Save())
                    {
                        ChangePresentation(new MvxClosePresentationHint(this));
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

            ConfigureDataTypeCommand = new MvxCommand(ShowConfigureDataTypeDialog);
            DataTypes = new List<TypeSelectionItem<FeatureAttributeType>>();
            m_dialogViewModels = new Dictionary<FeatureAttributeType, FeatureSchemeAttributeBaseDialogViewModel>();
        }

        #endregion

        #region bundle parameters definition
        /// <summary>
        /// Keys read from the navigation bundle in InitFromBundle.
        /// </summary>
        public class BundleParameters
        {
            public const string ANIMATION_MODE = "AnimationMode";
            public const string FIELD_INDEX = "FieldIndex";
            public const string LAYER_INDEX = "LayerIndex";
            /// <summary>
            /// The value of this key is parsed as a FeatureAttributeType name and is used only when
            /// no existing field is loaded.
            /// </summary>
            public const string ATTRIBUTE_TYPE = "ATTRIBUTE_TYPE";
        }
        #endregion
        #region Public Properties

        public bool IsEditable
        {
            get { return m_isEditable; }
            set
            {
                m_isEditable = value;
                RaisePropertyChanged(() => IsEditable);
            }
        }

        public virtual bool IsButtonVisible
        {
            // The configure button is hidden only for the Photo type; the getter reads
            // m_selectedDataType, so it needs a type to be selected.
            get { return !(m_selectedDataType.Value == FeatureAttributeType.Photo); }
        }

        public ICommand ConfigureDataTypeCommand
        {
            get { return m_configureDataTypeCommand; }
            set
            {
                m_configureDataTypeCommand = value;
                RaisePropertyChanged(() => ConfigureDataTypeCommand);
            }
        }

        public OkCancelMenubarViewModel OkCancelMenubarViewModel
        {
            get { return m_acceptCancelMenubarViewModel; }
            set
            {
                m_acceptCancelMenubarViewModel = value;
                RaisePropertyChanged(() => OkCancelMenubarViewModel);
            }
        }

        public string AliasName
        {
            get { return m_aliasName; }
            set
            {
                m_aliasName = value;
                RaisePropertyChanged(() => AliasName);
                
                // Validation runs on every alias change so the message is up to date while the
                // user types.
                ValidateAliasName();

                // Database name generation runs only while no name was typed by hand and the table
                // is a dataset. Example: with alias "Tree height", the workspace's
                // GenerateFieldName result becomes the name; an empty alias gives an empty name.
                if (m_manuallyTyped == false && trycast<IDataset>.obj(m_featureClass))
                {
	                DatabaseName = value == string.Empty ? string.Empty : 
                        (cast<IWorkspaceValidator>.obj((cast<IDataset>.obj(m_featureClass)).Workspace)).GenerateFieldName(value);
                    // Setting DatabaseName just above marked the name as typed; the flag is reset
                    // so the next alias change regenerates the name again.
                    m_manuallyTyped = false;
                }
            }
        }

        public string AliasNameValidationMessage
        {
            get { return m_aliasNameValidationMessage; }
            set
            {
                m_aliasNameValidationMessage = value;
                RaisePropertyChanged(() => AliasNameValidationMessage);
            }
        }

        public AnimationMode ChangeAnimation { get; set; }

        public List<TypeSelectionItem<FeatureAttributeType>> DataTypes
        {
            get { return m_dataTypes; }
            set
            {
                m_dataTypes = value;
                RaisePropertyChanged(() => DataTypes);
            }
        }

        public string DatabaseName
        {
            get { return m_databaseName; }
            set
            {
                // A non-blank value stops alias-driven generation, while clearing the name to
                // blank starts it again. Load sets the stored name here, so an edited column keeps
                // its name when the alias changes.
                m_manuallyTyped = !string.IsNullOrWhiteSpace(value);
                m_databaseName = value;
                ValidateDatabaseName();
                RaisePropertyChanged(() => DatabaseName);
            }
        }

        public bool IsDatabaseNameChangeable
        {
            get { return m_isDatabaseNameChangeable; }
            set
            {
                m_isDatabaseNameChangeable = value;
                RaisePropertyChanged(() => IsDatabaseNameChangeable);
            }
        }

        public string DatabaseNameValidationMessage
        {
            get { return m_databaseNameValidationMessage; }
            set
            {
                m_databaseNameValidationMessage = value;
                RaisePropertyChanged(() => DatabaseNameValidationMessage);
            }
        }

        public bool IsAliasNameValid
        {
            get { return m_isAliasNameValid; }
            set
            {
                m_isAliasNameValid = value;
                RaisePropertyChanged(() => IsAliasNameValid);
            }
        }

        public bool IsDatabaseNameValid
        {
            get { return m_isDatabaseNameValid; }
            set
            {
                m_isDatabaseNameValid = value;
                RaisePropertyChanged(() => IsDatabaseNameValid);
            }
        }

        public bool IsRequired
        {
            get { return m_isRequired; }
            set
            {
                m_isRequired = value;
                RaisePropertyChanged(() => IsRequired);
            }
        }

        public ZenoVisibility DataBehaviourVisibility
        {
            get { return m_dataBehaviourVisibility; }
            set
            {
                m_dataBehaviourVisibility = value;
                RaisePropertyChanged(() => DataBehaviourVisibility);
            }
        }

        public bool IsHeritable
        {
            get { return m_isHeritable; }
            set
            {
                m_isHeritable = value;
                RaisePropertyChanged(() => IsHeritable);
            }
        }

        public ZenoVisibility DataTypesVisibility
        {
            get { return m_dataTypeVisibility; }
            set
            {
                m_dataTypeVisibility = value;
                RaisePropertyChanged(() => DataTypesVisibility);
            }
        }

        public TypeSelectionItem<FeatureAttributeType> SelectedDataType
        {
            get { return m_selectedDataType; }
            set
            {
                // A dialog kept from another type (one that was cancelled, or a colour or symbol
                // one) is dropped, so Save builds the dialog of the type now selected.
                if (value?.Value != m_selectedDataType?.Value)
                {
                    m_configurationDialog = null;
                }
                m_selectedDataType = value;
                // The data behaviour section is shown when no type is selected or the type is
                // Auto, and hidden for every other type.
                DataBehaviourVisibility = m_selectedDataType == null
                                              ? ZenoVisibility.Visible
                                              : (m_selectedDataType.Value == FeatureAttributeType.Auto ? ZenoVisibility.Visible : ZenoVisibility.Invisible);

                RaisePropertyChanged(() => SelectedDataType);
				// IsButtonVisible depends on the selected type, so its binding is refreshed too.
				RaisePropertyChanged(() => IsButtonVisible);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Flag values, so 1 and 2 may be combined as 3; InitFromBundle casts the parsed bundle
        /// integer straight to this enum.
        /// </summary>
        [Flags]
        public enum AnimationMode
        {
            EnterPullInRight = 0x0001,
            ExitPushOutLeft = 0x0002,
        }

        /// <summary>
        /// Edit mode is decided before the stored field is replaced by the dialog's field, because
        /// that replacement makes m_storedFeatureField non-null for a new column as well.
        /// </summary>
        public virtual bool Save()
        {
            bool isEditMode = m_storedFeatureField != null;
            if (m_configurationDialog == null)
            {
                m_configurationDialog = GetConfigurationDialog();
                // A dialog the user never opened, or one accepted with OK, is saved here so its
                // field reflects its current settings.
                m_configurationDialog.Save();
            }

            // Validation runs before the dialog's field replaces the stored one and takes the
            // names, so a new column's names are checked against the layer's columns, while an
            // edited column still keeps its own name and alias.
            if (!Validate())
            {
                return false;
            }

            m_storedFeatureField = m_configurationDialog.FeatureField;

            // A blank database name leaves the name the dialog's field already has.
            if (!string.IsNullOrWhiteSpace(DatabaseName))
            {
                m_storedFeatureField.Name = DatabaseName;
            }

            m_storedFeatureField.AliasName = AliasName;
            m_storedFeatureField.Required = IsRequired;
            // Only fields that support IField2 carry the heritable flag; others skip it.
            var heritableField = cast<IField2>.obj(m_storedFeatureField);
            if (heritableField != null)
            {
                heritableField.Heritable = IsHeritable;
            }

            try
            {
                if (!isEditMode)
                {
                    // A new column is appended to the table; an edited one is replaced at its
                    // original index.
                    m_featureClass.AddField(m_storedFeatureField);
                }
                else
                {
                    m_featureClass.UpdateField(m_fieldIndex, m_storedFeatureField);
                }

                var autoField = cast<IAutoField>.obj(m_storedFeatureField);
                if (autoField != null)
                {
                    switch (autoField.Type)
                    {
                        case alrinorAutoFieldType.alrinorAutoFieldShapeArea:
                        case alrinorAutoFieldType.alrinorAutoFieldShapeLength:
                            // Every existing feature has its shape assigned to itself and is saved
                            // again, so each row goes through a save once the area or length
                            // column is in place.
                            var featureClass = cast<IFeatureClass>.obj(m_featureClass);
                            IFeatureCursor featureCursor = featureClass.Search(null, true);
                            IFeatureObject featureObject;
                            while ((featureObject = featureCursor.NextFeature()) != null)
                            {
                                featureObject.Shape = featureObject.Shape;
                                featureObject.Save();
                            }
                            break;
                        // For an edited auto-number column, the next start value follows the
                        // highest value already stored. Example: rows holding 3, "7" and null give
                        // a max of 7 and a start of 8. A string that fails to parse counts as 0.
                        case alrinorAutoFieldType.alrinorAutoFieldAutoNumber:
                            if (isEditMode)
                            {
                                double max = 0;
                                IFeatureCursor rowCursor = (cast<IFeatureClass>.obj(m_featureClass)).Search(null, true);
                                IFeatureObject row;
                                while ((row = rowCursor.NextFeature()) != null)
                                {
                                    var result = row.GetValue(m_fieldIndex);
                                    if (result != null)
                                    {
                                        double autoNumberVal;
                                        if (result.GetType() == typeof(string))
                                        {
                                            double.TryParse((string)result, out autoNumberVal);
                                        }
                                        else
                                        {
                                            autoNumberVal = System.Convert.ToDouble(result);
                                        }
                                        if (autoNumberVal > max)
                                        {
                                            max = autoNumberVal;
                                        }
                                    }
                                }
                                (cast<IAutoNumberField>.obj(autoField)).StartValue = System.Convert.ToInt32(max) + 1;
                            }
                            break;
                    }
                }

                ((IZenoMobileApplication)ZenoApp.GetInstance()).Project.Save();
            }
            catch (Exception ex)
            {
                // A failure while writing the table or project is logged and shown to the user as
                // a notification.
                log.Error(ex);
                m_NotificationManager.ShowLong(Strings.AttributesSavingError);
            }
            return true;
        }

        /// <summary>
        /// Fails when no dialog is chosen or it has no field. The &amp;&amp; chain stops at the
        /// first failure, so a bad alias leaves the database name message as it was.
        /// </summary>
        public bool Validate()
        {
            return m_configurationDialog?.FeatureField != null && ValidateAliasName() && ValidateDatabaseName();
        }

        public bool ValidateAliasName()
        {
            // The flag is reset first, so each call reflects only the current alias.
            IsAliasNameValid = true;

	        // An edited column whose alias is unchanged passes without further checks.
	        if (AliasName != null && m_storedFeatureField != null && m_storedFeatureField.AliasName == AliasName)
	        {
		        return true;
	        }

	        if (string.IsNullOrWhiteSpace(AliasName))
	        {
		        AliasNameValidationMessage = Strings.ValidationNameNotEmpty;
				IsAliasNameValid = false;
			}

            return IsAliasNameValid;
        }

        public bool ValidateDatabaseName()
        {
            try
            {
                IsDatabaseNameValid = true;

                // An edited column whose name is unchanged passes; otherwise the checks below run.
                if (DatabaseName != null && m_storedFeatureField != null && m_storedFeatureField.Name == DatabaseName)
                {
                    return true;
                }

                var dataSet = cast<IDataset>.obj(m_featureClass);
                // Fails when the table is not a dataset, the workspace rejects the name, or the
                // name may not be changed. In edit mode IsDatabaseNameChangeable is false, so any
                // new name for an existing column is refused.
                if (dataSet == null || !(cast<IWorkspaceValidator>.obj(dataSet.Workspace)).IsFieldNameValid(DatabaseName) || !IsDatabaseNameChangeable)
                {
                    IsDatabaseNameValid = false;
                    DatabaseNameValidationMessage = Strings.ValidationDatabaseNameNotValid;
                }

                // A name already used by a column of the table fails too, and its message replaces
                // the one set just above.
                if (m_featureClass.Fields.FindFieldByName(DatabaseName) != null)
                {
                    IsDatabaseNameValid = false;
                    DatabaseNameValidationMessage = Strings.ValidationNameDuplicate;
                }

                return IsDatabaseNameValid;
            }
            catch(Exception ex)
            {
                log.Debug(ex.Message, ex);
            }

            // Any exception during the checks, such as a table that is not set, ends as an invalid
            // name with the general message.
            DatabaseNameValidationMessage = Strings.ValidationDatabaseNameNotValid;

            return IsDatabaseNameValid = false;
        }

	    /// <summary>
	    /// Needs a selected type. Returns the cached dialog for that type, or creates, initialises
	    /// and caches a new one; Number, Float and Integer share the number editor but are cached
	    /// under separate keys.
	    /// </summary>
	    public FeatureSchemeAttributeBaseDialogViewModel GetConfigurationDialog()
        {
            FeatureSchemeAttributeBaseDialogViewModel dialogViewModel = null;

            if (m_dialogViewModels.ContainsKey(SelectedDataType.Value))
            {
                return m_dialogViewModels[SelectedDataType.Value];
            }

            switch (SelectedDataType.Value)
            {
                case FeatureAttributeType.Text:
                    dialogViewModel = new FeatureSchemeAttributeTextEditorViewModel(m_storedFeatureField);
                    break;

                case FeatureAttributeType.Number:
                case FeatureAttributeType.Float:
                case FeatureAttributeType.Integer:
                    dialogViewModel = new FeatureSchemeAttributeNumberEditorViewModel(m_storedFeatureField);
                    break;

                case FeatureAttributeType.DateTime:
                    dialogViewModel = new FeatureSchemeAttributeDateTimeEditorViewModel(m_storedFeatureField);
                    break;

                case FeatureAttributeType.Photo:
                    dialogViewModel = new FeatureSchemeAttributeImageEditorViewModel(m_storedFeatureField);
                    break;

                case FeatureAttributeType.List:
                    dialogViewModel = new FeatureSchemeAttributeListEditorViewModel(m_storedFeatureField);
                    break;

                case FeatureAttributeType.Color:
                    dialogViewModel = new FeatureSchemeAttributeColorEditorViewModel(m_storedFeatureField);
                    break;

                case FeatureAttributeType.Symbol:
                    dialogViewModel = new FeatureSchemeAttributeSymbolEditorViewModel(m_storedFeatureField);
                    break;

                case FeatureAttributeType.Auto:
                    // The automated editor also gets the layer's shape type.
                    dialogViewModel = new FeatureSchemeAttributeAutomatedEditorViewModel(m_storedFeatureField, (cast<IFeatureClass>.obj(m_featureClass)).ShapeType);
                    break;

                case FeatureAttributeType.Invalid:
                // Invalid and Video have no editor and throw; any other unlisted value throws
                // ArgumentOutOfRangeException.
                case FeatureAttributeType.Video:
                    throw new NotSupportedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }

            dialogViewModel.Init(null);
            m_dialogViewModels.Add(SelectedDataType.Value, dialogViewModel);
            return dialogViewModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the layer, an optional existing field, the animation mode and the attribute type
        /// from the bundle, then fills DataTypes and picks the starting type. Any exception is
        /// logged and leaves the screen partly initialised.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                string fieldIndex;
                // The layer index is either a plain index such as "3", or "3,1", meaning sublayer
                // 1 inside layer 3; only CAD drawing layers are resolved in the second form.
                if(!parameters.Data[BundleParameters.LAYER_INDEX].Contains(","))
                {
                    m_featureClassIndex = int.Parse(parameters.Data[BundleParameters.LAYER_INDEX]);
                    m_featureClass = (global::ALRINOR.Zeno.GeoDatabase.ITable)AppUtilities.GetFeatureLayer(m_featureClassIndex).FeatureClass;
                }
                else
                {
                    var layerSplit = parameters.Data[BundleParameters.LAYER_INDEX].Split(new[]{','});
                    m_featureClassIndex = int.Parse(layerSplit[0]);
                    int cadLayerIndex = int.Parse(layerSplit[1]);
                    var layer = AppUtilities.GetLayer(m_featureClassIndex);
                    var layerType = LayerSettingsFactory.GetLayerType(layer);
                    if (layerType == typeof (ICadDrawingLayer))
                    {
                        var mapLayer = LayerSettingsCadDrawingViewModel.GetAllLayersFromGroupLayer((ICadDrawingLayer)layer)[cadLayerIndex];
                        layerType = LayerSettingsFactory.GetLayerType(mapLayer);
                        var viewModel = LayerAttributes.MapLayerTypeToViewModel()[layerType];
                        m_featureClass = viewModel.GetLayerAttributesTable(mapLayer);
                    }
                }

                // The field index is optional; a missing, unparsable or out-of-range index leaves
                // m_storedFeatureField null, so the screen creates a new column.
                if (parameters.Data.TryGetValue(BundleParameters.FIELD_INDEX, out fieldIndex) && int.TryParse(fieldIndex, out m_fieldIndex))
                {
                    if (m_fieldIndex >= 0 && m_fieldIndex < m_featureClass.Fields.NumFields)
                    {
                        m_storedFeatureField = m_featureClass.Fields.GetField(m_fieldIndex);
                        Load();
                    }
                }

                int animationMode;
                // The fieldIndex string variable is reused here to hold the animation mode text.
                if (parameters.Data.TryGetValue(BundleParameters.ANIMATION_MODE, out fieldIndex) && int.TryParse(fieldIndex, out animationMode))
                {
                    ChangeAnimation = ((AnimationMode)animationMode);
                }

                // A database name can be changed only for a new column.
                IsDatabaseNameChangeable = m_storedFeatureField == null;
                FeatureAttributeType type = FeatureAttributeType.Invalid;

                if (m_storedFeatureField != null)
                {
                    type = AppUtilities.GetFeatureAttributeType(m_storedFeatureField);
                }
                else
                {
                    if (parameters.Data.ContainsKey(BundleParameters.ATTRIBUTE_TYPE))
                    {
                        type = (FeatureAttributeType)Enum.Parse(typeof(FeatureAttributeType), parameters.Data[BundleParameters.ATTRIBUTE_TYPE]);
                    }
                }
                
                DataTypesVisibility = ZenoVisibility.Visible;

				// A new column is offered the types supported for the requested type; an existing
				// column only the types it can be converted to.
				var types = m_storedFeatureField == null ? AppUtilities.GetSupportedTypes(type) : AppUtilities.GetConvertableTypes(m_storedFeatureField);

                if (types != null)
                {
                    DataTypes.AddRange(types.Select(item => new TypeSelectionItem<FeatureAttributeType>(item, AppUtilities.ToUIString(item))));
                    // The type list is hidden only when it offers no choice (one entry or none).
                    if (DataTypes.Count < 2)
                    {
                        DataTypesVisibility = ZenoVisibility.Invisible;
                    }

                    // only initialize Auto attribute when AutoFieldTypes is availale else use the specified type as default
                    var autoListItem = SelectedDataType = DataTypes.FirstOrDefault(item => item.Value == FeatureAttributeType.Auto);
                    if (autoListItem != null && ((FeatureSchemeAttributeAutomatedEditorViewModel) GetConfigurationDialog()).AutoFieldTypes.Count == 0)
                    {
                        // Auto is removed when the automated editor offers no automatic field
                        // types for this layer.
                        DataTypes.RemoveAll(item => item.Value == FeatureAttributeType.Auto);
                    }

                    // The final selection is the item matching the type from the field or bundle,
                    // or null when that type is not in the list.
                    SelectedDataType = DataTypes.FirstOrDefault(item => item.Value == type);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected virtual void Load()
        {
            // The alias is set before the name: the alias setter generates a name first, then the
            // stored name overwrites it and marks it typed.
            AliasName = m_storedFeatureField.AliasName;
            DatabaseName = m_storedFeatureField.Name;
            IsEditable = true;
            IsRequired = ((IField) m_storedFeatureField).IsRequired();

            var field2 = cast<IField2>.obj(m_storedFeatureField);
            if (field2 != null)
            {
                IsHeritable = field2.IsHeritable();
            }
            
            var autoField = cast<IAutoField>.obj(m_storedFeatureField);
            // The backing field is set directly, without a change notification; SelectedDataType
            // later sets the visibility again through the property.
            m_dataBehaviourVisibility = autoField == null ? ZenoVisibility.Invisible : ZenoVisibility.Visible;
        }

        /// <summary>
        /// Raises ViewModelFinished for any subscribers, with empty event args.
        /// </summary>
        protected virtual void OnViewModelFinished()
        {
            if (ViewModelFinished != null)
            {
                ViewModelFinished(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens the settings dialog for the selected type and makes it the one Save uses; errors
        /// are logged.
        /// </summary>
        private void ShowConfigureDataTypeDialog()
        {
            try
            {
                m_configurationDialog = GetConfigurationDialog();
                // Colour and symbol dialogs are not shown; they are only loaded and stay as the
                // dialog for Save.
                if (m_configurationDialog is FeatureSchemeAttributeColorEditorViewModel || m_configurationDialog is FeatureSchemeAttributeSymbolEditorViewModel)
                {
                    m_configurationDialog.Load();
                    return;
                }

                this.ShowDialogViewModel(m_configurationDialog);
                // After OK the dialog reference is cleared. Save then fetches the same cached
                // dialog again and saves it. After Cancel the reference is kept until another type
                // is selected, so the current settings are used as they stand.
                m_configurationDialog.OnClosed += result =>
                {
                    if (result == DialogViewResult.OK)
                    {
                        m_configurationDialog = null;
                    }
                    // else do nothing, the user may change the configuration
                };
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion
    }
}
