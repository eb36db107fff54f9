using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Shows view models from anywhere: a view model in its view through the view dispatcher, a dialog view model
    /// (already created) in its dialog fragment over the top activity.
    /// </summary>
    public static class MvxExtensions
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shows the view of a view model type; the parameters are a bundle, a string dictionary or an object whose properties are read
        /// </summary>
        public static bool ShowViewModel<TViewModel>(object parameterValues) where TViewModel : IMvxViewModel
        {
            return ShowViewModel(typeof(TViewModel), parameterValues);
        }

        public static bool ShowViewModel<TViewModel>(IMvxBundle parameterBundle) where TViewModel : IMvxViewModel
        {
            return ShowViewModel(typeof(TViewModel), parameterBundle);
        }

        public static bool ShowViewModel(Type viewModelType, object parameterValues = null)
        {
            IMvxBundle bundle = parameterValues as IMvxBundle;
            if (bundle == null)
            {
                IDictionary<string, string> dic = parameterValues as IDictionary<string, string>;
                bundle = new MvxBundle(dic ?? MvxBundleExtensions.ToSimplePropertyDictionary(parameterValues));
            }
            IMvxViewDispatcher dispatcher = MvxSingleton<IMvxMainThreadDispatcher>.Instance as IMvxViewDispatcher;
            if (dispatcher == null)
            {
                log.ErrorFormat("no view dispatcher to show {0}", viewModelType.Name);
                return false;
            }
            return dispatcher.ShowViewModel(new MvxViewModelRequest(viewModelType, bundle, null, MvxRequestedBy.Unknown));
        }

        /// <summary>
        /// Shows a dialog view model in its dialog fragment over the top activity. The owner is the view model (or view) that opens it.
        /// </summary>
        public static void ShowDialogViewModel(this object owner, IMvxViewModel viewModel)
        {
            Action show = () =>
            {
                try
                {
                    Type viewType = Mvx.Resolve<IMvxViewsContainer>().GetViewType(viewModel.GetType());
                    MvxDialogFragment dialog = (MvxDialogFragment)Activator.CreateInstance(viewType, true);
                    dialog.ViewModel = viewModel;
                    dialog.Show(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.FragmentManager, viewType.Name);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            };
            IMvxMainThreadDispatcher dispatcher = MvxSingleton<IMvxMainThreadDispatcher>.Instance;
            if (dispatcher != null)
                dispatcher.RequestMainThreadAction(show);
            else
                show();
        }

        /// <summary>
        /// Creates a dialog view model of the type from the bundle, shows it and hands its result to onClosed
        /// </summary>
        public static TViewModel ShowDialogViewModel<TViewModel>(DialogEvents.OnClosedEventHandler onClosed, IMvxBundle parameterBundle) where TViewModel : class, IMvxViewModel
        {
            TViewModel viewModel = (TViewModel)Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(
                new MvxViewModelRequest(typeof(TViewModel), parameterBundle, null, MvxRequestedBy.Unknown), null);
            IDialogEvents dialogEvents = viewModel as IDialogEvents;
            if (dialogEvents != null && onClosed != null)
                dialogEvents.OnClosed += onClosed;
            ShowDialogViewModel(null, viewModel);
            return viewModel;
        }
    }
}
