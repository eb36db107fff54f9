using ALRINOR.Zeno.DataExchange.CloudStorage;
using ALRINOR.Zeno.Utilities;
using System;
using System.Reflection;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Controller for License list dialogue. This dialog can be used for importing
    /// 3D and data (DC) licenses.
    /// 
    /// The ProductType is taken from the bundle parameters.
    /// </summary>
    public class LicenseListViewModel : DataListViewModel
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public class BundleParameters : DataListViewModelBase.BundleParameters
        {
            /// <summary>
            /// The bundle value must be the name of a ProductType member, because it is read with
            /// Enum.Parse.
            /// </summary>
            public const string ProductType = "ProductType";
        }

        /// <summary>
        /// The same title is used whatever the path.
        /// </summary>
        protected override string GetTitle(string path)
        {
            return ALRINOR.Zeno.AppCore.Strings.LicenseBrowseFileTitle;
        }


        protected override void InitFromBundle(IMvxBundle parameters)
        {

            try
            {
                base.InitFromBundle(parameters);

                // we need product type only for license import via web interface (V1/V2)
                if (m_fileSelectionController is ILicenseFileController &&
                    parameters.Data.ContainsKey(BundleParameters.ProductType) &&
                    m_fileSelectionController is ILicenseFileControllerEvents)
                {
                    // Enum.Parse throws on an unknown name. The catch logs it, leaving the
                    // controller with no product type and no handlers, while the base
                    // initialisation has already run.
                    var productType = (ProductType) Enum.Parse(typeof (ProductType), parameters.Data[BundleParameters.ProductType]);
                    ((ILicenseFileController) m_fileSelectionController).ProductType = productType;

                    ((ILicenseFileControllerEvents)m_fileSelectionController).OnLicensesAddStarted += () =>
                    {
                        // remove menu (will be restored after import)
                        if (m_dialog != null)
                        {
                            m_dialog.ShowMenuBar = false;
                        }
                    };

                    ((ILicenseFileControllerEvents)m_fileSelectionController).OnLicensesAddFinished += 
                        (IEnumerable<ILicenseAddInfo> licenseInfo) => { };
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public LicenseListViewModel()
        {
        }
    }
}
