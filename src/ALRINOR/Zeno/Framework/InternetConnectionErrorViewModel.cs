using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// ViewModel will be displayed when no internet connection is available
    /// When using this view  model, the title is not shown because of layout reasons 
    /// for another view title will be displayed.
    /// Override DataAssemblerController.CreateRequestViewModel to set specialized ViewModel
    /// </summary>
    public class InternetConnectionErrorViewModel:MvxViewModel
    {
    }
}
