/*
 * Holds the registered IApplication as static state and offers static helpers that show
 * confirmation dialogs. ShowInfo shows a dialog with only an accept button and returns at once,
 * while ShowMessage waits for the dialog to close and returns the user's choice.
 */
using System;
using System.Threading.Tasks;


using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Provider;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;

using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.MapRenderEngine;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.Framework
{
	public abstract class ZenoApp
	{
		private static IApplication m_app = null;


		public ZenoApp()
		{
		}

		public static IApplication GetInstance()
		{
			// Null until Register is called; a later Register replaces the instance for every
			// caller.
			return m_app;
		}

		public static void Register(IApplication app)
		{
			m_app = app;
		}

		public static void ShowInfo(string strTitle, string strInfo)
		{
            var pParameter = new ConfirmationDialogViewModel()
            {
                Title = strTitle,
                Message = strInfo,
                CancelVisibility = ZenoVisibility.Gone,
                AcceptButtonText = Strings.Ok
            };

            MvxExtensions.ShowDialogViewModel(null, pParameter);
		}

        public async static Task<DialogViewResult> ShowMessage(string strTitle, string strMessage,
                                                               string strAcceptText, string strCancelText)
		{
		    // Stays None unless OnClosed reports a result.
		    DialogViewResult result = DialogViewResult.None;

            var pParameter = new ConfirmationDialogViewModel()
            {
                Title = strTitle,
                Message = strMessage,
                OkVisibility = string.IsNullOrEmpty(strAcceptText) ? ZenoVisibility.Gone: ZenoVisibility.Visible,
                CancelVisibility = string.IsNullOrEmpty(strCancelText) ? ZenoVisibility.Gone : ZenoVisibility.Visible,
                AcceptButtonText = string.IsNullOrEmpty(strAcceptText) ? "" : strAcceptText,
                CancelButtonText = string.IsNullOrEmpty(strCancelText) ? "" : strCancelText
            };

            // Set by the OnClosed handler and polled below; an empty button text hides that
            // button.
            var dlgClose = false;
		    pParameter.OnClosed += delegate(DialogViewResult dlgResult) 
            { 
                result = dlgResult; 
                dlgClose = true;
            };

            MvxExtensions.ShowDialogViewModel(null, pParameter);

            // Polls the flag every 100 ms on a thread-pool thread instead of blocking the caller;
            // if OnClosed never fires, the returned task never completes.
            await Task.Run(() =>
                {
                    while (!dlgClose)
                    {
                        Task.Delay(100).Wait();
                    };
                });

            return result;
        }
	}
}
