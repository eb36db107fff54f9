/*
 * An activity that hosts a WebView for a cloud-storage sign-in page and reports each finished page
 * URL back to the view model. Load progress goes to the window progress bar, and host-lookup
 * failures go to the view model's ConnectionError. Session cookies are removed when the activity
 * is destroyed.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    [Activity(Icon = "@drawable/rtk_internet")]
    public class OauthWebbrowserView : ZenoActivity<OauthWebbrowserViewModel>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private WebView m_webView;
        private OauthWebbrowserViewModel ViewModel { get { return base.ViewModel as OauthWebbrowserViewModel; } }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // Window features must be requested before any content is set, so this call comes
                // before base.OnCreate and SetContentView.
                base.RequestWindowFeature((int)WindowFeatures.Progress);

                base.OnCreate(bundle);
                Title = ALRINOR.Zeno.AppCore.Strings.CloudStorageAuthenticationTitle;
                SetContentView(Resource.Layout.web_browser_view);

                m_webView = FindViewById<WebView>(Resource.Id.webbrowser);
                // Stops the WebView from offering to store passwords that are typed in.
                m_webView.Settings.SavePassword = false;

                ZenoWebViewClient client = new ZenoWebViewClient();
                // Writes each finished page's URL to ViewModel.Url, so the view model sees every
                // page the flow reaches.
                client.PageFinished += delegate(object sender, string s) { ViewModel.Url = s; };
                client.ErrorReceived += delegate(object sender, ClientError error)
                {
                    // Only host-lookup failures are passed on; all other client errors are
                    // ignored.
                    switch (error)
                    {
                        case ClientError.HostLookup:
                            ViewModel.ConnectionError();
                            break;
                    }
                };

                ZenoWebChromeClient chromeClient = new ZenoWebChromeClient();
                // Multiplies the chrome client's figure by 100 to fit the window progress scale,
                // which ends at 10000; e.g. 50 becomes 5000.
                chromeClient.ProgressChanged += delegate(object sender, int i) { base.SetProgress(i * 100); };
                m_webView.Settings.JavaScriptEnabled = true;
                m_webView.SetWebViewClient(client);
                m_webView.SetWebChromeClient(chromeClient);
                m_webView.LoadUrl(ViewModel.Url);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // Reloads ViewModel.Url on every resume. Because PageFinished keeps that URL
                // updated, returning to the activity reopens the last finished page.
                m_webView.LoadUrl(ViewModel.Url);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                // Removes session cookies so that a later sign-in does not carry over this
                // session.
                CookieManager.Instance.RemoveSessionCookie();
                base.OnDestroy();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
