/*
 * Dialog fragment for choosing a color. It inflates a picker and a panel previewing the new color,
 * starts both at the view model's color, and keeps the view model and the ColorChanged event in
 * step with every picker change. Tapping the preview panel commits the color, dismisses the dialog
 * and runs the view model's Apply command. The view model's OnClosed event also dismisses it.
 * Colors pass between System.Drawing.Color in the view model and Android.Graphics.Color in the
 * views as ARGB integers.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

using ALRINOR.Zeno.UIControls;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/add_data")]
    public class ColorPickerDialogView : MvxDialogFragment, View.IOnClickListener
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised on each picker change, and again with the final color when the panel is tapped.
        /// </summary>
        public event ColorChangedEventHandler ColorChanged;

        private ColorPickerView m_viewClrPicker = null;
        private ColorPickerPanelView m_clrPnlNewColor = null;

        /// <summary>
        /// The same object as ViewModel, cast once in OnCreateDialog; OnClick uses it for the Apply
        /// and Cancel commands.
        /// </summary>
        private Framework.IDialogViewModel m_viewModel;

        private void OnCloseDialog(Framework.DialogViewResult eResult)
        {
            try
            {
                this.DismissAllowingStateLoss();
                // The panel is disposed after the dismissal call.
                m_clrPnlNewColor.Dispose();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            var myDialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                this.EnsureBindingContextSet(savedState);

                (ViewModel as Framework.IDialogEvents).OnClosed += OnCloseDialog;

                //INFO: find our main view/layout...
                #region main layout
                var dialogView = this.BindingInflate(Resource.Layout.ColorPickerView, null);
                m_viewClrPicker = dialogView.FindViewById<ColorPickerView>(Resource.Id.clrPicker);
                m_clrPnlNewColor = dialogView.FindViewById<ColorPickerPanelView>(Resource.Id.pnlNewColor);

                // Shows the alpha slider so transparency can be chosen as well.
                m_viewClrPicker.AlphaSliderVisible = true;

                var mainSaveButtonsLayout = dialogView.FindViewById<RelativeLayout>(Resource.Id.mainInnerLayout);

                //INFO: set binding stuff to our generic buttons....
                var saveButtonsView = this.BindingInflate(Resource.Layout.OkCancelButtonsView, null);

                mainSaveButtonsLayout.AddView(saveButtonsView);
                #endregion

                m_viewModel = (Framework.IDialogViewModel)ViewModel;

                // ToArgb packs alpha, red, green and blue into one int, from which the matching
                // Android color is built.
                var initColor = new Android.Graphics.Color(((ColorPickerDialogViewModel)m_viewModel).Color.ToArgb());

                // This fragment is the panel's click listener, so a tap on the panel reaches
                // OnClick.
                m_clrPnlNewColor.SetOnClickListener(this);

                // Each picker change updates the preview panel first, then writes the panel's
                // color back to the view model and raises ColorChanged.
                m_viewClrPicker.ColorChanged += (sender, args) =>
                {
                    m_clrPnlNewColor.Color = args.Color;
                    ((ColorPickerDialogViewModel)m_viewModel).Color = System.Drawing.Color.FromArgb(m_clrPnlNewColor.Color.ToArgb());
                    ColorChanged?.Invoke(this, new ColorChangedEventArgs { Color = m_clrPnlNewColor.Color });
                };

                // The panel and the picker both start at the view model's color.
                m_clrPnlNewColor.Color = initColor;
                m_viewClrPicker.Color = initColor;

                myDialogBuilder.SetTitle(((Framework.IDialogViewModel)ViewModel).Title);
                myDialogBuilder.SetView(dialogView);

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return myDialogBuilder.Create();
        }

        /// <summary>
        /// A click on the pnlNewColor panel raises ColorChanged, stores the color and, after
        /// dismissal, runs Apply. A click from any other view only dismisses and runs Cancel.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                var bOK = false;

                if (v.Id == Resource.Id.pnlNewColor)
                {
                    bOK = true;
                    var color = m_clrPnlNewColor.Color;
                    ColorChanged?.Invoke(this, new ColorChangedEventArgs { Color = color });
                    ((ColorPickerDialogViewModel)m_viewModel).Color = System.Drawing.Color.FromArgb(color.ToArgb());
                }

                System.GC.Collect();
                // The dialog is dismissed before the chosen command runs.
                this.Dismiss();
                
                if(bOK)
                    m_viewModel.Apply.Execute(null);
                else
                    m_viewModel.Cancel.Execute(null);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
    }
}
