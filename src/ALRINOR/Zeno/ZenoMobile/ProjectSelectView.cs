/*
 * Shows a bound dialog for choosing a project to open. When the view model closes with OK, the
 * selected project's storage version is checked. A compatible project is assigned to the
 * application; a mismatch shows a message dialog and returns early, leaving this dialog open. Any
 * other result, and any exception in the handler, ends with the dialog dismissed. Cancelling the
 * dialog is forwarded to the view model's cancel command.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ProjectSelectView : ZenoDialog
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Kept so that the close handler, which runs later, can dismiss the dialog built here. It
        /// stays null if building fails before Create, and OnCreateDialog then returns null.
        /// </summary>
        Dialog m_dialog;

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                EnsureBindingContextSet(savedInstanceState);
                var view = this.BindingInflate(Resource.Layout.Layout_ProjectSelect, null);
                var builder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);

                builder.SetTitle(Strings.OpenProject);
                builder.SetView(view);

                m_dialog = builder.Create();

                (ViewModel as ProjectSelectViewModel).OnClosed += (result) =>
                {
                    try
                    {
                        if (result == DialogViewResult.OK)
                        {
                            var project = (ViewModel as ProjectSelectViewModel).SelectedProject;
                            if (!project.StorageSystem.CheckVersion())
                            {
                                ConfirmationDialogViewModel inputDialogVM = new ConfirmationDialogViewModel()
                                {
                                    Title = Strings.OpenProject,
                                    Message = Strings.ProjectVersionMismatchMsg,
                                    OkVisibility = ZenoVisibility.Invisible,
                                    CancelButtonText = ALRINOR.Zeno.SurveyEngines.Strings.Ok
                                };
                                ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(null, inputDialogVM);
                                return;
                            }

                            (ZenoApp.GetInstance() as IZenoMobileApplication).Project = project;
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(e);
                    }
                    m_dialog.Dismiss();
                };
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            return m_dialog;
        }

        /// <summary>
        /// A cancel by the Back key or an outside touch is passed on to the cancel command of the
        /// view model's menubar.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            try
            {
                base.OnCancel(dialog);

                (ViewModel as ProjectSelectViewModel).OkCancelMenubarViewModel.Cancel.Execute(null);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
    }
}
