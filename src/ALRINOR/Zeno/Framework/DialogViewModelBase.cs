/*
 * Base for dialog view models. It exposes Ok, Cancel and custom commands, announces itself on the
 * messenger when built, and closes by raising a property-changed notification named after a
 * DialogAutoClose hint.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Windows.Input;

namespace ALRINOR.Zeno.Framework
{
    public class DialogViewModelBase : MvxViewModel, IDialog
    {
        private bool m_IsClosing;

        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Resolved by a property initializer, which runs before the constructor body, so it is
        /// ready when the constructor publishes.
        /// </summary>
        protected IMvxMessenger Messenger { get; } = Mvx.Resolve<IMvxMessenger>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogViewModelBase()
        {
            //Send Notification that ViewModel is created
            Messenger.Publish<DialogCreatedNotification>(new DialogCreatedNotification(this));
        }

        public virtual ICommand CancelCommand
        {
            get
            {
                return new MvxCommand(OnCancel);
            }
        }

        protected virtual void OnCancel()
        {
            Close(DialogAutoClose.Cancel);
        }

        public virtual ICommand OkCommand
        {
            get
            {
                return new MvxCommand(OnOk);
            }
        }

        public ICommand CustomCommand
        {
            get
            {
                return new MvxCommand<object>(OnCustom);
            }
        }

        protected virtual void OnCustom(object obj)
        {

        }

        protected virtual void OnOk()
        {
            Close(DialogAutoClose.Ok);
        }

        /// <summary>
        /// Only the first call raises its hint. Nothing here clears m_IsClosing, so later calls,
        /// e.g. Cancel after Ok, are ignored.
        /// </summary>
        public virtual void Close(string closeHint = DialogAutoClose.NoCommand)
        {
            if (m_IsClosing)
                return;

            m_IsClosing = true;

            // The hint is sent as the property name, so listeners must compare PropertyName with
            // the DialogAutoClose strings.
            RaisePropertyChanged(closeHint);
        }

        public virtual void OnExit()
        {

        }
    }
}
