/*
 * Turns the picture dialog's two commands into one close event: choosing from the gallery raises
 * OnClose with TakePicture false, and taking a new picture raises it with true. Each command is
 * built on the first read of its property and then reused.
 */
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using log4net;
using MvvmCross.Core.ViewModels;
using System;
using System.Reflection;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Carries the user's choice to OnClose handlers: true comes from the take-new-picture command,
    /// false from the gallery command.
    /// </summary>
    public class DialogPictureEventArgs : EventArgs
    {
        private bool m_bNewPicture = false;

        #region Properties

        public bool TakePicture
        {
            get
            {
                return m_bNewPicture;
            }

            set
            {
                m_bNewPicture = value;
            }
        }

        #endregion

        #region ctor

        public DialogPictureEventArgs()
        {

        }

        #endregion
    }

    internal class DialogPictureViewModel : MvxViewModel
    {
        private MvxCommand m_cmdChooseFromGallery;
        private MvxCommand m_cmdTakeNewPicture;

        #region EventHandler
        /// <summary>
        /// Declared with plain EventArgs, but Close is the only place that raises it and passes a
        /// DialogPictureEventArgs, so handlers cast the args to read TakePicture.
        /// </summary>
        public event EventHandler<EventArgs> OnClose;

        public event EventHandler<EventArgs> OnCancelButtonClick;
        #endregion

        /// <summary>
        /// The debug line runs on every read of this property, for example each time a view binds
        /// to it, not only when the command executes.
        /// </summary>
        public ICommand ChooseFromGallery
        {
            get
            {
                log.Debug("From Gallery");
                m_cmdChooseFromGallery = m_cmdChooseFromGallery ??
                      new MvxCommand(DoChooseFromGallery);
                return m_cmdChooseFromGallery;
            }
        }

        public ICommand TakeNewPicture
        {
            get
            {
                log.Debug("New Picture");
                m_cmdTakeNewPicture = m_cmdTakeNewPicture ??
                      new MvxCommand(DoTakeNewPicture);
                return m_cmdTakeNewPicture;
            }
        }

        #region Methods

        /// <summary>
        /// Nothing happens when no handler is attached. An exception thrown by a handler is logged
        /// and swallowed, so the command that called this never fails.
        /// </summary>
        public void Close(bool newPicture)
        {
            try
            {
                if (OnClose != null)
                {
                    DialogPictureEventArgs args = new DialogPictureEventArgs();
                    args.TakePicture = newPicture;
                    OnClose(this, args);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        #endregion

        void DoChooseFromGallery()
        {
            log.Debug("From Gallery");
            this.Close(false);
        }

        void DoTakeNewPicture()
        {
            log.Debug("New Picture");
            this.Close(true);
        }

        #region "Logs"
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }

}
