/*
 * Builds the layer edit dialog from a data-bound layout, sized to its content, without dimming the
 * screen behind it, and dismisses it when the view model raises OnClosed.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Binding.Droid.BindingContext;

using log4net;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class LayerEditView : Framework.ZenoDialog
	{
		Dialog m_dialog;
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		public override Dialog OnCreateDialog (Bundle savedInstanceState)
		{
			// The dialog is created on the current top activity before the try, so a bare dialog
			// is still returned when setup fails.
			m_dialog = new Dialog (Mvx.Resolve<IMvxAndroidCurrentTopActivity> ().Activity);
			try{
				// The binding context has to be set before BindingInflate so the inflated layout
				// binds against this dialog's view model.
				EnsureBindingContextSet(savedInstanceState);
				var view = this.BindingInflate (Resource.Layout.layer_edit_view, null) as View;
				m_dialog.SetContentView (view);
				m_dialog.SetTitle(Strings.EditLayerDialogTitle);

				m_dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
				// Touches outside the window do not cancel the dialog.
				m_dialog.SetCanceledOnTouchOutside(false);
				m_dialog.Window.SetLayout (WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);

				(ViewModel as ALRINOR.Zeno.Framework.IDialogEvents).OnClosed +=
					(ALRINOR.Zeno.Framework.DialogViewResult result) =>
					{
						m_dialog.Dismiss();		
					};
			}
			catch (Exception ex) {
				log.Error (ex);
			}
				return m_dialog;
		}
	}
}
