using System;
using Android.Graphics;
using Android.Webkit;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Reports finished pages and load errors of a web view as events
    /// </summary>
    public class ZenoWebViewClient : WebViewClient
    {
        public event EventHandler<string> PageFinished;
        public event EventHandler<ClientError> ErrorReceived;

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            PageFinished?.Invoke(this, url);
        }

        public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
            base.OnReceivedError(view, errorCode, description, failingUrl);
            ErrorReceived?.Invoke(this, errorCode);
        }
    }

    /// <summary>
    /// Reports the load progress of a web view (0 to 100) as an event
    /// </summary>
    public class ZenoWebChromeClient : WebChromeClient
    {
        public event EventHandler<int> ProgressChanged;

        public override void OnProgressChanged(WebView view, int newProgress)
        {
            base.OnProgressChanged(view, newProgress);
            ProgressChanged?.Invoke(this, newProgress);
        }
    }
}
