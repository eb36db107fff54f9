/*
 * Turns the events of one file transfer into feedback for the user: progress and pause
 * notifications, a completion notice, and short messages sent through the callback given at
 * construction. Each notification change is posted to the main thread through the MvvmCross
 * dispatcher. A failure inside those posted actions is logged, not rethrown. When a transfer
 * finishes, the local files it reports are deleted before the completion notice is queued.
 */
using Android.Content;
using Android.Widget;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Framework;
using MvvmCross.Platform.Core;
using System;
using System.IO;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{

    class LayerCloudStorageEvents
    {
        /// <summary>
        /// Optional sink for short messages. When it is null, ShowMessage does nothing, and
        /// LayerFileCloudStorageExportController builds this class that way.
        /// </summary>
        private readonly Action<string> m_messageFunction;

        internal LayerCloudStorageEvents(Action<string> messageFunction)
        {
            this.m_messageFunction = messageFunction;
        }

        readonly static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal void OnFileTransferDone(FileTransferEventArgs eventargs)
        {
            // Only the done-specific arguments carry FilePaths. For any other argument type no
            // files are deleted, but the completion notice is still shown.
            if (eventargs is FileTransferDoneEventArgs)
            {
                var eventArgs = (FileTransferDoneEventArgs)eventargs;
                foreach (var file in eventArgs.FilePaths)
                {
                    // Each key is used as a local path. Deletion runs on the calling thread,
                    // before the main-thread notice is queued.
                    File.Delete(file.Key);
                }
            }

            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() => {
                try
                {
                    NotificationManager.GetInstance().Add(new Notification(Strings.LayersUploadedMessage, ""));
                    ShowMessage(Strings.LayersUploadedMessage);

                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

        }
        internal void ProgressDownloadNotification(FileTransferEventArgs eventargs)
        {
            INotification notification = new Notification(Strings.LayersUploadingMessage, "");
            // The same ID is set on every call, so every progress update refers to one
            // notification.
            notification.ID = 10003;

            if (eventargs is FileTransferProgressEventArgs)
            {
                // Progress is scaled by 100 and truncated to a byte, so a Progress of 0.42 is
                // shown as 42. Without progress arguments the title stays the uploading message.
                notification.Title = string.Format(Strings.LayersUploadProgress, (byte)(((FileTransferProgressEventArgs)eventargs).Progress * 100));
            }
            notification.Message = Strings.LayersUploadingMessage;
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() => {
                try
                {
                    NotificationManager.GetInstance().Update(notification);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

        }

        internal void ResumeDownloadNotification(FileTransferEventArgs eventargs)
        {
            INotification resumeNotification = new Notification();
            resumeNotification.ID = 10004;
            resumeNotification.Title = Strings.LayerUploadPausedTitle;
            resumeNotification.Message = Strings.LayerUploadPausedMessage;

            // A click resumes the transfer. It then rewrites this same notification object as
            // resumed and posts it again.
            resumeNotification.NotificationClicked += (notification) =>
            {
                eventargs.FileTransfer.Resume();

                resumeNotification.Title = Strings.LayerUploadResumedTitle;
                resumeNotification.Message = Strings.LayerUploadResumedMessage;
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        NotificationManager.GetInstance().Update(resumeNotification);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });
            };

            // This method handles both pause and stop, so either event shows the resumable
            // notification.
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    NotificationManager.GetInstance().Update(resumeNotification);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
        }

        internal void StartDownloadNotification(FileTransferEventArgs eventargs)
        {
            // This only shows a message, so nothing appears when no message callback was supplied.
            ShowMessage(Strings.LayersUploadingMessage);
        }


        internal void ShowMessage(string message)
        {
            if (m_messageFunction != null)
            {
                m_messageFunction(message);
            }
        }
    }
}
