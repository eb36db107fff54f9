using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// The about screen: the app's name, version and copyright.
    /// </summary>
    public class AboutZenoMobileViewModel : MvxViewModel
    {
        public string Title
        {
            get { return Strings.CopyrightInfoTitle; }
        }

        public string Version
        {
            get { return Product.Info(ProductType.ZenoMobile).Version; }
        }

        public string Copyright
        {
            get { return Strings.CopyrightInfo; }
        }
    }
}
