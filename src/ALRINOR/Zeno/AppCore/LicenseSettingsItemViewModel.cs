/*
 * Settings entry that, when selected, opens the license overview screen. It passes a bundle of
 * strings naming the controller and update-manager types and the device's equipment id, and
 * derived classes add their own entries through AddBundleData before navigation.
 */
using System;
using System.Reflection;
using log4net;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;


namespace ALRINOR.Zeno.AppCore
{
    public abstract class LicenseSettingsItemViewModel : SettingsItemViewModel
    {
        private static readonly new ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        protected abstract void AddBundleData(MvxBundle bundle);

        public LicenseSettingsItemViewModel(): base()
        {
            Title = Strings.SetLicenseTitle;
            // The subtitle is computed once here, so it does not update on its own after a later
            // license change.
            Subtitle = AppUtilities.GetLicenseInfoString(ProductType.BaseProduct);
           
        }


        protected override void Selected()
        {
            try
            {
                var param = new MvxBundle();
                param.Data.Add("IFileSelectionController", typeof(LicenseFileSelectionController).FullName);
                param.Data.Add("ILicenseFileController", typeof(LicenseFileSelectionController).FullName);
                param.Data.Add("IUpdateManager", typeof(MyWorldUpdateManager).FullName);
                param.Data.Add(MyWorldUpdateManagerBase.BundleParameters.EquipmentNumber, SystemInfo.GetEquipmentId().ToString());
                // Subclass entries are added last; a key that clashes with one above makes Add
                // throw, which is logged and skips navigation.
                AddBundleData(param);
                ShowViewModel<LicenseOverviewViewModel>(param);
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
        }
    }

}
