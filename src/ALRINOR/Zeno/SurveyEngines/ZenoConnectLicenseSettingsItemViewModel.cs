/*
 * License settings entries for the ZenoConnect product. They put the product type, firmware
 * component code and product version into the navigation bundle, and the forced variant also
 * disables back navigation.
 */
using System;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class ZenoConnectForcedLicenseSettingsItemViewModel : ZenoConnectLicenseSettingsItemViewModel
    {
        protected override void AddBundleData(MvxBundle bundle)
        {
            base.AddBundleData(bundle);
            // The base data is added first, then the flag "False" for AllowBackNavigation. Adding
            // a key that is already in the bundle would throw.
            bundle.Data.Add("AllowBackNavigation", false.ToString());
        }
    }

    public class ZenoConnectLicenseSettingsItemViewModel : LicenseSettingsItemViewModel
    {
        public ZenoConnectLicenseSettingsItemViewModel()
        {
            // The subtitle is computed once at construction and does not update later.
            Subtitle = AppUtilities.GetLicenseInfoString(ProductType.ZenoConnect); 
        }

        protected override void AddBundleData(MvxBundle bundle)
        {
            bundle.Data.Add("ProductType", ProductType.ZenoConnect.ToString());
            bundle.Data.Add(MyWorldUpdateManagerBase.BundleParameters.ComponentName, UpdateCode.ZenoConnectFirmware.ToString());
            bundle.Data.Add(MyWorldUpdateManagerBase.BundleParameters.ApplicationVersion, Product.Info(ProductType.ZenoConnect).Version);
        }
    }
}
