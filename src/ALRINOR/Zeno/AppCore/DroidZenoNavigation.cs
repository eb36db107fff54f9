using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.AppCore
{
    /// <summary>
    /// BaseViewModel's navigation on Android: views are shown and closed through the MvvmCross view dispatcher.
    /// </summary>
    public class DroidZenoNavigation : IZenoNavigation
    {
        private object m_holder;

        public void SetNavigationInstanceHolder<T>(T instance)
        {
            m_holder = instance;
        }

        public void ShowView<T>()
        {
            MvxExtensions.ShowViewModel(typeof(T));
        }

        /// <summary>
        /// Closes the view model of the top activity; Android chooses the animation.
        /// </summary>
        public void CloseView(bool animated)
        {
            IMvxView view = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as IMvxView;
            Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(view?.ViewModel));
        }
    }
}
