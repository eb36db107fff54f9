/*
 * Lets the user pick one project from the list the app instance holds and reports OK or Cancel
 * through OnClosed. OK can run only while SelectedProject is non-null, and the setter re-checks
 * that on each change.
 */
using System.Collections.Generic;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Dialog that picks one of the app's projects to open; OK hands the selection to the view.
    /// </summary>
    public class ProjectSelectViewModel : MvxViewModel, IDialogEvents
    {
        private IProject m_selectedProject;

        public event DialogEvents.OnClosedEventHandler OnClosed;

        public ProjectSelectViewModel()
        {
            OkCancelMenubarViewModel = new OkCancelMenubarViewModel();
            OkCancelMenubarViewModel.Apply = new MvxCommand(() => Close(DialogViewResult.OK), () => SelectedProject != null);
            OkCancelMenubarViewModel.Cancel = new MvxCommand(() => Close(DialogViewResult.Cancel));
        }

        public OkCancelMenubarViewModel OkCancelMenubarViewModel { get; private set; }

        public IEnumerable<IProject> Projects
        {
            get { return ((IProjectManagement)ZenoApp.GetInstance()).Projects; }
        }

        public IProject SelectedProject
        {
            get { return m_selectedProject; }
            // Raising CanExecuteChanged after each assignment makes the Apply command re-read its
            // condition; without it the OK button would not notice that a project was picked or
            // cleared.
            set
            {
                m_selectedProject = value;
                RaisePropertyChanged(() => SelectedProject);
                ((MvxCommand)OkCancelMenubarViewModel.Apply).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Neither button closes anything itself: both only raise OnClosed with their result, which
        /// does nothing when no handler is attached.
        /// </summary>
        private void Close(DialogViewResult result)
        {
            if (OnClosed != null)
                OnClosed(result);
        }
    }
}
