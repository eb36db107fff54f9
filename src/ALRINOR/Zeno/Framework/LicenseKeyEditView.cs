/*
 * A dialog fragment for editing a license key. It inflates a layout with bindings, wraps it in a
 * plain Dialog tied to the current top activity, and dismisses that dialog when the view model
 * raises OnClosed.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using ALRINOR.Zeno.AppCore;
using log4net;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.Framework
{
    public class LicenseKeyEditView : ZenoDialog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private Dialog m_dialog;

        public LicenseKeyEditViewModel ViewModel { get { return base.ViewModel as LicenseKeyEditViewModel; } }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                //avoid reset of binding context
                EnsureBindingContextSet(savedInstanceState);
                // BindingInflate connects the layout's bindings to this fragment's binding
                // context, which EnsureBindingContextSet prepared just before.
                View view = (this.BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext).BindingInflate(Resource.Layout.license_key_edit, null);

                IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
                // The dialog's parent is whichever activity MvvmCross reports as topmost, not this
                // fragment's own Activity.
                m_dialog = new Dialog(mvxAndroidCurrentTopActivity.Activity);

                m_dialog.SetContentView(view);
                m_dialog.SetTitle(ViewModel.Title);
                // The dialog does not dim what lies behind it, does not cancel on an outside
                // touch, and sizes its window to its content.
                m_dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
                m_dialog.SetCanceledOnTouchOutside(false);
                m_dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);

                // Dismissal is tied to the view model closing, and the result argument is not
                // used.
                ViewModel.OnClosed += (result => { m_dialog.Dismiss(); });
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // If setup throws, the exception is logged and whatever m_dialog holds is returned,
            // which is null after a failed first call.
            return m_dialog;
        }
    }
}
