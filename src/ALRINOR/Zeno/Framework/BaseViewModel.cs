/*
 * Base view model that sends ShowView and CloseView through one static IZenoNavigation shared by
 * every subclass instance. Both calls do nothing while that instance is null.
 */
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    public class BaseViewModel : MvxViewModel
    {

        public static IZenoNavigation navigationInstance = null;

        public BaseViewModel() {
        }

        public void CloseView(bool animated)
        {
            if (navigationInstance != null)
            {
                navigationInstance.CloseView(animated);
            }
        }
        public void ShowView<T>()
        {
            if (navigationInstance != null)
            {
                navigationInstance.ShowView<T>();
            }
        }
    }
}
