/*
 * Shows the license information list as a dialog with a fixed title and OK and Cancel commands.
 * Each command calls InvokeOnClose with its own result, and that raises OnClosed for whoever
 * opened the dialog. The rows come from the inherited InitFromBundle, so the dialog lists the same
 * entries as the plain license information view. Message is exposed but is not set anywhere in
 * this class.
 */
using System;
using System.Windows.Input;
using log4net;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{ 
    public class LicenseInformationDialogViewModel : LicenseInformationViewModel, IDialogViewModel
    {
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public LicenseInformationDialogViewModel() : base()
        {
            Title = Strings.LicenseShowTitle;
            Apply = new MvxCommand(() => InvokeOnClose(DialogViewResult.OK));
            Cancel = new MvxCommand(() => InvokeOnClose(DialogViewResult.Cancel));
        }

        public string OKButtonText { get { return Strings.Ok; } }

        void InvokeOnClose(DialogViewResult result)
        {
            try
            {
                // With no subscriber, OK and Cancel have no effect in this class.
                if (OnClosed != null)
                    OnClosed(result);
            }
            catch (Exception e)
            {
                // A listener's exception is logged and swallowed, so pressing OK or Cancel never
                // throws out of the command.
                log.Error(e);
            }
        }


        #region public properties

        /// <summary>
        /// Get the OK command
        /// called when user pressed OK button
        /// </summary>
        public ICommand Apply { get; private set; }
        /// <summary>
        /// ICommand Cancel get
        /// </summary>
        public ICommand Cancel { get; private set; }

        public string Message { get; set; }

        /// <summary>
        /// The title shown in the dialog header
        /// </summary>
        public string Title { get; set; }

        #endregion

        #region IDialogViewModel implmentation

        public event DialogEvents.OnClosedEventHandler OnClosed;
        #endregion
    }
}
