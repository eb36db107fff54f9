/*
 * Opens dialog view models through MvvmCross navigation and sends their results to a callback
 * through the messenger. Each Show call first swaps the DialogMessage subscription for one bound
 * to the new callback. It then navigates to T and returns the dialog that announced itself with
 * DialogCreatedNotification in the meantime. The overloads with two type parameters add a
 * ContentType entry holding C's assembly-qualified name, then call the matching one-type overload.
 */
using System;
using ALRINOR.Zeno.Framework;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Reflection;
using System.Linq;
using System.Diagnostics.Contracts;

namespace ALRINOR.Zeno.Framework
{
    public class DialogService : MvxViewModel, IDialogService
    {
        #region Tokens
        /// <summary>
        /// Only one callback subscription is active at a time, and each Show call replaces it.
        /// </summary>
        private MvxSubscriptionToken m_DialogToken = null;
        private MvxSubscriptionToken m_CreationToken = null;
        #endregion

        #region Members
        private IMvxMessenger m_Messenger;
        /// <summary>
        /// Created sets this field and WaitForDialog clears it, so each announced dialog is
        /// returned at most once.
        /// </summary>
        IDialog m_LastDialog = null;
        #endregion

        public DialogService(IMvxMessenger messenger)
        {
            this.m_Messenger = messenger;
        }

		public IDialog ShowDialogViewModel<T>(Action<IDialogMessage> callback, object parameterValuesObject) where T : IDialog
		{
			this.EnsureToken(callback);
			this.ShowViewModel<T>(parameterValuesObject);
			// Non-null only if the dialog published DialogCreatedNotification while ShowViewModel
			// ran; otherwise null.
			return this.WaitForDialog();
		}

        public IDialog ShowDialogViewModel<T> (Action<IDialogMessage> callback, IDictionary<string, string> parameterValues) where T : IDialog
        {
            this.EnsureToken(callback);
            this.ShowViewModel<T> (parameterValues);
            return this.WaitForDialog();
        }

        public IDialog ShowDialogViewModel<T>(Action<IDialogMessage> callback, IMvxBundle parameterBundle) where T : IDialog
        {
            this.EnsureToken (callback);
            this.ShowViewModel<T> (parameterBundle);
            return WaitForDialog();
        }

        public IDialog ShowDialogViewModel<T>(Action<IDialogMessage> callback) where T : IDialog
        {
            this.EnsureToken (callback);
            this.ShowViewModel<T> ();
            return this.WaitForDialog();
        }


        private void EnsureToken(Action<IDialogMessage> callback)
        {
            // After the old subscription is removed, any later DialogMessage, even one from an
            // earlier dialog, reaches only the newest callback.
            if (this.m_DialogToken != null)
            {
                this.m_Messenger.Unsubscribe<DialogMessage> (m_DialogToken);
                this.m_DialogToken.Dispose ();
            }

            this.m_DialogToken = this.m_Messenger.Subscribe<DialogMessage>(
                (DialogMessage m) => { callback?.Invoke(m); });

            this.m_CreationToken = this.m_Messenger.Subscribe<DialogCreatedNotification> (Created);
        }

        private void Created(DialogCreatedNotification message)
        {
            this.m_LastDialog = message.Dialog;
        }
        
        /// <summary>
        /// This method does not block. It takes the dialog recorded so far and resets the field, so
        /// a second call returns null until another notification arrives.
        /// </summary>
        private IDialog WaitForDialog()
        {
            var d = m_LastDialog;
            m_LastDialog = null;
            return d;
        }




        #region Typed

        public IDialog ShowDialogViewModel<T, C>(Action<IDialogMessage> callback) where T : IDialog
        {
            // Here the bundle holds exactly one entry, ContentType, whose value is the
            // assembly-qualified name of C.
            return this.ShowDialogViewModel<T>(callback, new MvxBundle(new Dictionary<string, string>
            {            
                { "ContentType", typeof(C).AssemblyQualifiedName }
            }));
        }

        public IDialog ShowDialogViewModel<T, C>(Action<IDialogMessage> callback, object parameterValuesObject) where T : IDialog
        {
			// Throws if parameterValuesObject is null, because GetType is called on it.
			var t = parameterValuesObject.GetType();
			// Each public property becomes a string entry. A property whose value is null becomes
			// a null entry, and a ContentType property is replaced on the next line.
			var dictionary = t.GetProperties().ToDictionary(p => p.Name, p => t.GetProperty(p.Name).GetValue(parameterValuesObject)?.ToString());
            dictionary["ContentType"] = typeof(C).AssemblyQualifiedName;

			return this.ShowDialogViewModel<T>(callback, dictionary);
        }

        public IDialog ShowDialogViewModel<T, C> (Action<IDialogMessage> callback, IDictionary<string, string> parameterValues) where T : IDialog
        {
            // This writes into the caller's dictionary, so the ContentType entry stays there after
            // the call.
            parameterValues ["ContentType"] = typeof(C).AssemblyQualifiedName;
            return this.ShowDialogViewModel<T>(callback, parameterValues);
        }

        public IDialog ShowDialogViewModel<T, C> (Action<IDialogMessage> callback, IMvxBundle parameterBundle) where T : IDialog
        {
            // This changes the caller's bundle Data in the same way, overwriting any existing
            // ContentType.
            parameterBundle.Data ["ContentType"] = typeof(C).AssemblyQualifiedName;
            return this.ShowDialogViewModel<T>(callback, parameterBundle);
        }
        #endregion

    }
}
