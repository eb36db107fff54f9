/*
 * A bindable two-button menu bar. The captions default to the localized Ok and Cancel strings, the
 * owning dialog assigns the Apply and Cancel commands, and each button's visibility is exposed
 * both as a ZenoVisibility and as a bool.
 */
using System;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;

using Enums = System.Enum;

namespace ALRINOR.Zeno.AppCore
{
	public class OkCancelMenubarViewModel : MvxViewModel
	{
		#region Members
		string m_acceptText;
		string m_cancelText;
		ICommand m_apply;
		ICommand m_cancel;
		private ZenoVisibility m_okVisibility;
		private ZenoVisibility m_cancelVisibility;
		#endregion Members

		public OkCancelMenubarViewModel()
		{
			AcceptButtonText = Strings.Ok;
			CancelButtonText = Strings.Cancel;
		}

		#region Properties
		public string AcceptButtonText
		{
			get { return m_acceptText; }
			set
			{
				m_acceptText = value;
				RaisePropertyChanged(() => AcceptButtonText);
			}
		}

		public string CancelButtonText
		{
			get { return m_cancelText; }
			set
			{
				m_cancelText = value;
				RaisePropertyChanged(() => CancelButtonText);
			}
		}

		/// <summary>
		/// May be set to null; EnterCoordinatesViewModel does this after a failed reprojection.
		/// </summary>
		public ICommand Apply
		{
			get { return m_apply; }
			set
			{
				m_apply = value;
				RaisePropertyChanged(() => Apply);
			}
		}

		public ICommand Cancel
		{
			get { return m_cancel; }
			set
			{
				m_cancel = value;
				RaisePropertyChanged(() => Cancel);
			}
		}

		public ZenoVisibility CancelVisibility
		{
			get { return m_cancelVisibility; }
			set
			{
				m_cancelVisibility = value;
				RaisePropertyChanged(() => CancelVisibility);
			}
		}

		/// <summary>
		/// Writing true maps to Visible and false to Gone, and change notifications are raised for
		/// both properties. Reading returns true only for Visible, so any other visibility reads as
		/// false.
		/// </summary>
		public bool IsCancelVisible
		{
			get { return m_cancelVisibility == ZenoVisibility.Visible; }
			set
			{
				CancelVisibility = value ? ZenoVisibility.Visible : ZenoVisibility.Gone;
				RaisePropertyChanged(() => IsCancelVisible);
			}
		}

		public ZenoVisibility OkVisibility
		{
			get { return m_okVisibility; }
			set
			{
				m_okVisibility = value;
				RaisePropertyChanged(() => OkVisibility);
			}
		}

		/// <summary>
		/// Same mapping as IsCancelVisible, applied to the OK button.
		/// </summary>
		public bool IsOkVisible
		{
			get { return m_okVisibility == ZenoVisibility.Visible; }
			set
			{
				OkVisibility = value ? ZenoVisibility.Visible : ZenoVisibility.Gone;
				RaisePropertyChanged(() => IsOkVisible);
			}
		}
		#endregion Properties
	}
}
