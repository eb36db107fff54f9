/*
 * A settings list entry that, when selected, opens a web view dialog showing the bundled license
 * text from the app's assets.
 */
using System;
using System.Reflection;
using Android.Content;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using Android.Net;
using static ALRINOR.Zeno.AppCore.AppUtilities;
using ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class OpenSourceInfoSettingsItemViewModel : SettingsItemViewModel
    {
		#region Private Data
		static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion
		public OpenSourceInfoSettingsItemViewModel()
        {
            Title = ALRINOR.Zeno.AppCore.Strings.OpenSource;
        }

        protected override void Selected()
        {
            try
            {
                WebViewDialogViewModel vm = new WebViewDialogViewModel();
                vm.Url = "file:///android_asset/ZenoConnectLicenses.txt";
                MvxExtensions.ShowDialogViewModel(null, vm);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
