/*
 * Shows a bound dialog listing attribute data types and dismisses it when the view model raises
 * ItemClicked. Outside touches do not close it, but the back key still can, and the activity
 * behind it is not dimmed.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureSchemeAttributeEditorView : ZenoDialog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Dialog m_dialog;

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // Created before the try so a dialog is returned even if binding or inflation fails.
            m_dialog = new Dialog(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);

            try
            {
                EnsureBindingContextSet(savedState);

                View view = (this.BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.FeatureSchemeAttributeEditor, null);

                m_dialog.SetTitle(Strings.AttributeDataType);
                m_dialog.SetContentView(view);
                // Clearing DimBehind leaves the activity underneath at full brightness.
                m_dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
                m_dialog.SetCanceledOnTouchOutside(false);

                m_dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

                ((FeatureSchemeAttributeEditorViewModel)ViewModel).ItemClicked += (sender, args) =>
                    {
                        try
                        {
                            m_dialog.Dismiss();
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                    };
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            return m_dialog;
        }
    }
}
