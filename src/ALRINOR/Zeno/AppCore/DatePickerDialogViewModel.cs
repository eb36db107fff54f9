/*
 * Holds the date chosen in a picker dialog and reports how the dialog was closed. The constructor
 * wires the OK and Cancel commands of its menubar view model. Each command raises OnPreClosing and
 * then OnClosed with the matching DialogViewResult, and subscribers read Date while handling those
 * events. Date and the menubar view model raise property-changed notifications, so a bound view
 * follows their changes.
 */
using System;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.AppCore
{
	public class DatePickerDialogViewModel : MvxViewModel, IDialogViewModel
	{
		private static readonly ILog log = LogManager.GetLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

		public DatePickerDialogViewModel ()
		{
			Title = Strings.DatePickerDialogTitle;

			AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel ();
			// OnPreClosing always runs before OnClosed. If a pre-closing handler throws, OnClosed
			// is skipped and the exception is only logged, so no close event reaches the caller.
			AcceptCancelMenubarViewModel.Apply = new MvxCommand (() => {
				try{
					if (OnPreClosing != null) {
						OnPreClosing (DialogViewResult.OK);
					}
					if (OnClosed != null) {
						OnClosed (DialogViewResult.OK);
					}
				}catch(Exception ex){
					log.Error(ex);
				}
			});
			// This follows the same sequence as Apply but passes Cancel as the result, and Date is
			// left as it is.
			AcceptCancelMenubarViewModel.Cancel = new MvxCommand (() => {
				try{
					if (OnPreClosing != null) {
						OnPreClosing (DialogViewResult.Cancel);
					}
					if (OnClosed != null) {
						OnClosed (DialogViewResult.Cancel);
					}
				}catch(Exception ex){
					log.Error(ex);
				}
			});
		}

		private OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
		public OkCancelMenubarViewModel AcceptCancelMenubarViewModel {
			get { return m_acceptCancelMenubarViewModel;}
			set {
				m_acceptCancelMenubarViewModel = value;
				RaisePropertyChanged (() => AcceptCancelMenubarViewModel);
			}
		}

		private DateTime m_date;
		public DateTime  Date {
			get { return m_date;}
			set {
				m_date = value;
				RaisePropertyChanged (() => Date);
			}
		}

		#region IDialogEvents Members
		public event DialogEvents.OnClosedEventHandler OnClosed;
		public event DialogEvents.OnClosedEventHandler OnPreClosing;
		#endregion

		#region IDialogViewModel Members
		public System.Windows.Input.ICommand Apply {
			get;
			private set;
		}
		public System.Windows.Input.ICommand Cancel {
			get;
			private set;
		}
		public string Message {
			get;
			set;
		}
		public string Title {
			get;
			set;
		}
		#endregion
	}
}
