/*
 * Shows software-update state for the Android app through one status-bar notification and installs
 * the downloaded package. RegisterEvents wires the base class events to the handlers here. An
 * available update with a qualifying license posts a notification whose click opens a
 * release-notes dialog, and confirming that dialog starts the download. Progress events keep
 * replacing the notification with a progress bar, and a finished download launches the installer
 * and removes the notification. Notification work is posted to the main thread, and any exception
 * inside it is logged rather than thrown.
 */
namespace ALRINOR.Zeno.AppCore
{
    using System;
    using Android.App;
    using Notification = Android.App.Notification;
    using NotificationManager = Android.App.NotificationManager;
    using Android.Content;
    using Java.IO;
    using ALRINOR.Zeno.Framework;
    using MvvmCross.Platform.Core;
    using System.Threading.Tasks;

    public class MyWorldUpdateManager : MyWorldUpdateManagerBase
    {
        public override void InstallUpdate(string path)
        {
            // Hands the file to the system package installer through an ACTION_VIEW intent with
            // the APK MIME type. NewTask is needed because the activity is started from the
            // application context rather than from an Activity.
            File apkFile = new File(path);

            Intent installIntent = new Intent(Intent.ActionView);
            installIntent.AddFlags(ActivityFlags.NewTask);
            Android.Net.Uri fileUri = Android.Net.Uri.FromFile(apkFile);
            installIntent.SetDataAndType(fileUri, "application/vnd.android.package-archive");
            Application.Context.StartActivity(installIntent);
        }

        /// <summary>
        /// Call this once, because each call adds another copy of every handler and would install
        /// and notify twice per event. InstallUpdate is added to DownloadFinished before
        /// OnDownloadFinished, so the installer launches before the notification is cancelled.
        /// </summary>
        public void RegisterEvents()
        {
            DownloadError += OnDownloadError;
            DownloadFinished += InstallUpdate;
            DownloadFinished += OnDownloadFinished;
            DownloadProgress += OnDownloadProgress;
            UpdateAvailable += OnUpdateAvailable;
        }

        private void OnDownloadFinished(string finishedfile)
        {
            NotificationManager notificationManager = NotificationManager.FromContext(Application.Context);
            // Removes whatever notification currently uses the shared id, which is normally the
            // ongoing progress notification.
            notificationManager.Cancel(10011);
        }

        private void OnDownloadError(Exception error)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        log.Debug("error while downloading update" + error.Message, error);

                        Notification.Builder builder = new Notification.Builder(Application.Context)
                            .SetSmallIcon(Resource.Drawable.zeno_white_small)
                            .SetWhen(0);

                        // The text depends on the exception type. An unregistered-equipment error
                        // gets a title and a message, an invalid-equipment error gets only a
                        // title, and any other error gets the generic download-error text.
                        if (error is MyWorldUpdateManagerBase.MyWorldEquipmentNotRegisteredException)
                        {
                            builder.SetTicker(Strings.MyWorldEquipmentNotRegisteredTitle)
                                   .SetContentTitle(Strings.MyWorldEquipmentNotRegisteredTitle)
                                   .SetContentText(Strings.MyWorldEquipmentNotRegisteredMessage);
                        }
                        else if (error is MyWorldUpdateManagerBase.MyWorldInvalidEquipmentException)
                        {
                            builder.SetTicker(Strings.MyWorldInvalidEquipmentTitle)
                                   .SetContentTitle(Strings.MyWorldInvalidEquipmentTitle);
                        }
                        else
                        {
                            builder.SetTicker(Strings.UpdateNotificationDownloadErrorMessage)
                                   .SetContentTitle(Strings.UpdateNotificationDownloadErrorMessage);
                        }

