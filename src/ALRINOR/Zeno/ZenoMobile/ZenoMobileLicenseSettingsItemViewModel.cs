/*
 * Tells the base license settings item which product it handles by adding the ZenoMobile product
 * type, the Android update component name and the ZenoMobile version to its navigation bundle.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using Strings = ALRINOR.Zeno.SurveyEngines.Strings;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ZenoMobileLicenseSettingsItemViewModel : LicenseSettingsItemViewModel
    {
        protected override void AddBundleData(MvxBundle bundle)
        {
            bundle.Data.Add(LicenseOverviewViewModel.BundleParameters.ProductType, ProductType.ZenoMobile.ToString());
            bundle.Data.Add(MyWorldUpdateManagerBase.BundleParameters.ComponentName, UpdateCode.ZenoMobile_Android.ToString());
            bundle.Data.Add(MyWorldUpdateManagerBase.BundleParameters.ApplicationVersion, Product.Info(ProductType.ZenoMobile).Version);
        }
    }
}
