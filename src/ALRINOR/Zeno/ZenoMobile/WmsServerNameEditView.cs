/*
 * Builds the dialog for renaming a WMS server from a layout bound to the fragment's view model and
 * closes it when the view model reports that it has closed. OnCreateDialog attaches the dialog to
 * the activity currently on top and sizes it to its content. It then subscribes to the
 * IDialogEvents.OnClosed event so that the view model, not the fragment, decides when the dialog
 * is dismissed.
 */
using Android.App;
using Android.OS;
using Android.Views;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class WmsServerNameEditView : ZenoDialog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Dialog m_dialog;

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                // The binding context has to exist before BindingInflate, because that call wires
                // the layout's bindings to the view model.
                this.EnsureBindingContextSet(savedInstanceState);
                View view = (this.BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.dialog_wms_service_edit, null);
                this.m_dialog = new Dialog(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
                this.m_dialog.SetContentView(view);
                this.m_dialog.SetTitle(Strings.RenameWmsServerNameDialogTitle);

                // Leaves the screen behind undimmed, and ignoring outside taps means a stray touch
                // cannot close the dialog while a name is being edited.
                this.m_dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
                this.m_dialog.SetCanceledOnTouchOutside(false);
                this.m_dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);

                (ViewModel as IDialogEvents).OnClosed += (result) =>
                    {
                        try
                        {
                            this.m_dialog.Dismiss();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // If any step throws, the error is logged and whatever m_dialog holds is returned,
            // which is null if construction failed before the Dialog was created.
            return this.m_dialog;
        }
    }
}
