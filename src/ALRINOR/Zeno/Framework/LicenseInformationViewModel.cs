/*
 * Builds a read-only list of title/description rows that describe the installed license for one
 * product. The product comes from the navigation bundle under the ProductType key, and
 * LicenseManager supplies the license for it. The rows are filled once, in InitFromBundle, and any
 * failure is logged while the rows added so far stay in place.
 */
using System;
using System.Collections.ObjectModel;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    public class LicenseInformationViewModel : MvxViewModel
    {
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public class BundleParameters
        {
            public const string ProductType = "ProductType";
        }

        private ObservableCollection<TwoLineListViewItem> m_entries;
        public LicenseInformationViewModel()
        {
            Entries = new ObservableCollection<TwoLineListViewItem>();
        }

        public ObservableCollection<TwoLineListViewItem> Entries
        {
            get { return m_entries; }
            // Replacing the collection raises a change notification; rows added later rely on
            // ObservableCollection's own notifications.
            set { m_entries = value; RaisePropertyChanged(() => Entries); }
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            // do not remove this! otherwise bundle parameters won't be applied to the viewmodel properties
            try
            {
                base.InitFromBundle(parameters);

                ILicenseManager licenseManager = LicenseManager.GetInstance();
                ProductType productType = ProductType.Unknown;
                // A missing key or an unparsable value leaves Entries empty; Enum.TryParse also
                // accepts numeric strings, so "99" parses even if no member has that value.
                if (parameters.Data.ContainsKey(BundleParameters.ProductType) && Enum.TryParse<ProductType>(parameters.Data[BundleParameters.ProductType], out productType))
                {
                    ILicenseInfo info = licenseManager.QueryLicense(productType);
                    // With no license for the product, Entries stays empty and nothing is logged.
                    if (info == null)
                        return;

                    // Once a license is found, the product, edition and license type rows always
                    // come first, in this order.
                    Entries.Add(new TwoLineListViewItem { Title = Strings.LicenseInfoProductTitle, Description = info.Product.ToUiString() });
                    Entries.Add(new TwoLineListViewItem { Title = Strings.LicenseInfoEditionTitle, Description = info.Edition.ToUiString() });
                    Entries.Add(new TwoLineListViewItem { Title = Strings.LicenseInfoTypeTitle, Description = info.License.ToUiString() });

                    // The maintenance row appears only on a device for which IsAlrinorDevice is
                    // true, and never for leasing, trial or subscription licences.
                    bool showCPP = SystemInfo.IsAlrinorDevice() && !(info.License == LicenseType.LEASING || info.License == LicenseType.Evaluation || info.License == LicenseType.SUBSCRIPTION);
                    
                    // show the license and the maintenance expiry date seperately
                    if (info.MaintenanceInfo != null && showCPP)
                        Entries.Add(new TwoLineListViewItem { Title = Strings.LicenseInfoCCPExpirationDateTitle, Description = (info.MaintenanceInfo == null) ? Strings.MyWorldNoMaintanceTitle : (info.MaintenanceInfo.ExpiryDate == DateTime.MaxValue) ? Strings.LicensingLifeTime : info.MaintenanceInfo.ExpiryDate.ToShortDateString() });
                    else
                    {
                        // For an expired license this shows the expired message naming the running
                        // app's product; an expiry of DateTime.MaxValue shows the lifetime text,
                        // and any other date shows its short date form.
                        Entries.Add(new TwoLineListViewItem { Title = Strings.LicenseInfoEndDate, Description = info.IsExpired() ? string.Format(Strings.LicensedExpiredMsg, ZenoApp.GetInstance().Product.ToUiString()) : (info.ExpiryDate == DateTime.MaxValue) ? Strings.LicensingLifeTime : info.ExpiryDate.ToShortDateString() });
                        // This adds a "no maintenance" row, so a found license yields four or five
                        // rows in total.
                        if (showCPP)
                            Entries.Add(new TwoLineListViewItem { Title = Strings.LicenseInfoCCPExpirationDateTitle, Description = Strings.LicensingNoCPP }); 
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from a bad bundle, is logged and swallowed.
                log.Error(e);
            }
        }
    }
}
