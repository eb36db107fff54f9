/*
 * Lets the user name a new shapefile layer and choose its geometry type. The layer is created on
 * demand by OK, by Edit attributes or by Edit symbology, each of which first validates both names
 * and stops if no layer results. The alias drives the database name through the workspace's
 * GenerateTableName until the user types a database name of their own. Any later change of
 * database name or geometry type calls DeleteFeatureClass, so the next action builds the table
 * again. OK and Cancel both close the view and publish FeatureClassCreationViewClosed through the
 * messenger; only OK carries the layer.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Map;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Dialog that names and creates a new shapefile layer; the layer is created lazily and added
    /// to the map before OK so attributes and symbology can be edited, and is removed again, with
    /// its table, on cancel or on any name or type change.
    /// </summary>
    internal class FeatureClassCreationViewModel:MvxViewModel
    {
        /// <summary>
        /// Bundle keys read in InitFromBundle; the geometry type value must be the integer of a
        /// alrinorGeometryType.
        /// </summary>
        public const string PARAMETER_ALIASNAME = "AliasName";
        public const string PARAMETER_GEOMETRY_TYPE = "GeometryType";
        #region members

        private IMap m_map = null;
        private ILayer m_layer = null;
        private string m_strDbName = null;
        /// <summary>
        /// True only after a non-blank database name was set from outside the AliasName setter.
        /// While it is false, alias edits keep regenerating the database name.
        /// </summary>
        private bool m_manuallyTyped = false;
        private string m_strAliasName = null;
        /// <summary>
        /// Stays -1 until CreateFeatureClass places the layer. After that it is the layer's
        /// position in the map, and it is handed as a string to the attribute and symbology views.
        /// </summary>
        private int m_nLayerIndex = -1;
        private IMvxMessenger m_messenger = null;
        /// <summary>
        /// Non-null while this view owns a created table. ValidateDatabaseName skips its existence
        /// check in that state, so the view's own table is not reported as a clash.
        /// </summary>
        private IFeatureClass m_featureCls = null;
        private ListItem m_itemGeometryType;
        /// <summary>
        /// Both flags start true, so no error shows before the first validation.
        /// </summary>
        private bool m_bIsAliasNameValid = true;
        private bool m_bIsDatabaseNameValid = true;

        private MvxCommand m_cmdOkBtnClicked = null;
        private MvxCommand m_cmdEditttributes = null;
        private MvxCommand m_cmdEditSymbology = null;
        private MvxCommand m_cmdCancelBtnClicked = null;

        ObservableCollection<ListItem> m_lstGeoTypes = null;
        IFeatureWorkspace m_featureWksp = null;
        private string m_aliasNameValidationMessage = null;
        private string m_databaseNameValidationMessage = null;
        private OkCancelMenubarViewModel m_okCancelMenubarViewModel;
        #endregion

        #region constructors

        public FeatureClassCreationViewModel()
        {
            try
            {
                // Offers three choices, and the first one, Point, is selected by default.
                m_lstGeoTypes = new ObservableCollection<ListItem>();
                m_lstGeoTypes.Add(new ListItem { DisplayText = Strings.Point, Value = alrinorGeometryType.alrinorGeometryPoint });
                m_lstGeoTypes.Add(new ListItem { DisplayText = Strings.Polyline, Value = alrinorGeometryType.alrinorGeometryPolyline });
                m_lstGeoTypes.Add(new ListItem { DisplayText = Strings.Polygon, Value = alrinorGeometryType.alrinorGeometryPolygon });
                m_itemGeometryType = m_lstGeoTypes[0];

                IZenoMobileApplication zenoMobApp = (IZenoMobileApplication)ZenoApp.GetInstance();
                IWorkspaceFactory workspaceFactory = (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
                m_map = zenoMobApp.Map;

                // The messenger is resolved from the MvvmCross container and is only used to
                // publish the close notifications.
                m_messenger = Mvx.Resolve<IMvxMessenger>();

                // Reading Apply and Cancel here builds both commands, so the menubar runs the same
                // command objects as this view model.
                OkCancelMenubarViewModel = new OkCancelMenubarViewModel()
                {
                    Apply = Apply,
                    Cancel = Cancel,
                    AcceptButtonText = AcceptButtonText,
                    CancelButtonText = CancelButtonText
                };

                // Opens the active project folder as a shapefile workspace, last, so that the
                // map, messenger and menubar are set even if this throws; m_featureWksp then
                // stays null and later validation reports the name as invalid.
                m_featureWksp = (IFeatureWorkspace)workspaceFactory.OpenWorkspace(zenoMobApp.
                    Project.GetPath(ProjectPathType.Root), null);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        #endregion

        #region properties

        public String AliasNameValidationMessage
        {
            get { return m_aliasNameValidationMessage; }
            set
            {
                m_aliasNameValidationMessage = value;
                RaisePropertyChanged(() => AliasNameValidationMessage);
            }
        }

        public String DatabaseNameValidationMessage
        {
            get { return m_databaseNameValidationMessage; }
            set
            {
                m_databaseNameValidationMessage = value;
                RaisePropertyChanged(() => DatabaseNameValidationMessage);
            }
        }
        public string AliasNameTitle
        {
            get
            {
                return Strings.AttributeDefinitionName;
            }
        }
        /// <summary>
        /// Each change validates the alias at once. Unless the user typed a database name, the
        /// database name is then regenerated, and through its setter the name is validated and any
        /// created table is dropped.
        /// </summary>
        public string AliasName
        {
            get { return m_strAliasName; }
            set
            {
                m_strAliasName = value;
                RaisePropertyChanged(() => AliasName);
                ValidateAliasName();

                if (!m_manuallyTyped && m_featureWksp != null)
                {
                    // An empty alias clears the database name instead of asking the workspace to
                    // generate a table name from an empty string.
                    if (value == "")
                        DatabaseName = "";
                    else
                        DatabaseName = ((IWorkspaceValidator)m_featureWksp).GenerateTableName(value);

                    // The DatabaseName setter has just marked a non-blank generated name as typed.
                    // Resetting the flag here keeps the name derived from the alias for the next
                    // alias edit.
                    m_manuallyTyped = false;
                }
            }
        }

        public string DatabaseNameTitle
        {
            get
            {
                return Strings.AttributeDefinitionDatabaseName;
            }
        }

        /// <summary>
        /// Any non-blank value counts as typed by the user, so later alias edits stop overwriting
        /// it. Setting it to blank turns derivation back on. The created table is dropped because
        /// it was built under the old name.
        /// </summary>
        public string DatabaseName
        {
            get { return m_strDbName; }
            set
            {
                m_manuallyTyped = string.IsNullOrWhiteSpace(value) ? false : true;
                m_strDbName = value;
                ValidateDatabaseName();
                RaisePropertyChanged(() => DatabaseName);
                DeleteFeatureClass();
            }
        }

        public bool IsDatabaseNameValid
        {
            get { return m_bIsDatabaseNameValid; }
            set
            {
                m_bIsDatabaseNameValid = value;
                RaisePropertyChanged(() => IsDatabaseNameValid);
            }
        }

        public bool IsAliasNameValid
        {
            get { return m_bIsAliasNameValid; }
            set
            {
                m_bIsAliasNameValid = value;
                RaisePropertyChanged(() => IsAliasNameValid);
            }
        }

        /// <summary>
        /// Only checks that the alias is not empty. When the alias is valid, the old message is
        /// left as it was and only IsAliasNameValid changes.
        /// </summary>
        public bool ValidateAliasName()
        {
            IsAliasNameValid = !string.IsNullOrEmpty(AliasName);
            if (!IsAliasNameValid)
            {
                AliasNameValidationMessage = Strings.ValidationNameNotEmpty;
            }
            return IsAliasNameValid;
        }

        /// <summary>
        /// Runs two checks in order: the workspace's table-name syntax check, which fails when no
        /// workspace is open, and then, only while this view owns no table, whether a feature class
        /// of that name already opens. It returns true only if both pass, and errors outside the
        /// inner check are logged.
        /// </summary>
        public bool ValidateDatabaseName()
        {
            try
            {
                IsDatabaseNameValid = m_featureWksp != null ? ((IWorkspaceValidator)m_featureWksp).IsTableNameValid(DatabaseName) : false;
                if (!IsDatabaseNameValid)
                {
                    DatabaseNameValidationMessage = Strings.ValidationDatabaseNameNotValid;
                    return false;
                }
                if (m_featureCls == null)
                {
                    try
                    {
                        // A missing table may throw or return null here, and both outcomes count
                        // as the name being free.
                        if (m_featureWksp.OpenFeatureClass(DatabaseName) != null)
                        {
                            IsDatabaseNameValid = false;
                            DatabaseNameValidationMessage = Strings.ValidationDatabaseNameExists;
                            return false;
                        }
                    }
                    catch { }
                }
                IsDatabaseNameValid = true;
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return IsDatabaseNameValid;
        }

        public string AttributesTitle
        {
            get
            {
                return Strings.Attributes;
            }
        }

        public string SymbologyTitle
        {
            get
            {
                return Strings.Symbology;
            }
        }

        public string GeometryTypeTitle
        {
            get
            {
                return Strings.GeometryType;
            }
        }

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
        public ObservableCollection<ListItem> GeometryTypes
        {
            get { return m_lstGeoTypes; }
            set
            {
                m_lstGeoTypes = value;
                RaisePropertyChanged(() => GeometryTypes);
            }
        }

        /// <summary>
        /// Drops any created table before switching, because that table was built with the previous
        /// geometry type.
        /// </summary>
        public ListItem SelectedType
        {
            get { return m_itemGeometryType; }
            set
            {
                DeleteFeatureClass();
                m_itemGeometryType = value;
                RaisePropertyChanged(() => SelectedType);
            }
        }

        public ICommand EditAttributes
        {
            get
            {
                m_cmdEditttributes = m_cmdEditttributes ??
                      new MvxCommand(ShowEditAttributesDialog);
                return m_cmdEditttributes;
            }
        }

        public ICommand EditSymbology
        {
            get
            {
                m_cmdEditSymbology = m_cmdEditSymbology ??
                      new MvxCommand(ShowEditSymbologyDialog);
                return m_cmdEditSymbology;
            }
        }

        public OkCancelMenubarViewModel OkCancelMenubarViewModel
        {
            get { return m_okCancelMenubarViewModel; }
            set
            {
                m_okCancelMenubarViewModel = value;
                RaisePropertyChanged(() => OkCancelMenubarViewModel);
            }
        }

        public ICommand Apply
        {
            get
            {
                m_cmdOkBtnClicked = m_cmdOkBtnClicked ??
                      new MvxCommand(OnOkButtonClicked);
                return m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ??
                      new MvxCommand(OnCancelButtonClicked);
                return m_cmdCancelBtnClicked;
            }
        }
        #endregion

        #region methods
       

        /// <summary>
        /// After closing, the created layer stays in the map and is handed to listeners in the
        /// message.
        /// </summary>
        protected virtual void OnOkButtonClicked()
        {
            try
            {
                if (!CheckFeatureClassNames())
                    return;
                if(m_featureCls == null)
                    CreateFeatureClass();
                // A layer that could not be created keeps the dialog open.
                if (m_layer == null)
                    return;
                Close(this);
                // On OK, Parameters is an array of the result followed by the layer.
                m_messenger.Publish(new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.FeatureClassCreationViewClosed) { Parameters = new object[] { DialogViewResult.OK, m_layer } });
            }
            catch (System.Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Drops the layer and its table before closing. Here Parameters is the result value
        /// itself, not an array, so subscribers must handle both shapes.
        /// </summary>
        protected virtual void OnCancelButtonClicked()
        {
            DeleteFeatureClass();
            Close(this);
            m_messenger.Publish(new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.FeatureClassCreationViewClosed) { Parameters = DialogViewResult.Cancel });

        }

        /// <summary>
        /// The map layer is removed and the created table deleted from the workspace, so a later
        /// existence check does not find this dialog's own table.
        /// </summary>
        private void DeleteFeatureClass()
        {
            try
            {
                if (m_layer != null)
                {
                    // The layer is removed from the map before its dataset is deleted.
                    m_map.RemoveLayer(m_layer);
                }
                if (m_featureCls != null)
                {
                    ((IDataset)m_featureCls).Delete();
                }
                // These resets lie inside the try block. If RemoveLayer or Delete throws, both
                // fields keep their old values.
                m_layer = null;
                m_featureCls = null;
            }
            catch (System.Exception e)
            {
                log.Error(e);
            }
        }
        /// <summary>
        /// Edits the fields of the real table before OK. The creation is the same as in OK, so a
        /// later OK reuses this table instead of building a new one.
        /// </summary>
        private void ShowEditAttributesDialog()
        {
            try
            {
                if (!CheckFeatureClassNames())
                    return;
                if (m_featureCls == null)
                    CreateFeatureClass();
                if (m_layer == null)
                    return;

                LayerAttributes.ShowLayerAttributesViewForLayer(m_layer, m_nLayerIndex.ToString());
            }
            catch (System.Exception e)
            {
                log.Error(e);
            }
        }
        private void ShowEditSymbologyDialog()
        {
            try
            {
                if (!CheckFeatureClassNames())
                    return;
                if (m_featureCls == null)
                    CreateFeatureClass();
                if (m_layer == null)
                    return;
                var bundle = new MvxBundle();
                // The symbology view finds the layer by its map position, which is passed as a
                // string under the "Index" key.
                bundle.Data.Add("Index", m_nLayerIndex.ToString());
                ShowViewModel<EditSymbologyFeatureLayerViewModel>(bundle);
            }
            catch (System.Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Builds a Picture hyperlink field plus one automatic field by type: Accuracy for points,
        /// Length for lines, Area for polygons. Errors are logged and shown; a table that cannot be
        /// created leaves m_featureCls and m_layer null.
        /// </summary>
        private void CreateFeatureClass()
        {
            try
            {
                IGeometryDefinition geoDef = new GeometryDefinitionClass();
                // The geometry type comes from the selected list item and the spatial reference
                // from the current project.
                geoDef.GeometryType = (alrinorGeometryType)(m_itemGeometryType.Value);
                geoDef.SpatialReference = ((IZenoMobileApplication)ZenoApp.GetInstance()).
                    Project.SpatialReference;

                IFields fields = new FieldsClass();
                //Picture Filed
                IField Field = new FieldClass();
                Field.Name = "Picture";
                Field.AliasName = Strings.Picture;
                Field.Type = alrinorFieldType.alrinorFieldTypeHyperLink;
                IContentDomain Domain = new ContentDomainClass();
                Domain.Type = alrinorContentDomainType.alrinorContentTypeImage;
                Field.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)Domain;
                fields.AddField(Field);

                // Any type other than these three leaves only the Picture field.
                switch ((alrinorGeometryType)(m_itemGeometryType.Value))
                {
                    case alrinorGeometryType.alrinorGeometryPoint:
                        IAutoAccuracyField autofield = new AutoAccuracyFieldClass();
                        autofield.AccuracyType = alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D;
                        Field = (IField)autofield;
                        Field.Name = "Accuracy";
                        Field.AliasName = Strings.AutoFieldAccuracy;
                        fields.AddField(Field);
                        break;
                    case alrinorGeometryType.alrinorGeometryPolyline:
                        IAutoShapeLengthField autoLengthfield = new AutoShapeLengthFieldClass();
                        Field = (IField)autoLengthfield;
                        Field.Name = "Length";
                        Field.AliasName = Strings.AutoFieldShapeLength;
                        fields.AddField(Field);
                        break;
                    case alrinorGeometryType.alrinorGeometryPolygon:
                        IAutoShapeAreaField autoAreafield = new AutoShapeAreaFieldClass();
                        Field = (IField)autoAreafield;
                        Field.Name = "Area";
                        Field.AliasName = Strings.AutoFieldShapeArea;
                        fields.AddField(Field);
                        break;
                }

                // The table is named after the database name, and the alias becomes only the
                // layer's display name.
                m_featureCls = m_featureWksp.CreateFeatureClass(m_strDbName, geoDef, fields);

                m_layer = (global::ALRINOR.Zeno.Map.ILayer)new ShapefileLayerClass();
                ((IFeatureLayer)m_layer).FeatureClass = m_featureCls;
                m_layer.Name = m_strAliasName;
                // The insert position comes from the current layer layout and the new shape type.
                // A position inside 0..NumLayers-1 inserts the layer there. Anything else appends
                // it: with 3 layers and a returned index of 3 or -1, the layer is added and
                // m_nLayerIndex becomes 2.
                int[,] positions = AppUtilities.GetFeatureLayerPositions(m_map);
                m_nLayerIndex = AppUtilities.GetFeatureLayerInsertIndex(m_featureCls.ShapeType, positions);
                if (m_nLayerIndex >= 0 && m_nLayerIndex < m_map.NumLayers)
                {
                    m_map.InsertLayer(m_nLayerIndex, m_layer);
                }
                else
                {
                    m_map.AddLayer(m_layer);
                    m_nLayerIndex = m_map.NumLayers - 1;
                }
            }
            catch (System.Exception e)
            {
                log.Error(e);
                NotificationManager.GetInstance().ShowLong(Strings.AddDataFailed);
            }
        }

        /// <summary>
        /// The database name is validated only when the alias passes, so its message is not
        /// refreshed while the alias is empty.
        /// </summary>
        private bool CheckFeatureClassNames()
        {
            if (!ValidateAliasName())
                return false;
            if (!ValidateDatabaseName())
                return false;
            return true;
        }
        /// <summary>
        /// Sets the names through the fields, so no validation, notification or name generation
        /// runs. The database name starts as the alias text itself, and m_manuallyTyped stays
        /// false, so the first alias edit regenerates it.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
            try
            {
                if (parameters != null)
                {
                    // A missing alias key gives an empty alias and an empty database name.
                    m_strAliasName = parameters.Data.ContainsKey(PARAMETER_ALIASNAME) ? parameters.Data[PARAMETER_ALIASNAME] : "";
                    m_strDbName = m_strAliasName;

                    if (parameters.Data.ContainsKey(PARAMETER_GEOMETRY_TYPE))
                    {
                        // A value that is not an integer throws, and the error is logged after the
                        // alias and database name have already been set. A number that matches no
                        // listed type leaves the default type selected.
                        alrinorGeometryType parameterType = (alrinorGeometryType)int.Parse(parameters.Data[PARAMETER_GEOMETRY_TYPE]);
                        foreach (ListItem item in m_lstGeoTypes)
                        {
                            if (parameterType == (alrinorGeometryType)item.Value)
                            {
                                // This goes through the property, so DeleteFeatureClass also runs;
                                // at this point there is normally no table to drop.
                                SelectedType = item;
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                log.Error(e);
            }
        }
        #endregion

        #region "Logs"

        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
