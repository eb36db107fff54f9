/*
 * Edits an existing project. InitFromBundle looks the project up by the name and storage type
 * passed in the navigation bundle. It fills the bindable properties from the project and clones
 * the project's spatial reference and datum transformation. Close with OK validates the edits and
 * compares the edited references with the project's own. If a feature layer holds features, the
 * user must confirm before the layers are reprojected through a task tracker with a progress
 * dialog, and saving and closing wait for that task to finish. m_taskTracker is shared by the
 * update call, the progress dialog's close handler and the finish handler.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Linq;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.GeoDatabase;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ProjectEditViewModel : ProjectAddEditViewModelBase
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        IProject m_project;
        /// <summary>
        /// Memory used by the project folder, in units of 1024×1024 of what MemoryManager reports,
        /// rounded to two decimals.
        /// </summary>
        double m_usedMemory;
        /// <summary>
        /// Filled through the out parameter of UpdateSpatialReference. It is null when no update is
        /// running, so the abort handlers check it before calling Abort.
        /// </summary>
        ITaskTracker m_taskTracker;
        INotificationManager m_NotificationManager;
        #region Binding Propperties

        public DateTime CreationDate { get; set; }
        public DateTime ModificationDate { get; set; }

        public double UsedMemory
        {
            get { return m_usedMemory; }
            set
            {
                m_usedMemory = value;
                RaisePropertyChanged(() => UsedMemory);
            }
        }

        public override IProject Project
        {
            get { return m_project; }
            protected set
            {
                // Assigning a null project throws at the next line, because m_project.Name is read
                // without a check.
                m_project = value;
                ProjectName = m_project.Name;
                ProjectDescription = m_project.Description;
                ModificationDate = m_project.ModificationDate;
                CreationDate = m_project.CreationDate;

                // The value is divided by 1024 twice. If it is counted in bytes, 3,670,016 becomes
                // 3.5 (MB), and 1,000,000 becomes 0.95 after rounding to two decimals.
                UsedMemory = Math.Round(((float)(MemoryManager.Instance.UsedMemory(m_project.GetPath(ProjectPathType.Root)) / 1024f / 1024f)),2);
            }
        }

        #endregion

        public ProjectEditViewModel(INotificationManager notificationManager)
        {
            m_NotificationManager = notificationManager;
        }


        /// <summary>
        /// Returns false and changes nothing when there is no project or validation fails.
        /// Otherwise it copies name and description, moves the project if its storage type was
        /// changed, and persists it.
        /// </summary>
        public override bool Save()
        {
            if (m_project != null && Validate())
            {
                m_project.Description = ProjectDescription;
                m_project.Name = ProjectName;

                IProjectManagement pme = (IProjectManagement)ZenoApp.GetInstance();

                // The move runs before m_project.Save(), so the save applies to the project after
                // the move, for example from Internal to ExternSD.
                if (m_project.StorageLocation!= SelectedMemoryLocation.StorageType )
                    pme.MoveProject(m_project, SelectedMemoryLocation.StorageType);

                m_project.Save();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires the ProjectName key and a StorageSystem value that parses as a StorageType.
        /// StorageEditable is optional. Any failure, including missing keys or a project that is
        /// not found, is only logged, and the view model is left without its data.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);

                StorageType storageSystem = StorageType.Internal;

                // storageSystem keeps Internal unless TryParse succeeds, but a failed parse also
                // sends execution to the throwing else branch.
                if (parameters.Data.ContainsKey(BundlePrameters.ProjectName) &&
                    parameters.Data.ContainsKey(BundlePrameters.StorageSystem) &&
                    System.Enum.TryParse(parameters.Data[BundlePrameters.StorageSystem], out storageSystem) 
                    )
                {
                    IProjectManagement pme = (IProjectManagement)ZenoApp.GetInstance();
                    // Setting Project copies name, description, dates and memory use. A null
                    // search result makes the setter throw, which lands in the catch below.
                    Project = pme.SearchProject(parameters.Data[BundlePrameters.ProjectName], storageSystem);

                    bool bStorageEditable;
                    if (parameters.Data.ContainsKey(BundlePrameters.StorageEditable) && Boolean.TryParse(parameters.Data[BundlePrameters.StorageEditable], out bStorageEditable))
                    {
                        IsStorageEditable = bStorageEditable;
                    }
                    // First throws when no entry in MemoryLocations has the requested storage
                    // type.
                    SelectedMemoryLocation = MemoryLocations.First(item => item.StorageType == storageSystem);
                    // Working on clones keeps the project's own objects unchanged while editing.
                    // Close then compares these copies with the originals to detect a change.
                    SpatialReference = (ISpatialReference)((IClone)m_project.SpatialReference).Clone();
                    var datumTransformation = m_project.DatumTransformation == null ? null : (IDatumTransformation)((IClone)m_project.DatumTransformation).Clone();
                    DatumTransformation = datumTransformation;
                }
                else
                {
                    throw new Exception("no project found with the given parameters or not all parameters are transfered in the bundle");
                }

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Adds a uniqueness check to the base validation. The search runs only when the name or
        /// the storage location changed, since otherwise it would find this same project.
        /// </summary>
        public override bool Validate()
        {
            bool IsValid = base.Validate();
            IProjectManagement pme = (IProjectManagement)ZenoApp.GetInstance();
            if (Project != null)
            {
                if (Project.StorageLocation != SelectedMemoryLocation.StorageType ||
                    Project.Name != ProjectName
                   )
                {
                    if (pme.SearchProject(ProjectName, SelectedMemoryLocation.StorageType) != null)
                    {
                        IsProjectNameValid = false;
                        ProjectNameValidationMessage = Strings.ProjectAddValidationProjectNameUsed;
                        IsValid = false;
                    }
                }
            }

            return IsValid;
        }

        /// <summary>
        /// OK validates, may start reprojection and saves. Cancel closes without saving. The view
        /// stays open when validation fails or when a confirmation dialog takes over the save.
        /// </summary>
        protected override void Close(DialogViewResult result)
        {
            bool bCloseMe = true;

            if (result == DialogViewResult.OK)
            {
                //save the project data
                try
                {
                    //validate first
                    bCloseMe = Validate();

                    if (bCloseMe)
                    {
                        bool bSaveProjectAfterwards = true;

                        //check whether projection has been modified -> if yes warn user that the projection of all vector layers will be updated as well and this may take a while
                        {
                            var clone1 = m_project.SpatialReference == null ? null : (IClone)m_project.SpatialReference;
                            var clone2 = m_project.DatumTransformation == null ? null : (IClone)m_project.DatumTransformation;

                            var clone3 = SpatialReference == null ? null : (IClone)SpatialReference;
                            var clone4 = DatumTransformation == null ? null : (IClone)DatumTransformation;

                            // A change is detected when the project's reference differs from the
                            // edited one, when its datum transformation differs, or when it had
                            // none and one was chosen. If the project has no spatial reference,
                            // only the datum transformation is compared.
                            if ((clone1 != null && !clone1.IsEqual(clone3)) || (clone2 != null && !clone2.IsEqual(clone4)) ||
                                (clone2 == null && clone4 != null))
                            {
                                bool bHasVectorLayers = false;
                                // Stops at the first feature layer whose feature class reports at
                                // least one feature. Empty feature layers and other layer types do
                                // not require confirmation.
                                foreach (ILayer layer in m_project.Layers)
                                {
                                    IFeatureLayer fl;
                                    if ((fl = cast<IFeatureLayer>.obj(layer)) != null && fl.FeatureClass.GetNumberOfFeatures(null) > 0)
                                    {
                                        bHasVectorLayers = true;
                                        break;
                                    }
                                }

                                if (bHasVectorLayers)
                                {
                                    // Closing and saving move to ConfirmUpdateDialog_OnClosed,
                                    // which runs after the user answers.
                                    bCloseMe = false;
                                    bSaveProjectAfterwards = false;

                                    var dlg = new ConfirmationDialogViewModel();
                                    {
                                        dlg.Title = Strings.ProjectSettings;
                                        dlg.Message = Strings.ConfirmLayerProjection;
                                        ((IDialogEvents)dlg).OnClosed += ConfirmUpdateDialog_OnClosed;
                                    }

                                    this.ShowDialogViewModel(dlg);
                                }
                                else
                                {
                                    // With nothing to reproject, the update is started directly
                                    // and the code goes on to Save without waiting on the returned
                                    // tracker.
                                    m_project.UpdateSpatialReference(SpatialReference, DatumTransformation, out m_taskTracker);
                                }
                            }
                        }

                        if (bSaveProjectAfterwards)
                        {
                            Save();
                        }
                    }  
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
            else //cancel btn
            {
                bCloseMe = true;
            }

            if (bCloseMe)
            {
                base.Close(this);
            }
        }

        /// <summary>
        /// Runs when the confirmation dialog closes. Any result other than OK leaves this view open
        /// with its edits unsaved.
        /// </summary>
        private void ConfirmUpdateDialog_OnClosed(DialogViewResult result2)
        {
            try
            {
                if (result2 == DialogViewResult.OK)
                {
                    // Cleared so that closing the progress dialog before the new update starts
                    // does not abort an earlier tracker.
                    m_taskTracker = null;
                    var dlgProgressIndicator = new ProgressIndicatorDialogViewModel();
                    {
                        dlgProgressIndicator.TitleVisibility = ZenoVisibility.Visible;
                        dlgProgressIndicator.Title = Strings.ProjectLayers;
                        dlgProgressIndicator.OnClose += (object sender, EventArgs args) =>
                        {
                            if (m_taskTracker != null)
                                m_taskTracker.Abort(null);
                        };
                    }

                    // The finish and progress handlers are attached only after this call has
                    // returned the tracker.
                    m_project.UpdateSpatialReference(SpatialReference, DatumTransformation, out m_taskTracker);

                    ((ITaskTrackerEvents)m_taskTracker).OnFinished += (bool bSucceeded) =>
                    {
                        // On success the project is saved, this view closes and the tracker's
                        // message is shown. On failure the progress dialog shows the message and
                        // turns its cancel button into an OK that closes it, and this view stays
                        // open.
                        if (bSucceeded)
                        {
                            Save();
                            Close(this);
                            m_NotificationManager.ShowLong(m_taskTracker.Message);
                        }
                        else
                        {
                            dlgProgressIndicator.Title = Strings.ProjectLayers;
                            dlgProgressIndicator.AfterProgressInfo = m_taskTracker.Message;
                            dlgProgressIndicator.ProgressBarVisibilty = ZenoVisibility.Invisible;
                            dlgProgressIndicator.AcceptCancelMenubarViewModel.CancelButtonText = Strings.OK;

                            dlgProgressIndicator.OnCancelButtonClick += (object sender, EventArgs args) =>
                            {
                                dlgProgressIndicator.Close();
                            };
                        }

                        // Reset after finishing so that a later close of the progress dialog no
                        // longer calls Abort.
                        m_taskTracker = null;
                    };

                    ((ITaskTrackerEvents)m_taskTracker).OnProgress += (double completed, string message) =>
                    {
                        dlgProgressIndicator.Title = Strings.ProjectLayers;
                        // The "{0:0}%" format rounds to a whole percent, so 42.6 is shown as
                        // "43%".
                        dlgProgressIndicator.BeforeProgessInfo = String.Format("{0:0}%", completed);
                        dlgProgressIndicator.Progress = (float)completed;
                        dlgProgressIndicator.AfterProgressInfo = message;
                    };

                    this.ShowDialogViewModel(dlgProgressIndicator);
                }
            }
            catch (Exception ex2)
            {
                log.Error(ex2);
            }
        }

        private void AbortTaskTracker(object sender, EventArgs e)
        {
            if (m_taskTracker != null)
                m_taskTracker.Abort(null);
        }

        /// <summary>
        /// Keys that callers must place in the bundle data. Their string values are parsed in
        /// InitFromBundle.
        /// </summary>
        public class BundlePrameters
        {
            public static string ProjectName = "ProjectName";
            public static string StorageSystem = "StorageSystem";
            public static string StorageEditable = "StorageEditable";
        }

    }

}
