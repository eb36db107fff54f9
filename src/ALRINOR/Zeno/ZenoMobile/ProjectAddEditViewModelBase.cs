using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Shared view model for the project add/edit dialog. Subclasses supply Project, Save and
    /// Close, and this base holds name validation, storage choice and spatial-reference selection.
    /// </summary>
    public abstract class ProjectAddEditViewModelBase : MvxViewModel
    {
        /// <summary>
        /// The logger is static and protected so subclasses and the nested
        /// MemoryLocation.AddAvailableStorages can use it.
        /// </summary>
        static protected readonly ILog log = LogManager.GetLogger (MethodInfo.GetCurrentMethod ().DeclaringType);
        readonly ISpatialReferenceFactory m_spatialRefFactory;
        ICommand m_CmdAccept;
        ICommand m_CmdCancel;
        ZenoVisibility m_baseOnProjectVisibility;
        bool m_isProjectNameValid = true;
        ICommand m_cmdSelectSpatialRef;
        IDatumTransformation m_datumTrans;
        DialogViewResult m_eDlgResult;
        bool m_isStorageEditable;
        ObservableCollection<MemoryLocation> m_memoryLocations;
        MvxSubscriptionToken m_mvxSubToken;
        string m_projectDescription;
        string m_projectName;
        string m_projectNameValidationMessage;
        ICommand m_selectMemoryLocationCommand;
        protected MemoryLocation   m_selectedMemoryLocation;
        string m_strCoordSysName;
        ISpatialReference m_spatialRef;

        const string SpatialReferenceParameter = "SpatialReference";
        const string DatumTransformationParameter = "DatumTransformation";

        public class BundlePrameters
        {
            /// <summary>
            /// This is a key whose presence in the bundle matters, not its value.
            /// ProjectAddViewModel only checks ContainsKey for it.
            /// </summary>
            public static string AutoActivate = "AutoActivate";
        }

        public abstract IProject Project { get; protected set; }

        /// <summary>
        /// Storage starts editable and the based-on field collapsed. A subclass constructor runs
        /// after this one and can override both.
        /// </summary>
        public ProjectAddEditViewModelBase()
        {
            IsStorageEditable = true;
            BaseOnProjectVisibility = ZenoVisibility.Gone;

            //Create Commands for MVVM property binding
            SelectMemoryLocationCommand = new MvxCommand(() =>
            {
                // Any exception in the picker is logged and swallowed, so the command never throws
                // into the binding layer.
                try
                {
                    var vm = new SelectionListDialogViewModel();

                    vm.Items = MemoryLocations.Cast<SelectableListViewItem>().ToList();
                    vm.Title = Strings.ProjectAddSaveTo;
                    // Items are marked inactive before the current selection is set, so only
                    // SelectedItem marks the choice. The same instances are reused each time the
                    // dialog opens.
                    vm.Items.ForEach(item => item.IsActive = false);
                    if(SelectedMemoryLocation != null)
                    {
                        vm.SelectedItem = SelectedMemoryLocation;
                    }
                    // SelectedMemoryLocation is written only for a Positive result with a selection,
                    // so a cancel keeps the previous choice. The setter
                    // re-runs Validate.
                    vm.OnClosed += (DialogViewResult result) =>
                        {
                            if (result == DialogViewResult.OK && vm.SelectedItem != null)
                            {
                                SelectedMemoryLocation = (MemoryLocation)vm.SelectedItem;
                            }
                        };
                    this.ShowDialogViewModel(vm);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });

            CancelCommand = new MvxCommand(
                () =>
                {
                    try
                    {
                        Close(DialogViewResult.Cancel);
                    }
                    catch(Exception e)
                    {
                        log.Error (e);
                    }                                       
                });
            // Both buttons go through the abstract Close. What a positive result does, such as
            // saving, is decided by the subclass.
            AcceptCommand = new MvxCommand(() =>
                {
                    try
                    {
                        Close(DialogViewResult.OK);
                    }
                    catch (Exception e)
                    {
                        log.Error (e);
                    }   
                });

            // The menubar shares the same command instances, so the toolbar and the dialog buttons
            // behave the same.
            AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            AcceptCancelMenubarViewModel.Apply = AcceptCommand;
            AcceptCancelMenubarViewModel.Cancel = CancelCommand;

            m_spatialRefFactory = new SpatialReferenceFactoryClass();
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);

                //Default MemberLoocations in the ProjectAdd Dialog will be set with available storages.
                MemoryLocations = new ObservableCollection<MemoryLocation>();
                // This fills the list with the SD card first when external storage is available,
                // then always adds Internal. The list is therefore never empty and
                // MemoryLocations[0] below cannot go out of range.
                MemoryLocation.AddAvailableStorages(MemoryLocations);

                //Init View with preselected values 
                m_selectedMemoryLocation = MemoryLocations.FirstOrDefault(item => item.StorageType == StorageType.Internal) 
                    ?? MemoryLocations[0]; //fallback will be the memorylocation from the available locations, defaulting to internal location

                //Reset the validation state
                IsProjectNameValid = true;
            }
            catch (Exception e)
            {
                log.Error (e);
            }
        }

        /// <summary>
        /// Menubar holding the accept and cancel buttons.
        /// </summary>
        public virtual OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }

        /// <summary>
        /// Command action for the accept button.
        /// </summary>
        public ICommand AcceptCommand
        {
            get => m_CmdAccept;
            set
            {
                m_CmdAccept = value;
                RaisePropertyChanged(() => AcceptCommand);
            }
        }

        /// <summary>
        /// Gets or sets based on project field visiblity
        /// </summary>
        public ZenoVisibility BaseOnProjectVisibility
        {
            get => m_baseOnProjectVisibility;
            set
            {
                m_baseOnProjectVisibility = value;
                RaisePropertyChanged(() => BaseOnProjectVisibility);
            }
        }

        /// <summary>
        /// Command action for the cancel button.
        /// </summary>
        public ICommand CancelCommand
        {
            get => m_CmdCancel;
            set
            {
                m_CmdCancel = value;
                RaisePropertyChanged(() => CancelCommand);
            }
        }

        /// <summary>
        /// Gets or sets the coordinate system name
        /// </summary>
        public string CoordinateSystemName
        {
            get => m_strCoordSysName;
            set
            {
                m_strCoordSysName = value;
                RaisePropertyChanged(() => CoordinateSystemName);
            }
        }

        /// <summary>
        /// Not raised to the view. It is only read when passed into the spatial-reference dialog
        /// and on save, so there is no property-changed call.
        /// </summary>
        protected IDatumTransformation DatumTransformation
        {
            get => m_datumTrans;
            set => m_datumTrans = value;
        }

        /// <summary>
        /// Gets or sets whether given project name complies to specific criteria.
        /// E.g. no special characters or max length is controlled with this property.
        /// </summary>
        public bool IsProjectNameValid
        {
            get => m_isProjectNameValid;
            set
            {
                m_isProjectNameValid = value;
                RaisePropertyChanged(() => IsProjectNameValid);
            }
        }

        public bool IsStorageEditable
        {
            get => m_isStorageEditable;
            set
            {
                m_isStorageEditable = value;
                RaisePropertyChanged(() => IsStorageEditable);
            }
        }

        /// <summary>
        /// Gets or sets the list of memory locations
        /// </summary>
        public ObservableCollection<MemoryLocation> MemoryLocations
        {
            get => m_memoryLocations;
            set
            {
                m_memoryLocations = value;
                RaisePropertyChanged(() => MemoryLocations);
            }
        }

        /// <summary>
        /// Description of the project.
        /// </summary>
        /// <value>The description.</value>
        public string ProjectDescription
        {
            get => m_projectDescription;
            set
            {
                m_projectDescription = value;
                RaisePropertyChanged(() => ProjectDescription);
            }
        }

        /// <summary>
        /// Gets or sets the name of the project. It is validated after changing it.
        /// </summary>
        public string ProjectName
        {
            get => m_projectName;
            set
            {
                // The backing field is set before Validate runs, because Validate reads
                // ProjectName.
                m_projectName = value;
                RaisePropertyChanged(() => ProjectName);
                //Whenever the ProjectName is overwritten, it will be validated
                Validate();
            }
        }

        /// <summary>
        /// Message to user whether the the project name has been accepted or has some error.
        /// </summary>
        public string ProjectNameValidationMessage
        {
            get => m_projectNameValidationMessage;
            set
            {
                m_projectNameValidationMessage = value;
                RaisePropertyChanged(() => ProjectNameValidationMessage);
            }
        }

        /// <summary>
        /// Gets the select coordinate system command.
        /// </summary>
        public ICommand SelectCoordinateSystem
        {
            get => m_cmdSelectSpatialRef ?? (m_cmdSelectSpatialRef = new MvxCommand(() => ShowSpatialReferenceSelectionDialog()));
        }

        /// <summary>
        /// Gets or sets the select memory location command.
        /// </summary>
        public ICommand SelectMemoryLocationCommand
        {
            get => m_selectMemoryLocationCommand;
            set
            {
                m_selectMemoryLocationCommand = value;
                RaisePropertyChanged(() => SelectMemoryLocationCommand);
            }
        }

        /// <summary>
        /// Gets or sets the selected memory location
        /// </summary>
        public MemoryLocation SelectedMemoryLocation
        {
            get => m_selectedMemoryLocation;
            set
            {
                m_selectedMemoryLocation = value;
                RaisePropertyChanged(() => SelectedMemoryLocation);
                //Validate whenever the selected memory location changes
                Validate();
            }
        }

        /// <summary>
        /// Gets or sets the spatial reference
        /// </summary>
        protected ISpatialReference SpatialReference
        {
            get => m_spatialRef;
            set
            {
                m_spatialRef = value;
                // A null reference shows Strings.Unknown instead of failing, so the display name
                // always has a value.
                CoordinateSystemName = m_spatialRef == null ? Strings.Unknown : m_spatialRef.Name;
            }
        }

        /// <summary>
        /// Validates whether there is an error in the data given.
        /// </summary>
        /// <returns>True if the data is valid</returns>
        public virtual bool Validate()
        {
            // Starts valid and each failed rule turns it off. Only the first failing rule sets the
            // message, in this order: empty, illegal characters, then length.
            IsProjectNameValid = true;

            if (string.IsNullOrWhiteSpace (ProjectName))
            {
                IsProjectNameValid = false;
                ProjectNameValidationMessage = Strings.ProjectAddValidationEmptyName;
            }
            else if(Regex.IsMatch (ProjectName, @"[\\/:\*\?""<>\|]", RegexOptions.IgnoreCase))
            {
                IsProjectNameValid = false;
                // The text listed for the user is a subset of the rejected characters. '<', '>'
                // and '|' are rejected but not shown.
                ProjectNameValidationMessage = Strings.ProjectAddValidationWrongFormat + @" \/:""*?";
            }
            else if (ProjectName.Length > 20)
            {
                IsProjectNameValid = false;
                ProjectNameValidationMessage = string.Format (Strings.ProjectAddValidationMaxLength, 20);
            }

            // On success the previous ProjectNameValidationMessage is left unchanged. The view
            // should go by IsProjectNameValid.
            return IsProjectNameValid;
        }

        /// <summary>
        /// Eventhandler for NotificationsMessages from SpatialReferenceViewModel
        /// </summary>
        /// <param name="message">Notification message</param>
        protected void OnNotificationMessage (MvxNotificationMessage message)
        {
            try
            {
                if (message.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
                {
                    // The subscription is dropped as soon as a selection message arrives, whatever
                    // the result, so each dialog opening gets at most one answer.
                    Mvx.Resolve <IMvxMessenger> ().Unsubscribe <MvxNotificationMessage> (m_mvxSubToken); // unsubscribe of message in order to avoid re-subscription by another instance of this viewmodel

                    // Expected payload is [DialogViewResult, ISpatialReference,
                    // IDatumTransformation]. A missing or short array throws and is logged by the
                    // catch.
                    object[] values = message.Parameters as object[];
                    if ((DialogViewResult)values[0] == DialogViewResult.OK) // User has clicked Accept button
                    {
                        // Assigned through the property so CoordinateSystemName updates. A failed
                        // 'as' cast stores null, which shows Unknown.
                        SpatialReference = values[1] as ISpatialReference;
                        DatumTransformation = values[2] as IDatumTransformation;
                    }
                }
            }
            catch(Exception e)
            {
                log.Error (e);
            }
        }

        /// <summary>
        /// Opens the dialog for choosing the spatial reference
        /// </summary>
        protected void ShowSpatialReferenceSelectionDialog()
        {
            try
            {
                var bundle = new MvxBundle();

                string spatialReferenceString = "";
                string datumTransformationString = "";

                // The current reference is serialized so the selection dialog opens on it. A null
                // datum transformation is sent as an empty string.
                spatialReferenceString = m_spatialRefFactory.SaveSpatialReferenceToString(m_spatialRef);
                if (m_datumTrans != null)
                {
                    datumTransformationString = m_spatialRefFactory.SaveDatumTransformationToString(m_datumTrans);
                }

                bundle.Data.Add (SpatialReferenceParameter, 	spatialReferenceString);
                bundle.Data.Add (DatumTransformationParameter, 	datumTransformationString);

                // Subscribing to notification message from SpatialReferenceViewModel
                // Use notification message instead of IMvvmCrossExtensions.ShowDialogViewModel() 
                // because close could be started by double-tap and not by click on "Accept", 
                // this would cause a trigger of result value changed event.
                m_mvxSubToken = Mvx.Resolve <IMvxMessenger> ().Subscribe <MvxNotificationMessage> (OnNotificationMessage);

                MvxExtensions.ShowViewModel<SpatialReferenceViewModel> (bundle);
            }
            catch(Exception e)
            {
                log.Error (e);
            }
        }

        void ShowCoordinateSystemInfoDialog()
        {
            try
            {
                var vm = new CoordinateSystemInfoViewModel(m_spatialRef);
                // Uses m_spatialRef.Name directly, so a null reference throws here and only gets
                // logged.
                vm.Title = m_spatialRef.Name;
                this.ShowDialogViewModel(vm);
            }
            catch(Exception e)
            {
                log.Error (e);
            }
        }

        /// <summary>
        /// Closes the window using tthe given flag. If result != positive nothing will be done.
        /// </summary>
        /// <param name="result">Dialog result.</param>
        protected abstract void Close(DialogViewResult result);
        /// <summary>
        /// Stores the current project.
        /// </summary>
        public abstract bool Save();

        /// <summary>
        /// Describes which storage media are available for save project.
        /// </summary>
        public class MemoryLocation : SelectableListViewItem
        {
            public MemoryLocation(StorageType type)
            {
                StorageType = type;
            }

            /// <value>The name of the storage location as a string</value>
            public override string Name
            {
                get => StorageType.ToUiString();
            }

            public StorageType StorageType { get; set; }

            /// <summary>
            /// Appends available storage medias to given list.
            /// </summary>
            /// <param name="locations">The storage to append.</param>          
            public static void AddAvailableStorages(IList<MemoryLocation> locations)
            {
                log.Debug ("AddAvailableStorages:");
                if (MemoryManager.Instance.IsExternalStorageAvailable)
                {
                    log.Debug ("external storage available:");
                    locations.Add(new MemoryLocation(StorageType.ExternSD));
                }
                log.Debug ("internal storage available:");
                locations.Add(new MemoryLocation(StorageType.Internal));
            }
        }
        /// <summary>
        /// Describes a Project as listitem for an Spinner or GUI controll.
        /// </summary>
        public class ProjectItem : SelectableListViewItem
        {
            /// <summary>
            /// Project that is described by this item
            /// </summary>
            public IProject Project { get; set; }

            /// <value>Projectname</value>
            public override string Name
            {
                get
                {
                    if (Project == null)
                    {
                        // A null Project is the "none" entry in the based-on picker and shows an
                        // empty-entry label.
                        return Strings.EmptyEntry;
                    }

                    return Project.Name;
                }
            }
        }
    }
}
