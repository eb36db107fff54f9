/*
 * View model for the create-project dialog. After the base fills the storage list, InitFromBundle
 * builds a "based on" list whose first entry holds no project, then preselects the based-on entry
 * and storage location remembered in the application settings. Picking a based-on project copies
 * its coordinate system and datum transformation into this dialog. Accepting calls Close(OK),
 * which runs Save, and Save runs Validate: the base name checks plus a duplicate-name search. The
 * window closes on accept only when Save returns true; cancel closes it at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.ZenoMobile;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// ViewModel for the dialog which handles the create new project.
    /// </summary>
    public class ProjectAddViewModel : ProjectAddEditViewModelBase
    {
        public override IProject Project { get; protected set; }

        /// <summary>
        /// Set in InitFromBundle only from whether the AutoActivate key is present; its value is
        /// never read. When true, Save makes the new project the application's current project.
        /// </summary>
        bool m_bAutoActivate;
        ObservableCollection<ProjectItem> m_basedOnProjects;
        ICommand m_selectBasedOnProjectCommand;
        ProjectItem m_selectedBasedOnProject;

        public ProjectAddViewModel ()
        {
            // Created here, before InitFromBundle adds to it, so the Add calls there never meet a
            // null collection.
            BasedOnProjects = new ObservableCollection<ProjectItem>();

            // The base constructor runs first and sets this to Gone, so this line shows the
            // based-on field only in the add dialog.
            BaseOnProjectVisibility = ZenoVisibility.Visible;
            SelectBasedOnProjectCommand = new MvxCommand (() =>
                {
                    try
                    {
                        var vm = new SelectionListDialogViewModel();

                        vm.Items = BasedOnProjects.Cast<SelectableListViewItem>().ToList();
                        vm.Title = Strings.ProjectAddBasedOn;
                        // This mirrors the storage picker: every item is inactive, then the
                        // current one is selected. The result is taken only on OK.
                        vm.Items.ForEach(item => item.IsActive = false);
                        if(SelectedBasedOnProject != null)
                        {
                            vm.SelectedItem = SelectedBasedOnProject;
                        }
                        vm.OnClosed += (DialogViewResult result) =>
                            {
                                try
                                {
                                    if (result == DialogViewResult.OK && vm.SelectedItem != null)
                                    {
                                        SelectedBasedOnProject = (ProjectItem)vm.SelectedItem;
                                    }
                                }
                                catch (Exception e)
                                {
                                    log.Error (e);
                                }
                            };
                        this.ShowDialogViewModel(vm);
                    }
                    catch (Exception e)
                    {
                        log.Error(e);
                    }
                });

            // Default coordinate system for a project not based on another. The base
            // SpatialReference setter also sets CoordinateSystemName from its Name.
            DatumTransformation = null;
            SpatialReference = (ISpatialReference)((ISpatialReference)cast<IClone>.obj(CoordUtil.GetGeographicCoordinateSystemForWGS84()).Clone());
        }

        protected override void InitFromBundle (IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle (parameters);

                // A null bundle leaves auto-activation off.
                m_bAutoActivate = parameters != null && parameters.Data.ContainsKey(BundlePrameters.AutoActivate);

                IProjectManagement projectMngmt = (IProjectManagement)ZenoApp.GetInstance();

                // Default project based on
                ApplicationSettings appSetting = ZenoApp.GetInstance().SystemSettings.Get (ApplicationSettings.Name) as ApplicationSettings;
                string basedOnProjectname = appSetting.LastUsedBasedOnProject;
                StorageType basedOnProjectLocation = appSetting.LastUsedBasedOnProjectLocation;

                // The placeholder entry has a null Project and shows Strings.EmptyEntry.
                // Presetting it keeps SelectedBasedOnProject non-null, which Save dereferences
                // when it passes SelectedBasedOnProject.Project.
                SelectedBasedOnProject = new ProjectItem(){ Project = null}; //None .. based on not necessary
                BasedOnProjects.Add(SelectedBasedOnProject);
            
                foreach(var p in projectMngmt.Projects)
                {
                    ProjectItem tmpItem = new ProjectItem (){ Project = p};
                    BasedOnProjects.Add(tmpItem);

                    // Both name and storage location must match the remembered values. If several
                    // projects match, the last one listed wins. Assigning through the property
                    // also copies that project's coordinate system.
                    if (p.Name == basedOnProjectname && p.StorageLocation == basedOnProjectLocation)
                    {
                        SelectedBasedOnProject = tmpItem;
                    }
                }

                // Init memory location        
                m_selectedMemoryLocation = MemoryLocations.FirstOrDefault(item => item.StorageType == appSetting.LastUsedStorageLocation) ?? m_selectedMemoryLocation;
            }
            catch(Exception e)
            {
                // Any failure here is only logged, so the dialog may open with the lists partly
                // filled.
                log.Error (e);
            }
        }

        public ObservableCollection<ProjectItem> BasedOnProjects
        {
            get => m_basedOnProjects;
            set
            {
                m_basedOnProjects = value;
                RaisePropertyChanged(() => BasedOnProjects);
            }
        }

        /// <summary>
        /// Gets or sets the select based on project command.
        /// </summary>
        public ICommand SelectBasedOnProjectCommand
        {
            get => m_selectBasedOnProjectCommand;
            set
            {
                m_selectBasedOnProjectCommand = value;
                RaisePropertyChanged(() => SelectBasedOnProjectCommand);
            }
        }

        public ProjectItem SelectedBasedOnProject
        {
            get => m_selectedBasedOnProject;
            set
            {
                m_selectedBasedOnProject = value;
                // Choosing the empty entry changes nothing here, so the coordinate system and
                // datum transformation from an earlier choice stay in place.
                if( m_selectedBasedOnProject != null && m_selectedBasedOnProject.Project != null)
                {
                    // If the project has no spatial reference, the ?. gives null, and the base
                    // setter then shows Strings.Unknown as the coordinate system name.
                    SpatialReference = (ISpatialReference)((IClone)m_selectedBasedOnProject.Project.SpatialReference)?.Clone();
                    DatumTransformation = m_selectedBasedOnProject.Project.DatumTransformation;
                }
                RaisePropertyChanged(() => SelectedBasedOnProject);
            }
        }

        /// <summary>
        /// Stores the current project.
        /// </summary>
        public override bool Save ()
        {
            // This runs the full check again, including the duplicate-name search, because the
            // project list may have changed since the last edit.
            if ( Validate() )
            {
                IZenoMobileApplication zenoApp = (IZenoMobileApplication)ZenoApp.GetInstance();
                IProjectManagement projectMngm = (IProjectManagement)zenoApp;
                IProject project = null;
                try
                {
                    // For the empty entry this passes a null project as the template.
                    project = projectMngm.CreateProject(ProjectName, 
                        SelectedMemoryLocation.StorageType, 
                        SpatialReference, DatumTransformation, 
                        SelectedBasedOnProject.Project);

                    project.Description = ProjectDescription;
                    project.Save();

                    // The map takes this dialog's coordinate system even when the new project is
                    // not activated.
                    IMap map = zenoApp.Map;
                    if(map !=null)
                    {
                        map.SpatialReference = SpatialReference;
                        map.DatumTransformation = DatumTransformation;
                    }
                    if (m_bAutoActivate)
                    {
                        zenoApp.Project = project;
                    }

                    ApplicationSettings appSetting = ZenoApp.GetInstance().SystemSettings.Get (ApplicationSettings.Name) as ApplicationSettings;
                    appSetting.LastUsedStorageLocation = SelectedMemoryLocation.StorageType;
                    if(SelectedBasedOnProject == null || SelectedBasedOnProject.Project == null) // none .. not based on
                    {
                        // Choosing no template is stored as an empty name with the Internal
                        // location. The InitFromBundle loop then matches a project only if it has
                        // that same name and location.
                        appSetting.LastUsedBasedOnProject = "";
                        appSetting.LastUsedBasedOnProjectLocation = StorageType.Internal;
                    }
                    else
                    {
                        appSetting.LastUsedBasedOnProject = SelectedBasedOnProject.Project.Name;
                        appSetting.LastUsedBasedOnProjectLocation = SelectedBasedOnProject.Project.StorageLocation;
                    }
                    // Saving here keeps the remembered choices for the next time the dialog opens.
                    ZenoApp.GetInstance().SystemSettings.Save();
                }
                catch (FileOperationOutOfMemoryException ex)
                {
                    // Only this exception type is caught here; any other propagates to the accept
                    // command, which logs it. In both cases the dialog stays open when no project
                    // was created.
                    log.Debug(ex.Message, ex);
                }

                // project is set as soon as CreateProject returns, so a caught exception from a
                // later step still gives true and closes the dialog.
                if (project != null)
                {
                    this.Project = project;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calls the function for validating an error and appends a message for showing in the dialog
        /// Validates whether there is an error in the data given.
        /// </summary>
        public override bool Validate ()
        {
            // The base call sets its own message for an empty name, forbidden characters or a name
            // over 20 characters. The duplicate check below then overwrites that message if it
            // also fails.
            IsProjectNameValid = base.Validate();

            //Additional check before, that new project has not the same name as an existing project
            if ( ((IProjectManagement)ZenoApp.GetInstance ()).SearchProject (ProjectName, SelectedMemoryLocation.StorageType) != null)
            {
                IsProjectNameValid = false;
                ProjectNameValidationMessage = Strings.ProjectAddValidationProjectNameUsed;
            }
            // Because the ProjectName and SelectedMemoryLocation setters both call this, switching
            // storage re-checks the same name there. For example, a name already used on Internal
            // becomes valid after switching to ExternSD.
            return IsProjectNameValid;
        }

        /// <summary>
        /// Closes the window using the given flag. If result != positive nothing will be done
        /// </summary>
        protected override void Close (DialogViewResult result)
        {
            // When Save fails, the dialog stays open so the user sees the validation message set
            // by Validate.
            if (result == DialogViewResult.OK)
            {
                //Save and close Dialog if it was successful
                if (Save())
                {
                    base.Close (this);
                }
            }
            else //Close while nothing happend with the items in öthe dialog
            {
                base.Close (this);
            }
        }
    }
}
