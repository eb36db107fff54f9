/*
 * Drives a dialog for choosing, creating, editing and deleting the datum transformation used with
 * a spatial reference. Assigning SpatialReference decides whether any transformation applies and
 * fills Items from the factory's transformation set for that datum. Two click modes share the item
 * list: normal clicks make an item active and the current transformation, and after SelectItems
 * starts a multi-selection, clicks toggle items for deletion. Create, edit and delete dialogs
 * write their results back to the factory's transformation set. Closing validates the choice, then
 * publishes the result, spatial reference and transformation through the messenger on a background
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Implements page validation and multi-selection so the hosting view can report errors and
    /// switch into selection mode.
    /// </summary>
    internal class DatumTransformationSelectionViewModel : MvxViewModel, IPageValidationEvents, IMultiSelectionViewModel, IMultiSelectionViewModelEvents
    {
        private MvxCommand m_cmdClearSelection;
        private MvxCommand m_cmdDelSelection;
        /// <summary>
        /// True between SelectDataItems and ClearDataSelection; while set, clicks toggle selection
        /// instead of changing the active item.
        /// </summary>
        private bool m_bSelectionStarted;
        private ObservableCollection<TransformationItem> m_lstTransItems;
        /// <summary>
        /// Items picked for deletion in multi-selection mode; OnSelectionChanged reports its count.
        /// </summary>
        private List<TransformationItem> m_lstSelectedItems;
        private ISpatialReference m_spatialRef;
        private ISpatialReferenceFactory m_spatialRefFactory;
        private IDatumTransformation m_datumTrans;
        private MvxCommand<TransformationItem> m_cmdSelectItems;
        private DatumTransformationEditViewModel m_dlgEditTransformation;
        private DatumTransformationEditViewModel m_dlgCreateTransformation;
        private MvxCommand<TransformationItem> m_cmdSelectTransformation;
        private TransformationItem m_activeItem;
        private MvxCommand m_cmdAddTransformation;
        private MvxCommand m_cmdEditTrans;
        private IDialogViewModel m_dlgConfirmDelete;
        private string m_strTitle = Strings.Transformation;
        /// <summary>
        /// False when the spatial reference already uses the WGS84 datum; every selection method
        /// then ignores clicks.
        /// </summary>
        private bool m_bIsTransformationPossible;
        private ICommand m_cmdOkBtnClicked;
        private ICommand m_cmdCancelBtnClicked;
        private DialogViewResult m_dlgResult;
        private IMvxMessenger m_messenger;
        /// <summary>
        /// Bundle keys read by InitFromBundle; both must be present for anything to load.
        /// </summary>
        public const string Param_SpatialReference = "SpatialReference";
        public const string Param_DatumTransformation = "DatumTransformation";
        /// <summary>
        /// Datum code of WGS84, read once in the constructor and compared against the datum of each
        /// assigned spatial reference.
        /// </summary>
        int m_nDatumCodeWgs84;

        /// <summary>
        /// List entry whose side button is bound, through GetItem, to the EditTransformation
        /// command.
        /// </summary>
        internal class TransformationItem : CoordinateSystemItem
        {
            #region Public properties
            /// <summary>
            /// Stored in the base class field m_cmdShowProperties, so the side button runs whatever
            /// command is assigned here.
            /// </summary>
            public override System.Windows.Input.ICommand ButtonClickCommand
            {
                get { return m_cmdShowProperties; }
                set { m_cmdShowProperties = value; }
            }
            #endregion
        }

        public DatumTransformationSelectionViewModel()
        {
            // Any failure is only logged, which can leave the lists, factory or messenger null for
            // the later members that use them.
            try
            {
                m_nDatumCodeWgs84 = CoordUtil.GetGeographicCoordinateSystemForWGS84().Datum.Code;
                m_lstSelectedItems = new List<TransformationItem>();
                m_lstTransItems = new ObservableCollection<TransformationItem>();
                m_spatialRefFactory = new SpatialReferenceFactoryClass();
                m_messenger = Mvx.Resolve<IMvxMessenger>();
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        #region Public properties
        public String AcceptButtonText
        {
            get
            {
                return Strings.Ok;
            }
        }

        public String CancelButtonText
        {
            get
            {
                return Strings.Cancel;
            }
        }

        /// <summary>
        /// Replacing the collection raises a change notification so bound views rebind to the new
        /// instance.
        /// </summary>
        public ObservableCollection<TransformationItem> Items
        {
            get
            {
                return m_lstTransItems;
            }
            set
            {
                m_lstTransItems = value;
                RaisePropertyChanged<ObservableCollection<TransformationItem>>(() => Items);
            }
        }
        /// <summary>
        /// A reference that is neither geographic nor projected keeps m_bIsTransformationPossible
        /// true and loads transformations for its datum.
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
                    m_spatialRef = value;
                    m_bIsTransformationPossible = true;
                    // A projected system is checked through its underlying geographic system, so
                    // both kinds compare the same datum code.
                    if (trycast<IGeographicCoordinateSystem>.obj(m_spatialRef))
                    {
                        if (((IGeographicCoordinateSystem)m_spatialRef).Datum.Code == m_nDatumCodeWgs84)
                            m_bIsTransformationPossible = false;
                    }
                    else if (trycast<IProjectedCoordinateSystem>.obj(m_spatialRef))
                    {
                        if (((IProjectedCoordinateSystem)m_spatialRef).GeographicCoordinateSystem.Datum.Code == m_nDatumCodeWgs84)
                            m_bIsTransformationPossible = false;

                    }
                    // On success the first loaded transformation becomes the default through the
                    // DatumTransformation setter, which also activates its item.
                    if (m_bIsTransformationPossible)
                    {
                        LoadTransformations();

                        if (m_lstTransItems.Count > 0)
                            DatumTransformation = m_lstTransItems[0].Value as IDatumTransformation;

                    }
                    else
                    {
                        // The single "None" item is activated directly, because
                        // SelectTransformationItem returns early whenever no transformation is
                        // possible.
                        m_lstTransItems.Clear();

                        TransformationItem itemCoordSys = new TransformationItem()
                        {
                            Name = Strings.None,
                            ImageVisibility = ZenoVisibility.Gone,
                            IsButtonVisible = false,
                            IsButtonClickable = false
                        };
                        m_lstTransItems.Add(itemCoordSys);
                        itemCoordSys.IsActive = true;
                        m_activeItem = itemCoordSys;

                    }

                }
                catch (Exception exc)
                {
                    log.Error(exc);
                }

            }
        }
        /// <summary>
        /// The setter only stores the flag; it neither reloads nor clears the list.
        /// </summary>
        public bool IsTransformationPossible
        {
            get
            {
                return m_bIsTransformationPossible;
            }
            set
            {
                m_bIsTransformationPossible = value;
            }
        }

        /// <summary>
        /// Null is stored but leaves the active item and list unchanged.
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
                    m_datumTrans = value;
                    if (m_datumTrans != null)
                    {
                        bool bFound = false;
                        // Items are matched by name, and the matched item's Value is replaced with
                        // the given object. For example, a transformation loaded from a bundle
                        // string replaces the enumerated object of the same name.
                        foreach (TransformationItem item in m_lstTransItems)
                        {
                            if (item.Name == m_datumTrans.Name)
                            {
                                bFound = true;
                                item.Value = m_datumTrans;
                                SelectTransformationItem(item);
                                break;
                            }
                        }
                        // An unknown transformation is appended as a new item, then made active
                        // like any other.
                        if (!bFound)
                        {
                            TransformationItem item = GetItem(m_datumTrans);
                            m_lstTransItems.Add(item);
                            SelectTransformationItem(item);
                        }

                    }
                }
                catch (Exception exc)
                {
                    log.Error(exc);
                }

            }
        }

        /// <summary>
        /// The selection commands below are built once on first read and cached, so bindings always
        /// get the same command instance.
        /// </summary>
        public ICommand SelectTransformation
        {
            get
            {
                m_cmdSelectTransformation = m_cmdSelectTransformation ?? new MvxCommand<TransformationItem>(SelectTransformationItem);
                return m_cmdSelectTransformation;
            }
        }

        public ICommand AddTransformation
        {
            get
            {
                m_cmdAddTransformation = m_cmdAddTransformation ?? new MvxCommand(AddDatumTransformation);
                return m_cmdAddTransformation;
            }
        }

        public ICommand EditTransformation
        {
            get
            {
                m_cmdEditTrans = m_cmdEditTrans ?? new MvxCommand(EditDatumTransformation);
                return m_cmdEditTrans;
            }
        }

        #endregion Public properties

        #region Buttons
        public ICommand Apply
        {
            get
            {
                return m_cmdOkBtnClicked ?? (m_cmdOkBtnClicked = new MvxCommand(OnOkButtonClicked));
            }
        }

        public ICommand Cancel
        {
            get
            {
                return m_cmdCancelBtnClicked ?? (m_cmdCancelBtnClicked = new MvxCommand(OnCancelButtonClicked));
            }
        }
        #endregion

        /// <summary>
        /// A new edit dialog is built on every call, so each create starts with an empty form for
        /// the current spatial reference.
        /// </summary>
        private void AddDatumTransformation()
        {
            try
            {
                m_dlgCreateTransformation = Mvx.IocConstruct<DatumTransformationEditViewModel>();

                m_dlgCreateTransformation.Title = Strings.CreateTransformation;
                m_dlgCreateTransformation.OnClosed += OnAddTransformationDialogClosed;
                m_dlgCreateTransformation.SpatialReference = m_spatialRef;

                this.ShowDialogViewModel(m_dlgCreateTransformation);
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        /// <summary>
        /// The edit dialog is built once and reused; its handler is attached only at construction,
        /// so it is not subscribed twice.
        /// </summary>
        private void EditDatumTransformation()
        {
            try
            {
                if (m_dlgEditTransformation == null)
                {
                    m_dlgEditTransformation = Mvx.IocConstruct<DatumTransformationEditViewModel>();
                    m_dlgEditTransformation.Title = Strings.EditTransformation;
                    m_dlgEditTransformation.IsCreatingTransformation = false;
                    m_dlgEditTransformation.OnClosed += OnEditTransformationDialogClosed;
                }
                // The dialog works on a clone, so cancelling leaves the stored transformation and
                // the active item untouched.
                m_dlgEditTransformation.DatumTransformation = (IDatumTransformation)(((IClone)m_datumTrans).Clone());
                this.ShowDialogViewModel(m_dlgEditTransformation);

            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        private void OnEditTransformationDialogClosed(DialogViewResult result)
        {

            try
            {

                // On OK the edited copy replaces the current transformation, is saved to the set
                // for the reference's datum, and becomes the active item's value.
                if (result == DialogViewResult.OK)
                {
                    m_datumTrans = m_dlgEditTransformation.DatumTransformation;
                    // Relies on m_activeItem being non-null, which the preceding edit implies,
                    // since the edit button is shown only on the active item.
                    m_spatialRefFactory.GetDatumTransformationSet(m_spatialRef.Datum).SaveDatumTransformation(m_datumTrans);
                    m_activeItem.Value = m_datumTrans;
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        private void OnAddTransformationDialogClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    m_datumTrans = m_dlgCreateTransformation.DatumTransformation;

                    // A newly created transformation is both saved and made the default for this
                    // datum before it is listed.
                    IDatumTransformationSet transSet = m_spatialRefFactory.GetDatumTransformationSet(m_spatialRef.Datum);
                    transSet.SaveDatumTransformation(m_datumTrans);
                    transSet.SetDefaultDatumTransformation(m_datumTrans);

                    m_lstTransItems.Add(GetItem(m_datumTrans));
                    // The new item is last in the list, so this index selects it, making it active
                    // unless a multi-selection is running.
                    SelectTransformationItem(m_lstTransItems[m_lstTransItems.Count - 1]);
                }

            }
            catch (Exception exc)
            {
                log.Error(exc);
            }

        }
        private void FireOnSelectionChangedEvent()
        {
            if (OnSelectionChanged != null)
                OnSelectionChanged(m_lstSelectedItems.Count);
        }

        /// <summary>
        /// Serves both click modes, chosen by m_bSelectionStarted, and is also how setters and
        /// dialogs activate an item.
        /// </summary>
        private void SelectTransformationItem(TransformationItem itemCoordSys)
        {
            try
            {
                // With selection running but no transformation possible, control falls to the else
                // branch, which then returns without changes.
                if (m_bSelectionStarted && m_bIsTransformationPossible)
                {
                    if (itemCoordSys.IsSelected)
                    {
                        itemCoordSys.IsSelected = false;
                        m_lstSelectedItems.Remove(itemCoordSys);
                    }
                    else if (itemCoordSys.IsLocked || itemCoordSys.IsActive)
                    {
                        return;
                    }
                    else
                    {
                        itemCoordSys.IsSelected = true;
                        m_lstSelectedItems.Add(itemCoordSys);
                    }

                    FireOnSelectionChangedEvent();
                }
                else
                {
                    try
                    {
                        if (!m_bIsTransformationPossible)
                            return;

                        // Only the active item shows its edit button, so the previous one hides
                        // its button before the new one shows its own.
                        if (m_activeItem != null)
                        {
                            m_activeItem.IsActive = false;
                            m_activeItem.IsButtonVisible = false;
                            m_activeItem.IsButtonClickable = false;
                        }

                        itemCoordSys.IsActive = true;
                        m_activeItem = itemCoordSys;
                        m_activeItem.IsButtonVisible = true;
                        m_activeItem.IsButtonClickable = true;

                        // Activating an item also makes its value the current transformation
                        // returned by DatumTransformation.
                        m_datumTrans = (IDatumTransformation)itemCoordSys.Value;
                        m_lstSelectedItems.Clear();
                    }
                    catch (Exception exc)
                    {
                        log.Error(exc);
                    }
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        /// <summary>
        /// Entry point of multi-selection: the first long-pressed item starts the mode and raises
        /// OnSelectionStarted before the count event.
        /// </summary>
        private void SelectDataItems(TransformationItem itemData)
        {
            try
            {
                // The active item can't start a selection, matching the rule in
                // SelectTransformationItem.
                if (!m_bIsTransformationPossible || itemData.IsActive)
                    return;

                // A repeated start empties the list, so only this item is counted afterwards.
                if (m_bSelectionStarted)
                {
                    m_lstSelectedItems.Clear();
                }
                m_bSelectionStarted = true;
                itemData.IsSelected = true;
                m_lstSelectedItems.Add(itemData);
                if (OnSelectionStarted != null)
                    OnSelectionStarted();
                FireOnSelectionChangedEvent();
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        #region IMultiSelectionViewModel
        public ICommand ClearSelection
        {
            get
            {
                m_cmdClearSelection = m_cmdClearSelection ?? new MvxCommand(ClearDataSelection);
                return m_cmdClearSelection;
            }
        }

        public ICommand DeleteSelection
        {
            get
            {
                m_cmdDelSelection = m_cmdDelSelection ?? new MvxCommand(DeleteData);
                return m_cmdDelSelection;
            }
        }
        public ICommand SelectItems
        {
            get
            {
                m_cmdSelectItems = m_cmdSelectItems ?? new MvxCommand<TransformationItem>(SelectDataItems);
                return m_cmdSelectItems;
            }
        }

        /// <summary>
        /// Sharing is not offered for transformations, so no command is exposed.
        /// </summary>
        public ICommand ShareSelection
        {
            get { return null; }
        }

        #endregion

        #region IMultiSelectionViewModelEvents

        public event MultiSelectionViewModelEvents.OnSelectionStartedEventHandler OnSelectionStarted;

        public event MultiSelectionViewModelEvents.OnSelectionChangedEventHandler OnSelectionChanged;
        #endregion
        /// <summary>
        /// The confirmation dialog is created and subscribed once; later deletes show the same
        /// instance again.
        /// </summary>
        private void DeleteData()
        {
            try
            {
                if (m_dlgConfirmDelete == null)
                {
                    m_dlgConfirmDelete = new ConfirmationDialogViewModel();
                    m_dlgConfirmDelete.Title = Strings.DeleteTransformation;
                    m_dlgConfirmDelete.Message = Strings.ConfirmDeleteTransformation;
                    ((IDialogEvents)m_dlgConfirmDelete).OnClosed += DlgConfirmDelete_OnClosed;
                }
                this.ShowDialogViewModel((MvxViewModel)m_dlgConfirmDelete);
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        /// <summary>
        /// Deletion happens only after the user confirms with OK; cancelling keeps both the
        /// selection and the stored transformations.
        /// </summary>
        private void DlgConfirmDelete_OnClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    IDatumTransformationSet transSet = m_spatialRefFactory.GetDatumTransformationSet(m_spatialRef.Datum);
                    // Each selected item that isn't active is deleted from the datum's set and
                    // removed from the list. Example: with items A (active), B and C, and B and C
                    // selected, only A stays.
                    foreach (TransformationItem itemCoordSys in m_lstSelectedItems)
                    {
                        if (!itemCoordSys.IsActive)
                        {
                            transSet.DeleteDatumTransformation((IDatumTransformation)itemCoordSys.Value);
                            m_lstTransItems.Remove(itemCoordSys);
                        }
                    }
                    // Ends selection mode and reports a count of zero to listeners.
                    ClearDataSelection();
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        /// <summary>
        /// Clears the list first, then adds one item per transformation the enumerator yields until
        /// Next returns null. A failure part way leaves a partial list.
        /// </summary>
        private void LoadTransformations()
        {
            try
            {
                m_lstTransItems.Clear();
                IEnumDatumTransformation transEnum = m_spatialRefFactory.GetDatumTransformationSet(m_spatialRef.Datum).GetDatumTransformations();
                IDatumTransformation trans = null;
                while ((trans = transEnum.Next()) != null)
                {
                    m_lstTransItems.Add(GetItem(trans));
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        /// <summary>
        /// Items start with the edit button hidden but clickable; SelectTransformationItem shows
        /// the button only on the active item.
        /// </summary>
        TransformationItem GetItem(IDatumTransformation datumTransformation)
        {
            return new TransformationItem()
            {
                Name = datumTransformation.Name,
                Value = datumTransformation,
                ImageVisibility = ZenoVisibility.Gone,
                IsButtonVisible = false,
                IsButtonClickable = true,
                PropertyImage = "Menu_Points_Light",
                ButtonClickCommand = this.EditTransformation
            };
        }
        /// <summary>
        /// Resets the IsSelected flag of each listed item before emptying the list, so no stale
        /// highlight stays in the view.
        /// </summary>
        protected void ClearDataSelection()
        {
            try
            {

                m_bSelectionStarted = false;
                foreach (TransformationItem crditem in m_lstSelectedItems)
                {
                    crditem.IsSelected = false;
                }
                m_lstSelectedItems.Clear();
                FireOnSelectionChangedEvent();

            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        #region Events
        public event PageValidationEvents.OnErrorEventHandler OnError;
        #endregion Events
        /// <summary>
        /// Errors are only forwarded to OnError subscribers; nothing happens when there are none.
        /// </summary>
        private void ShowErrorMessage(string strMsg)
        {
            if (OnError != null)
                OnError(strMsg);
        }
        /// <summary>
        /// The dialog stays open when Validate fails, so the user can pick or create a
        /// transformation.
        /// </summary>
        private void OnOkButtonClicked()
        {
            if (Validate())
                Close(DialogViewResult.OK);
        }
        private void OnCancelButtonClicked()
        {
            Close(DialogViewResult.Cancel);
        }
        /// <summary>
        /// The result is stored before the thread starts, so SendMessage reads the value for this
        /// close.
        /// </summary>
        private void Close(DialogViewResult result)
        {
            try
            {
                Close(this);
                m_dlgResult = result;
                // Publishing runs on a separate thread after the view is closed. Listeners may
                // therefore receive the message on that thread.
                new System.Threading.Thread(SendMessage).Start();
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        /// <summary>
        /// Repeats the WGS84 test from the SpatialReference setter on the current reference instead
        /// of using m_bIsTransformationPossible.
        /// </summary>
        private bool Validate()
        {
            try
            {
                bool bNeedTransformation = true;
                int nDatumCodeWgs84 = CoordUtil.GetGeographicCoordinateSystemForWGS84().Datum.Code;

                if (trycast<IGeographicCoordinateSystem>.obj(m_spatialRef))
                {
                    if (((IGeographicCoordinateSystem)m_spatialRef).Datum.Code == nDatumCodeWgs84)
                        bNeedTransformation = false;

                }
                else if (trycast<IProjectedCoordinateSystem>.obj(m_spatialRef))
                {
                    if (((IProjectedCoordinateSystem)m_spatialRef).GeographicCoordinateSystem.Datum.Code == nDatumCodeWgs84)
                        bNeedTransformation = false;
                }
                // A reference on another datum must have a transformation before OK is accepted.
                // The info dialog hides its OK button and labels Cancel as Ok, so it offers one
                // dismiss button.
                if (bNeedTransformation && m_datumTrans == null)
                {
                    ConfirmationDialogViewModel infoDlg = new ConfirmationDialogViewModel();
                    infoDlg.Title = Strings.SelectTransformation;
                    infoDlg.Message = Strings.MsgSelectCreateDatumTransformation;
                    infoDlg.OkVisibility = ZenoVisibility.Gone;
                    infoDlg.CancelButtonText = Strings.Ok;
                    this.ShowDialogViewModel(infoDlg);
                    return false;

                }
                // The chosen transformation's height kind is reset to none before it is returned.
                if (m_datumTrans != null)
                    m_datumTrans.HeightKind = alrinorHeightKind.alrinorHeightKindNone;
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }

            return true;
        }
        private void SendMessage()
        {
            try
            {
                MvxNotificationMessage mesage = new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.SelectDatumTransformationViewClosed);
                // Listeners receive the dialog result, spatial reference and transformation, in
                // that order.
                mesage.Parameters = new object[] { m_dlgResult, SpatialReference, DatumTransformation };
                m_messenger.Publish(mesage);
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            try
            {
                // The spatial reference must be set first so the list exists; the stored
                // transformation is then matched by name, replacing the first-item default. An
                // empty transformation string keeps that default.
                if (parameters.Data.ContainsKey(Param_SpatialReference) && parameters.Data.ContainsKey(Param_DatumTransformation))
                {
                    ISpatialReferenceFactory spatialRefFactory = new SpatialReferenceFactoryClass();
                    SpatialReference = spatialRefFactory.LoadSpatialReferenceFromString(parameters.Data[Param_SpatialReference]);
                    if (!string.IsNullOrEmpty(parameters.Data[Param_DatumTransformation]))
                        DatumTransformation = spatialRefFactory.LoadDatumTransformationFromString(parameters.Data[Param_DatumTransformation]);
                }

            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        #region Logging
        /// <summary>
        /// One logger shared by all instances, named after the declaring class and used by every
        /// catch block above.
        /// </summary>
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion Logging
    }
}
