/*
 * Builds an alert dialog over the current top activity whose content is a web view bound to the
 * view model. It loads the view model's page into that web view, and it reloads whenever the view
 * model reports a new Url, Html or Text. OnCreateDialog inflates the layout through the binding
 * context and subscribes to PropertyChanged. LoadContent reads Url first and falls back to Html.
 * The view model's OnClosed event cancels the created dialog.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.AppCore
{
  /// <summary>
  /// Web pop-up bound to WebViewDialogViewModel. The web view shows Url, or else Html (Text); a close
  /// from the view model cancels the dialog.
  /// </summary>
  class WebViewDialogView : MvxDialogFragment<WebViewDialogViewModel>
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private WebView m_webView;

    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      // The builder takes the activity that is on top when the dialog is created.
      var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
      try
      {
        // The binding context has to exist before BindingInflate, which binds the inflated layout
        // to the view model.
        this.EnsureBindingContextSet(savedInstanceState);

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.web_view_dialog, null);
        m_webView = rootView.FindViewById<WebView>(Resource.Id.webview);
        LoadContent();
        // The release notes arrive after the dialog is shown.
        this.ViewModel.PropertyChanged += ViewModel_PropertyChanged;

        dialog.SetView(rootView);
      }
      catch (Exception ex)
      {
        log.Error(ex);
      }

      var dlg = dialog.Create();

      if (this.ViewModel != null)
      {
        // The dialog is cancelled when the view model closes, and the result argument is not used
        // here.
        this.ViewModel.OnClosed += (DialogViewResult result) =>
        {
          dlg.Cancel();
        };
      }

      return dlg;
    }

    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Url" || e.PropertyName == "Html" || e.PropertyName == "Text")
      {
        LoadContent();
      }
    }

    private void LoadContent()
    {
      // A non-empty Url wins. Otherwise Html is loaded as an HTML string, so with Url "" and Html
      // "<p>Hi</p>" the dialog shows that paragraph.
      if (!string.IsNullOrEmpty(this.ViewModel.Url))
      {
        m_webView.LoadUrl(this.ViewModel.Url);
      }
      else
      {
        m_webView.LoadData(this.ViewModel.Html, "text/html", "utf-8");
      }
    }
  }
}
