/*
 * Backs a dialog for choosing a coordinate system together with its geoid and datum
 * transformation, shown as a three-row list. Initial values arrive as serialized strings in the
 * navigation bundle. Each row opens a child view: the coordinate-system and transformation pickers
 * reply through the messenger, while the geoid and transformation-edit dialogs report back through
 * OnClosed callbacks. Every path ends in the SpatialReference and DatumTransformation setters,
 * which also refresh the row captions and the geoid dialog state. On OK the choice is validated,
 * the view closes, and the result is published as a notification message from a background task.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.SpatialReferences;
using System.Collections.ObjectModel;
using ALRINOR.Zeno.Framework;
using System.Globalization;
using SD = ALRINOR.Zeno.SurveyDevices;
using System.IO;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Implements IPageValidationEvents so a host can listen to OnError. The current choice lives
    /// in m_spatialRef and m_datumTrans. Only the Items setter raises a property change; the
    /// reference and transformation setters update the row items directly instead.
    /// </summary>
    class SpatialReferenceViewModel : MvxViewModel, IPageValidationEvents
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Geoid separations are shown with three decimals, so 12.3456 is displayed as 12.346
        /// before the unit abbreviation is appended.
        /// </summary>
        private const string c_strNumFormat = "F3";

        public event PageValidationEvents.OnErrorEventHandler OnError;

        /// <summary>
        /// Bundle keys used both by InitFromBundle and by the bundle built for the transformation
        /// picker. Both values are serialized strings, and an empty transformation string stands
        /// for no transformation.
        /// </summary>
        public const string Param_SpatialReference = "SpatialReference";
        public const string Param_DatumTransformation = "DatumTransformation";

        private string m_strTitle = Strings.CoordinateSystem;
        private IMvxMessenger m_messenger;
        /// <summary>
        /// Close stores the result here just before it starts the background SendMessage task,
        /// which copies it into the published message.
        /// </summary>
        private DialogViewResult m_dlgResult;
        /// <summary>
        /// Expected to be set before any row is tapped, because the dialog launchers and the geoid
        /// close handler read it directly.
        /// </summary>
        private ISpatialReference m_spatialRef;
        private IDatumTransformation m_datumTrans;
        private IScalarReference m_scalarRefMeter;
        /// <summary>
        /// One token is shared by both messenger subscriptions in OnItemClicked, so only the most
        /// recent subscription's token is kept. Each reply handler unsubscribes with this token.
        /// </summary>
        private MvxSubscriptionToken m_mvxSubToken;
        private IScalarReference m_scalarRefCurrentUnit;
        private ISpatialReferenceFactory m_spatialRefFactory;
        /// <summary>
        /// Created once and reused, so its Type, separation and dataset carry over between
        /// openings. The SpatialReference setter refreshes them for each new reference.
        /// </summary>
        private GeoidSelectionViewModel m_dlgGeoidSelection;
        private string m_strSpatialRefName;
        private string m_strSpatialRefDesc;
        private MvxCommand<SelectableListViewItem> m_cmdItemClicked;
        private MvxCommand<SelectableListViewItem> m_cmdSelectCoordSys;
        private ObservableCollection<SelectableListViewItem> m_lstItems;
        private ICommand m_cmdShowTrfEditDialog;
        private ICommand m_cmdShowGeoidSelDialog;
        private DatumTransformationEditViewModel m_dlgEditTransformation;
        private SelectableListViewItem m_itemGeoid;
        private SelectableListViewItem m_itemCoordSys;
        private SelectableListViewItem m_itemDatumTrf;
        private ICommand m_cmdOkBtnClicked;
        private ICommand m_cmdCancelBtnClicked;
        private ICommand m_cmdShowCoordSysInfo;

        /// <summary>
        /// Builds the rows in the order coordinate system, geoid, transformation, and attaches the
        /// geoid dialog's close handler once. A failure is logged, and any rows not yet built are
        /// left out of the list.
        /// </summary>
        public SpatialReferenceViewModel()
        {
            try
            {
                m_lstItems = new ObservableCollection<SelectableListViewItem>();

                m_dlgGeoidSelection = new GeoidSelectionViewModel();
                m_messenger = MvvmCross.Platform.Mvx.Resolve<IMvxMessenger>();
                m_dlgGeoidSelection.OnClosed += GeoidSelectionDialog_OnClosed;
                // Lengths are shown and entered in the user's configured unit. m_scalarRefMeter is
                // the other reference used when converting stored geoid separations to and from
                // that unit.
                UnitSettings unitSettings = ((UnitSettings)ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name));
                m_scalarRefCurrentUnit = unitSettings.UnitOfLength;
                IScalarReferenceFactory scalarRefFac = new ScalarReferenceFactoryClass();
                m_scalarRefMeter = scalarRefFac.GetScalarReferenceByType(101);

                m_spatialRefFactory = new SpatialReferenceFactoryClass();
                // Name and Description are filled in later by the SpatialReference setter. The
                // row's info button opens ShowInfoDialog.
                m_itemCoordSys = new SelectableListViewItem()
                {
                    IsButtonClickable = true,
                    IsButtonVisible = true,
                    RadioButtonVisibility = ZenoVisibility.Invisible,
                    ButtonClickCommand = ShowCoordinateSystemInfo,
                    Image = "Action_About_Light",
                };
                m_itemGeoid = new SelectableListViewItem()
                {
                    Name = Strings.GeoidModel,
                    Description = Strings.None,
                    IsButtonClickable = true,
                    IsButtonVisible = true,
                    RadioButtonVisibility = ZenoVisibility.Invisible,
                    ButtonClickCommand = SelectGeoidModel,
                    Image = "Menu_Points_Light",
                };
                m_itemDatumTrf = new SelectableListViewItem()
                {
                    Name = Strings.Transformation,
                    Description = Strings.None,
                    IsButtonClickable = true,
                    IsButtonVisible = true,
                    RadioButtonVisibility = ZenoVisibility.Invisible,
                    ButtonClickCommand = EditDatumTransformation,
                    Image = "Menu_Points_Light",
                };

                // The order only affects display, because OnItemClicked identifies rows by
                // reference rather than by index.
                m_lstItems.Add(m_itemCoordSys);
                m_lstItems.Add(m_itemGeoid);
                m_lstItems.Add(m_itemDatumTrf);
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        public ICommand ShowCoordinateSystemInfo
        {
            get
            {
                return m_cmdShowCoordSysInfo = m_cmdShowCoordSysInfo ?? new MvxCommand(ShowInfoDialog);
            }
        }

        public ISpatialReference SpatialReference
        {
            get { return m_spatialRef; }
            // Refreshes the row captions and the geoid dialog from the new reference. Geographic
            // systems are used directly and projected ones through their underlying geographic
            // system. Anything else is labelled unknown and gets no geoid.
            set 
            {
                try
                {
                    m_spatialRef = value;
                    // Reset first so that a transformation button hidden for an earlier
                    // WGS84-based choice reappears. It is hidden again below when the datum code
                    // matches.
                    m_itemDatumTrf.IsButtonVisible = true;
                    
                    m_itemCoordSys.Description = m_spatialRef.Name;

                    // Get the geographic coordinate system.
                    IGeographicCoordinateSystem geoSys = cast<IGeographicCoordinateSystem>.obj(m_spatialRef);
                    if (geoSys != null)
                    {
                        m_itemCoordSys.Name = Strings.InfoGeoCrdSystemShort;
                    }
                    else
                    {
                        IProjectedCoordinateSystem projSys = cast<IProjectedCoordinateSystem>.obj(m_spatialRef);
                        if (projSys != null)
                        {
                            m_itemCoordSys.Name = Strings.InfoPrjCrdSystemShort;
                            geoSys = projSys.GeographicCoordinateSystem;
                        }
                        else
                            m_itemCoordSys.Name = Strings.InfoUnkCrdSystemShort;
                    }
                    if (geoSys == null)
                    {
                        m_dlgGeoidSelection.Type = GeoidSelectionViewModel.GeoidType.None;
                    }
                    else
                    {
                        // Uses the datum code that the trailing comment names. Such systems get no
                        // transformation button, and OnItemClicked makes the same check before
                        // opening the transformation picker.
                        if (geoSys.Datum.Code == 6326) // dWGS84Code
                            m_itemDatumTrf.IsButtonVisible = false;

                        // Set the geoid setting for the UI.
                        IGeoid geoid = geoSys.Datum.Geoid;
                        if (geoid == null)
                        { // Does not have geoid.
                            m_dlgGeoidSelection.Type = GeoidSelectionViewModel.GeoidType.None;
                        }
                        else if (geoid.Type == alrinorGeoidModelType.alrinorGeoidModelTypeOffset)
                        { // Constant geoid.
                            m_dlgGeoidSelection.Type = GeoidSelectionViewModel.GeoidType.GeoidSeparation;
                            // The stored average separation is converted from m_scalarRefMeter
                            // into the display unit, and the dialog edits that converted value.
                            // GeoidSelectionDialog_OnClosed converts it back the other way.
                            double separation = m_scalarRefMeter.Convert(geoid.AverageGeoidSeparation, m_scalarRefCurrentUnit);
                            m_dlgGeoidSelection.GeoidSeparation = separation;

                            m_itemGeoid.Description = GetGeoidSeparationDisplayValue(separation);
                        }
                        else if (geoid.Type == alrinorGeoidModelType.alrinorGeoidModelTypeModel && geoid.GeoidModel != null)
                        { // Geoid with model.
                            // A model geoid counts as predefined when CoordUtil recognises it for
                            // this reference. Otherwise the full dataset path is kept for the
                            // dialog, and only its file name is shown in the row.
                            if (Zeno.Utilities.CoordUtil.HasPredefinedGeoid(m_spatialRef))
                            {
                                m_itemGeoid.Description = Strings.PredefinedGeoid;
                                m_dlgGeoidSelection.Type = GeoidSelectionViewModel.GeoidType.PredefinedModel;
                            }
                            else
                            {
                                m_dlgGeoidSelection.Type = GeoidSelectionViewModel.GeoidType.CustomModel;
                                m_dlgGeoidSelection.GeoidModelName = Path.GetFileName(geoid.GeoidModel.Dataset);
                                m_dlgGeoidSelection.Dataset = geoid.GeoidModel.Dataset;

                                m_itemGeoid.Description = m_dlgGeoidSelection.GeoidModelName;
                            }
                        }
                        else
                        {
                            // Any other geoid type, or a model type without a model object, is
                            // treated as having no geoid.
                            m_dlgGeoidSelection.Type = GeoidSelectionViewModel.GeoidType.None;
                        }
                    }
                }
                catch (System.Exception ex) { log.Error(ex); }
            }
        }

        public IDatumTransformation DatumTransformation
        {
            get { return m_datumTrans; }
            set 
            { 
                try
                {
                    m_datumTrans = value;

                    // Null shows the localized None caption; any other value shows the
                    // transformation's own name.
                    if (m_datumTrans == null)
                        m_itemDatumTrf.Description = Strings.None;
                    else
                        m_itemDatumTrf.Description = m_datumTrans.Name;

                } catch(System.Exception ex) { log.Error(ex); }
            }
        }

        public ICommand SelectGeoidModel
        {
            get
            {
                return m_cmdShowGeoidSelDialog = m_cmdShowGeoidSelDialog ?? new MvxCommand(ShowGeoidSelectionDialog);
            }
        }

        public ICommand EditDatumTransformation
        {
            get
            {
                return m_cmdShowTrfEditDialog = m_cmdShowTrfEditDialog ?? new MvxCommand(ShowTransformatonEditDialog);
            }
        }

        public ObservableCollection<SelectableListViewItem> Items
        {
            get { return m_lstItems; }
            set
            {
                this.m_lstItems = value;
                this.RaisePropertyChanged(() => Items);
            }
        }

        public ICommand ItemClicked
        {
            get {
                m_cmdItemClicked = m_cmdSelectCoordSys
                    ?? new MvxCommand<SelectableListViewItem>(OnItemClicked);

                return m_cmdItemClicked;
            }
        }
        public string AcceptButtonText
        {
            get { return Strings.Ok; }
        }
        public string CancelButtonText
        {
            get { return Strings.Cancel; }
        }
        public ICommand Apply
        {
            get { return m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(this.OnOkButtonClicked); }
        }
        public ICommand Cancel
        {
            get { return m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(this.OnCancelButtonClicked); }
        }

        /// <summary>
        /// Formats with the current UI culture, so the decimal separator follows the user's
        /// language. For example, 1.5 becomes 1.500 or 1,500, followed directly by the unit
        /// abbreviation.
        /// </summary>
        private string GetGeoidSeparationDisplayValue(double dGeoidSeparation)
        {
            return dGeoidSeparation.ToString(c_strNumFormat, CultureInfo.CurrentUICulture) + m_scalarRefCurrentUnit.Abbreviation;
        }


        /// <summary>
        /// Dispatches by comparing the tapped item with the three stored rows. An item that matches
        /// none of them does nothing.
        /// </summary>
        private void OnItemClicked(SelectableListViewItem item)
        {
            try
            {
                if (item == m_itemCoordSys)
                {

                    // Subscribes before showing the picker so its reply is not missed.
                    // OnSpatialReferenceSelected removes the subscription after the first reply.
                    m_mvxSubToken = MvvmCross.Platform.Mvx.Resolve<IMvxMessenger>().Subscribe<SpatialReferenceSelectedMessage>(OnSpatialReferenceSelected);
                    ShowViewModel<LastUsedCoordinateSystemDialogViewModel>();
                }
                else if (item == m_itemGeoid)
                {
                    ShowGeoidSelectionDialog();
                }
                else if (item == m_itemDatumTrf)
                {
                    IGeographicCoordinateSystem geoSys = null;
                    IProjectedCoordinateSystem projSys = cast<IProjectedCoordinateSystem>.obj(m_spatialRef);
                    if (projSys != null)
                    {
                        geoSys = projSys.GeographicCoordinateSystem;
                    }
                    else
                    {
                        geoSys = cast<IGeographicCoordinateSystem>.obj(m_spatialRef);
                    }

                    // No picker opens for WGS84-based systems. A reference that is neither
                    // geographic nor projected still goes on to the picker.
                    if (geoSys != null && geoSys.Datum.Code == 6326) // dWGS84Code
                    {
                        return;
                    }

                    IMvxBundle bundle = new MvxBundle();
                    string coordsys = "";
                    string datumtrans = "";
                    // The picker receives its state as strings in the bundle, the same form
                    // InitFromBundle reads. With no transformation, an empty string is sent.
                    coordsys = m_spatialRefFactory.SaveSpatialReferenceToString(m_spatialRef);
                    if (m_datumTrans != null)
                    {
                        datumtrans = m_spatialRefFactory.SaveDatumTransformationToString(m_datumTrans);
                    }
                    bundle.Data.Add(Param_SpatialReference, coordsys);
                    bundle.Data.Add(Param_DatumTransformation, datumtrans);

                    // Listens for every notification message. OnNotificationMessage ignores all
                    // but the transformation picker's close message and keeps listening until that
                    // message arrives.
                    m_mvxSubToken = MvvmCross.Platform.Mvx.Resolve<IMvxMessenger>().Subscribe<Zeno.AppCore.MvxNotificationMessage>(OnNotificationMessage);
                    ShowViewModel<DatumTransformationSelectionViewModel>(bundle);
                }
            }
            catch(System.Exception ex) { log.Error(ex); }
        }

        /// <summary>
        /// Handles the one-shot reply from the coordinate-system picker. The subscription is
        /// removed first, then the chosen reference is applied and stored in the factory's
        /// reference set. CoordSysSelected then adds a default geoid and transformation, running
        /// the setter a second time so the rows reflect the attached geoid.
        /// </summary>
        private void OnSpatialReferenceSelected(SpatialReferenceSelectedMessage obj)
        {
            MvvmCross.Platform.Mvx.Resolve<IMvxMessenger>().Unsubscribe<SpatialReferenceSelectedMessage>(m_mvxSubToken);
            SpatialReference = obj.SpatialReference;
            m_spatialRefFactory.GetSpatialReferenceSet("").SaveSpatialReference(SpatialReference);
            CoordSysSelected(SpatialReference);
        }

        private void GeoidSelectionDialog_OnClosed(DialogViewResult result)
        {
            try
            {
                // Writes the geoid dialog's choice back into the current datum only on OK. Geoid
                // assignment goes through the IVerticalDatum cast, and each case also updates the
                // row caption to match.
                if (result == DialogViewResult.OK)
                {
                    IDatum datum = m_spatialRef.Datum;
                    switch (m_dlgGeoidSelection.Type)
                    {
                        case GeoidSelectionViewModel.GeoidType.None: // No model, clear the geoid of the coordinate system.
                            ((IVerticalDatum)datum).Geoid = null;

                            m_itemGeoid.Description = Strings.None;
                            break;

                        case GeoidSelectionViewModel.GeoidType.PredefinedModel: // Use predefined model, clone it for the coordinate system.
                            // The WGS84 default geoid is cloned, so the datum is given a separate
                            // geoid object rather than the instance CoordUtil returns.
                            m_itemGeoid.Description = Strings.PredefinedGeoid;
                            ((IVerticalDatum)datum).Geoid = (IGeoid)Zeno.Utilities.CoordUtil.GetDefaultGeoid(Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84()).QueryInterface<IClone>().Clone();
                            break;

                        case GeoidSelectionViewModel.GeoidType.CustomModel: // Use custom model, create new model for the coordinate system.
                        case GeoidSelectionViewModel.GeoidType.GeoidSeparation: // use constant geoid, create new model for the coordinate system.
                            {
                                // Custom and constant cases share one path: a new model is
                                // attached, and a missing geoid is created first so the property
                                // accesses below have a target.
                                IGeoidModel model = new AlrinorGeoidModelClass();
                                if (datum.Geoid == null)
                                {
                                    ((IVerticalDatum)datum).Geoid = new GeoidClass();
                                }
                                datum.Geoid.GeoidModel = model;

                                if (m_dlgGeoidSelection.Type == GeoidSelectionViewModel.GeoidType.CustomModel)
                                {
                                    model.Dataset = m_dlgGeoidSelection.Dataset;
                                    datum.Geoid.Name = model.Name;
                                    m_itemGeoid.Description = model.Name;
                                }
                                else
                                {
                                    double separation = m_dlgGeoidSelection.GeoidSeparation;
                                    // The dialog value is in the display unit and is converted to
                                    // m_scalarRefMeter for storage, the reverse of the conversion
                                    // in the SpatialReference setter. The caption keeps the value
                                    // as entered.
                                    datum.Geoid.AverageGeoidSeparation = m_scalarRefCurrentUnit.Convert(separation, m_scalarRefMeter);
                                    m_itemGeoid.Description = GetGeoidSeparationDisplayValue(separation);
                                }
                            }
                            break;
                    }

                    // An existing transformation is switched to orthometric heights. Its target
                    // datum also takes the same geoid, but only when it already has one and its
                    // code is not 6326.
                    if (m_datumTrans != null)
                    {
                        m_datumTrans.HeightKind = alrinorHeightKind.alrinorHeightKindOrthometric;
                        if (m_datumTrans.Datum2.Geoid != null && m_datumTrans.Datum2.Code != 6326)
                        {
                            ((IVerticalDatum)m_datumTrans.Datum2).Geoid = datum.Geoid;
                        }
                    }
                }
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        /// <summary>
        /// Opens the transformation editor, creating it on first use so its OnClosed handler is
        /// attached only once. An existing transformation is passed as a clone, so m_datumTrans is
        /// replaced only when the editor closes with OK. With no transformation, the editor starts
        /// in create mode.
        /// </summary>
        private void ShowTransformatonEditDialog()
        {
            try
            {
                if (m_dlgEditTransformation == null)
                {
                    m_dlgEditTransformation = MvvmCross.Platform.Mvx.IocConstruct<DatumTransformationEditViewModel>();
                    m_dlgEditTransformation.OnClosed += (DialogViewResult result) =>
                    {
                        if (result == DialogViewResult.OK)
                        {
                            this.DatumTransformation = m_dlgEditTransformation.DatumTransformation;

                            // On OK, the edited transformation is saved in the set for the current
                            // datum and then made that set's default.
                            IDatumTransformationSet dtSet = new SpatialReferenceFactoryClass().GetDatumTransformationSet(this.SpatialReference.Datum);
                            dtSet.SaveDatumTransformation(m_datumTrans);
                            dtSet.SetDefaultDatumTransformation(m_datumTrans);
                        }
                    };
                }

                // Refreshed on every opening because the editor instance is reused.
                m_dlgEditTransformation.SpatialReference = m_spatialRef;  

                if (m_datumTrans != null)
                {
                    m_dlgEditTransformation.Title = Strings.EditTransformation;
                    m_dlgEditTransformation.IsCreatingTransformation = false;
                    m_dlgEditTransformation.DatumTransformation = (IDatumTransformation)m_datumTrans.QueryInterface<IClone>().Clone();
                }
                else
                {
                    m_dlgEditTransformation.Title = Strings.CreateTransformation;
                    m_dlgEditTransformation.IsCreatingTransformation = true;
                    m_dlgEditTransformation.DatumTransformation = null;
                }

                this.ShowDialogViewModel(m_dlgEditTransformation);
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        /// <summary>
        /// Reuses the single geoid dialog, whose state the SpatialReference setter prepared. The
        /// result arrives in GeoidSelectionDialog_OnClosed.
        /// </summary>
        private void ShowGeoidSelectionDialog()
        {
            try { this.ShowDialogViewModel(m_dlgGeoidSelection); }
            catch (System.Exception ex) { log.Error(ex); }
        }

        private void ShowInfoDialog()
        {
            try
            {
                // Builds a new info dialog each time, titled with the reference's name.
                CoordinateSystemInfoViewModel dialog = new CoordinateSystemInfoViewModel(m_spatialRef);
                dialog.Title = m_spatialRef.Name;
                this.ShowDialogViewModel(dialog);
            }
            catch(System.Exception ex) { log.Error(ex); }
        }

        private void ShowErrorMessage(string strMsg)
        {
            // OnError is raised only when a handler is attached.
            if (null != OnError)
                OnError(strMsg);
        }

        /// <summary>
        /// Prepares a newly picked reference. It resolves the geographic system the same way the
        /// setter does, and attaches a clone of CoordUtil's default geoid when the datum has none.
        /// It then applies the reference and a clone of its default transformation, or null when
        /// there is no default. Setting SpatialReference after the geoid is attached lets the geoid
        /// row show it.
        /// </summary>
        private void CoordSysSelected(ISpatialReference reference)
        {
            try
            {
                ISpatialReference spatialRef = reference;

                IGeographicCoordinateSystem geoSys = cast<IGeographicCoordinateSystem>.obj(spatialRef);
                if (geoSys == null)
                {
                    IProjectedCoordinateSystem projSys = cast<IProjectedCoordinateSystem>.obj(spatialRef);
                    if (projSys != null)
                    {
                        geoSys = projSys.GeographicCoordinateSystem;
                    }
                }
                IVerticalDatum vDatum = geoSys != null ? (IVerticalDatum)geoSys.Datum : null;
                if (vDatum != null && geoSys.Datum.Geoid == null)
                    vDatum.Geoid = (IGeoid)Zeno.Utilities.CoordUtil.GetDefaultGeoid(spatialRef).QueryInterface<IClone>().Clone();

                this.SpatialReference = spatialRef;

                IDatumTransformation datumTransformation = null;
                IDatumTransformation dtDefault = Zeno.Utilities.CoordUtil.GetDefaultDatumTransformation(spatialRef);
                if (dtDefault != null)
                    datumTransformation = (IDatumTransformation)dtDefault.QueryInterface<IClone>().Clone();
                this.DatumTransformation = datumTransformation;
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        #region Button

        private void OnOkButtonClicked()
        {
            // OK closes only when Validate passes. A false result leaves the view open, possibly
            // with a confirmation dialog on top.
            if (Validate())
                Close(DialogViewResult.OK);
        }

        private void OnCancelButtonClicked()
        {
            Close(DialogViewResult.Cancel);
        }
        #endregion

        /// <summary>
        /// The view is closed first and the result stored before the task starts, because
        /// SendMessage reads m_dlgResult. Publishing from a separate task keeps subscribers from
        /// being invoked inside this close call.
        /// </summary>
        private void Close(DialogViewResult result)
        {
            try
            {
                this.Close(this);
                m_dlgResult = result;

                new System.Threading.Tasks.Task(this.SendMessage).Start();
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        private void SendMessage()
        {
            try
            {
            Zeno.AppCore.MvxNotificationMessage message = new Zeno.AppCore.MvxNotificationMessage(this, Zeno.AppCore.MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed);
                // Receivers index into this array, so the order result, reference, transformation
                // matters. OnNotificationMessage reads the same layout from the picker's message:
                // result at index 0 and transformation at index 2.
                message.Parameters = new object[] { m_dlgResult, this.SpatialReference, this.DatumTransformation };
                m_messenger.Publish(message);
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        private void OnNotificationMessage(Zeno.AppCore.MvxNotificationMessage message)
        {
            try
            {
                // Only the transformation picker's close message ends the subscription. Other ids
                // are ignored, and listening continues.
                if (message.Id == Zeno.AppCore.MvxNotificationMessage.MessageId.SelectDatumTransformationViewClosed)
                {
                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<Zeno.AppCore.MvxNotificationMessage>(m_mvxSubToken);

                    object[] msgParameters = message.Parameters as object[];
                    if ((DialogViewResult)msgParameters[0] == DialogViewResult.OK)
                    {
                        // A value at index 2 that is not a transformation becomes null through the
                        // as cast. The result is made the default for the current datum but,
                        // unlike the edit-dialog path, is not saved to the set first.
                        DatumTransformation = msgParameters[2] as IDatumTransformation;
                        IDatumTransformationSet dtSet = new SpatialReferenceFactoryClass().GetDatumTransformationSet(this.SpatialReference.Datum);
                        dtSet.SetDefaultDatumTransformation(m_datumTrans);
                    }
                }
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        /// <summary>
        /// Returns true when the reference is WGS84-based, since such systems need no
        /// transformation, or when a transformation is present. Otherwise it opens a confirmation
        /// and returns false. Accepting that confirmation opens the transformation editor, and the
        /// user must press OK again afterwards. For example, a projected system on another datum
        /// with m_datumTrans null returns false. Any exception is logged, and the method returns
        /// true.
        /// </summary>
        private bool Validate()
        {
            try
            {
                bool bValid = true;
                // The WGS84 datum code is taken from CoordUtil's WGS84 system here, while the
                // other checks in this class compare against 6326 directly.
                int wgs84CodeDatum = Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84().Datum.Code;
                if (trycast<IGeographicCoordinateSystem>.obj(m_spatialRef))
                {
                    if (((IGeographicCoordinateSystem)m_spatialRef).Datum.Code == wgs84CodeDatum)
                    {
                        bValid = false;
                    }
                }
                else if (trycast<IProjectedCoordinateSystem>.obj(m_spatialRef))
                {
                    if (((IProjectedCoordinateSystem)m_spatialRef).GeographicCoordinateSystem.Datum.Code == wgs84CodeDatum)
                    {
                        bValid = false;
                    }
                }

                if (bValid && m_datumTrans == null)
                {
                    var dialog = new Zeno.AppCore.ConfirmationDialogViewModel();
                    dialog.Title = Strings.EditTransformation;
                    dialog.Message = Strings.MsgDatumTransformationRequired;
                    dialog.OnClosed += DialogProvideDatumTrans_OnClosed;
                    this.ShowDialogViewModel(dialog);

                    return false;
                }
            }
            catch (System.Exception ex) { log.Error(ex); }
            return true;
        }



        /// <summary>
        /// Accepting the confirmation from Validate opens the editor in create mode, because
        /// m_datumTrans is still null at that point.
        /// </summary>
        private void DialogProvideDatumTrans_OnClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    ShowTransformatonEditDialog();
                }
            }
            catch (System.Exception ex) { log.Error(ex); }
        }

        /// <summary>
        /// Restores the initial selection only when both bundle keys are present; if either key is
        /// missing, nothing is loaded. The reference is applied before the transformation. An empty
        /// transformation string yields null, which the setter shows as None.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            try
            {
                if (parameters.Data.ContainsKey(Param_SpatialReference)
                    && parameters.Data.ContainsKey(Param_DatumTransformation))
                {
                    ISpatialReferenceFactory fac = new SpatialReferenceFactoryClass();

                    // Load SpatialReference.
                    SpatialReference = fac.LoadSpatialReferenceFromString(parameters.Data[Param_SpatialReference]);

                    // Load DatumTransformation.
                    string strDatumTrans = parameters.Data[Param_DatumTransformation];
                    IDatumTransformation datumTransformation = null;
                    if (!string.IsNullOrEmpty(strDatumTrans))
                    {
                        datumTransformation = fac.LoadDatumTransformationFromString(parameters.Data[Param_DatumTransformation]);
                    }
                    DatumTransformation = datumTransformation;

                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
