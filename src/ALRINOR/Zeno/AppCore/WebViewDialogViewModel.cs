/*
 * Holds what a dialog's web view shows, either a URL or HTML text, along with an Indeterminate
 * flag, and reports when the dialog closes. The constructor wires OK and Cancel to InvokeOnClosed
 * but hides both menubar buttons. Each content property raises its own property-changed
 * notification so a bound view can reload.
 */
using System;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.AppCore
{
	/// <summary>
	/// ViewModel for a <see cref="WebView"/> in a dialog.
	/// </summary>
	public class WebViewDialogViewModel : MvxViewModel, IDialogEvents
	{
		static readonly ILog log = LogManager.GetLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

		public WebViewDialogViewModel ()
		{
			AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel ();
			AcceptCancelMenubarViewModel.Apply = new MvxCommand (() => {
				InvokeOnClosed (DialogViewResult.OK);
			});
			AcceptCancelMenubarViewModel.Cancel = new MvxCommand (() => {
				InvokeOnClosed (DialogViewResult.Cancel);
			});
			AcceptCancelMenubarViewModel.IsCancelVisible = false;
			AcceptCancelMenubarViewModel.IsOkVisible = false;
		}

		private string m_url;
		public string Url {
			get { return m_url;}
			set {
				m_url = value;
				RaisePropertyChanged (() => Url);
			}
		}

		private string m_text;
		/// <summary>
		/// The HTML content to load with data-uri
		/// </summary>
		public string Html {
			get { return m_text;}
			set {
				m_text = value;
				RaisePropertyChanged (() => Html);
			}
		}

		/// <summary>
		/// Text uses the same m_text field as Html, so setting either one changes what both getters
		/// return. Only the property actually set raises a change notification.
		/// </summary>
		public string Text {
			get { return m_text;}
			set {
				m_text = value;
				RaisePropertyChanged (() => Text);
			}
		}

		private OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
		public OkCancelMenubarViewModel AcceptCancelMenubarViewModel {
			get { return m_acceptCancelMenubarViewModel;}
			set {
				m_acceptCancelMenubarViewModel = value;
				RaisePropertyChanged (() => AcceptCancelMenubarViewModel);
			}
		}

		private bool m_indeterminate;
		public bool Indeterminate {
			get { return m_indeterminate;}
			set {
				m_indeterminate = value;
				RaisePropertyChanged (() => Indeterminate);
			}
		}

		#region IDialogEvents Members


		public event DialogEvents.OnClosedEventHandler OnClosed;

		/// <summary>
		/// The delegate is copied to a local before the null check, so an unsubscribe between the
		/// check and the call cannot leave a null delegate. Exceptions from handlers are logged,
		/// not rethrown.
		/// </summary>
		protected void InvokeOnClosed (DialogViewResult result)
		{
			try {
				DialogEvents.OnClosedEventHandler closed = OnClosed;
				if (closed != null) {
					closed (result);
				}
			} catch (Exception ex) {
				log.Error (ex);
			}
		}
		#endregion
	}
}