                        NotificationManager notificationManager = NotificationManager.FromContext(Application.Context);
                        // Posting under the shared id replaces any progress notification, so the
                        // error takes its place in the status bar.
                        notificationManager.Notify(10011, builder.Notification);
                    }
                    catch (Exception exception)
                    {
                        log.Error(exception);
                    }
                });
        }

        private void OnUpdateAvailable(IUpdateInfo updateInfo)
        {
            var config = ZenoApp.GetInstance();
            var product = config.Product;

            // Without a license for the current product, no notification is shown, and the update
            // is ignored apart from a debug log entry.
            var license = LicenseManager.GetInstance().QueryLicense(product);
            if (license == null)
            {
                log.Debug("no valid license for updating product:" + AppUtilities.ToUiString(product));
                return;
            }

            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        Notification.Builder builder = new Notification.Builder(Application.Context);
                        // With auto-cancel set, the notification disappears once it is tapped.
                        builder.SetSmallIcon(Resource.Drawable.zeno_white_small)
                               .SetWhen(0)
                               .SetAutoCancel(true);

                        // The update's release date is checked against the license. If it does not
                        // qualify, the notification only asks for a maintenance renewal and gets
                        // no click action, so no download can start from it.
                        if (!AppUtilities.IsLicenseValidForUpdate(product, updateInfo.Released))
                        {
                            builder.SetContentTitle(string.Format(Strings.UpdateNotificationTitle, AppUtilities.ToUiString(product)))
                                   .SetContentText(Strings.MyWorldMaintanceRenewRequiredMessage);
                        }
                        else
                        {
                            AppUtilities.SetOnClickListener(
                                builder.SetContentTitle(string.Format(Strings.UpdateNotificationTitle, AppUtilities.ToUiString(product)))
                                       .SetTicker(string.Format(Strings.UpdateNotificationTitle, AppUtilities.ToUiString(product)))
                                       .SetContentText(Strings.UpdateNotificationMessage),
                                () =>
                                    {
                                        var vm = new WebViewDialogViewModel
                                        {
                                            Html = Strings.UpdateLoadingReleaseNotes,
                                        };
                                        vm.AcceptCancelMenubarViewModel.IsOkVisible = true;
                                        vm.AcceptCancelMenubarViewModel.IsCancelVisible = true;
                                        vm.AcceptCancelMenubarViewModel.AcceptButtonText = Strings.UpdateInstall;

                                        // Only an OK result starts the download. The target path
                                        // is the download folder, then the product's UI name, then
                                        // .apk; for example, a product shown as X gives the folder
                                        // path followed by X.apk.
                                        vm.OnClosed += (DialogViewResult result) =>
                                            {
                                                if (result == DialogViewResult.OK)
                                                {
                                                    this.StartDownloadingUpdateFile(AppUtilities.GetDownloadFolder() + AppUtilities.ToUiString(product) + ".apk");
                                                }
                                            };

                                        MvxExtensions.ShowDialogViewModel(null, vm);

                                        // Release notes are fetched on a background task after the
                                        // dialog is shown, so the dialog first displays the
                                        // loading text with an indeterminate indicator. An empty
                                        // or whitespace result shows the no-release-notes text
                                        // instead, and the indicator is cleared after both success
                                        // and failure.
                                        new Task(() =>
                                        {
                                            try
                                            {
                                                vm.Indeterminate = true;
                                                var html = this.GetReleaseNotes();
                                                vm.Html = string.IsNullOrWhiteSpace(html) ? Strings.UpdateNoReleaseNotes : html;
                                            }
                                            catch (Exception err)
                                            {
                                                log.Debug(err.Message, err);
                                                vm.Text = Strings.UpdateNoReleaseNotes;
                                            }
                                            vm.Indeterminate = false;
                                        }).Start();
                                    });
                        }

                        NotificationManager notificationManager = NotificationManager.FromContext(Application.Context);
                        notificationManager.Notify(10011, builder.Notification);
                    }
                    catch (Exception exception)
                    {
                        log.Error(exception);
                    }
                });
        }

        private void OnDownloadProgress(int percent)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    // Marking it ongoing stops the user from dismissing it. SetProgress(100,
                    // percent, false) draws a determinate bar, so a percent of 40 fills 40 of 100,
                    // and the same value is formatted into the content text.
                    Notification.Builder builder = new Notification.Builder(Application.Context)
                    .SetSmallIcon(Resource.Drawable.zeno_white_small)
                    .SetWhen(0)
                    .SetOngoing(true)
                    .SetProgress(100, percent, false)
                    .SetContentTitle(string.Format(Strings.UpdateNotificationTitle, AppUtilities.ToUiString(ZenoApp.GetInstance().Product)))
                    .SetContentText(string.Format(Strings.UpdateNotificationDownloadProgressMessage, percent));
                    NotificationManager notificationManager = NotificationManager.FromContext(Application.Context);
                    // Each progress event reposts under the same id, which updates the one
                    // notification instead of adding new ones.
                    notificationManager.Notify(10011, builder.Notification);
                }
                catch (Exception exception)
                {
                    log.Error(exception);
                }
            });
        }
    }
}
