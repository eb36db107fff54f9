/*
 * Defines messenger messages for dialogs. DialogMessage carries a confirm flag and an untyped
 * payload to subscribers. DialogCreatedNotification announces a new dialog.
 */
using MvvmCross.Plugins.Messenger;

namespace ALRINOR.Zeno.Framework
{
	public class DialogMessage : MvxMessage, IDialogMessage
	{
		public DialogMessage(object sender, bool confirm, object payLoad) : base(sender)
		{
			this.Confirm = confirm;
			this.PayLoad = payLoad;
		}

		public bool Confirm
		{
			get;
			private set;
		}

		public object PayLoad
		{
			get;
			private set;
		}
	}

	class DialogCreatedNotification : MvxMessage
	{
		public DialogCreatedNotification(object sender) : base(sender)
		{
			// Null when the sender does not implement IDialog.
			this.Dialog = sender as IDialog;
		}

		public IDialog Dialog
		{
			get;
			private set;
		}
	}
}
