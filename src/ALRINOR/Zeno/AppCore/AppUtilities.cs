/*
 * Collects static helpers and extension methods for MvvmCross view models on Android. They build
 * progress dialogs and wire them to file and folder selection controllers, and turn product,
 * license and edition enums into display text. They decide whether a license allows updates and
 * report the result of adding licenses. They also queue ObservableCollection changes on the main
 * thread, attach click actions to notifications, read and write object shapes, and start the
 * Dropbox sign-in flow. Every progress dialog comes from the parameterless GetProgressDialog, and
 * the controller overloads subscribe to controller events so that progress, errors, cancellation
 * and completion update or close that dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Globalization;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using System.Collections.ObjectModel;

namespace ALRINOR.Zeno.AppCore
{
    /// <summary>
    /// All members are static and most are extension methods, so callers write
    /// vm.ShowProgressDialog(...) or collection.AddOnUiThread(...); the only shared state is the
    /// logger.
    /// </summary>
    public static class AppUtilities
    {
        /// <summary>
        /// Fixed Android notification ids. A notification posted with an id already in use replaces
        /// the earlier one, so these four values must stay distinct from each other.
        /// </summary>
        public const int LicenseNotificationId = 10012;
        public const int DownloadNotificationId = 10005;
        public const int ResumeNotificationId = 10006;
        public const int UpdateNotificationId = 10011;

        /// <summary>
        /// Shared by all helpers; exceptions caught inside main-thread callbacks and in GetShape
        /// are written here instead of reaching the caller.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(AppUtilities));

        /// <summary>
        /// Resolves the name with GetType below, then calls the public parameterless constructor
        /// and casts the result to T. Returns null when no loaded assembly knows the name; the cast
        /// throws InvalidCastException when the created object is not a T.
        /// </summary>
        public static T GetInstance<T>(string typeString) where T : class
        {
            var t = GetType(typeString);
            if (t != null)
            {
                var constructorInfo = t.GetConstructor(Type.EmptyTypes);
                return (T)constructorInfo.Invoke(null);
            }
            return null;
        }

        /// <summary>
        /// Asks each assembly loaded in the current app domain, in the order GetAssemblies returns
        /// them, and keeps the first non-null result. Assembly.GetType needs the
        /// namespace-qualified name, for example "ALRINOR.Zeno.AppCore.AppUtilities". Assemblies
        /// not yet loaded are not searched, and null means no match.
        /// </summary>
        public static Type GetType(string type)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(item => item.GetType(type)).FirstOrDefault(item => item != null);
        }

        /// <summary>
        /// Base factory for every dialog in this class: generic processing title, menu bar hidden,
        /// and Init called with an empty bundle before the dialog is shown. Callers change the
        /// title and menu bar afterwards.
        /// </summary>
        public static ProgressIndicatorDialogViewModel GetProgressDialog()
        {
            ProgressIndicatorDialogViewModel indicatorDialogViewModel = new ProgressIndicatorDialogViewModel()
            {
                Title = Strings.ProcessingDataTitle,
                ShowMenuBar = false
            };
            indicatorDialogViewModel.Init(new MvxBundle());
            return indicatorDialogViewModel;
        }

        /// <summary>
        /// Shows the generic dialog from the calling view model and returns it; no cancel handling
        /// is attached, so the caller must update and close it.
        /// </summary>
        public static ProgressIndicatorDialogViewModel ShowProgressDialog(this IMvxViewModel vm)
        {
            var pid = GetProgressDialog();
            vm.ShowDialogViewModel(pid);
            return pid;
        }

        /// <summary>
        /// Builds, but does not show, a dialog tied to a file selection controller. Event wiring
        /// happens only when the controller also implements IFileSelectionControllerEvents;
        /// otherwise only Cancel or the caller closes the dialog. Each call adds new handlers to
        /// the controller's events.
        /// </summary>
        public static ProgressIndicatorDialogViewModel GetProgressDialog(this IMvxViewModel vm, IFileSelectionController controller)
        {
            ProgressIndicatorDialogViewModel dialog = GetProgressDialog();
            dialog.ShowMenuBar = true;
            dialog.Title = controller.ProgressInfoTitle;
            // With OK hidden, Cancel is the only menu button, and it is the user's way to stop the
            // selection.
            dialog.AcceptCancelMenubarViewModel.IsOkVisible = false;

            // The controller is cancelled first; the dialog then shows the aborting text, hides
            // its buttons and progress label, and closes.
            dialog.OnCancelButtonClick += (sender, args) =>
            {
                controller.Cancel();
                dialog.ShowMenuBar = false;
                dialog.BeforeProgessInfo = "";
                dialog.AfterProgressInfo = Strings.Aborting;
                dialog.BeforeProgessInfoVisibility = ZenoVisibility.Gone;
                dialog.Close();
            };

            if (controller is IFileSelectionControllerEvents)
            {
                var controllerEvents = ((IFileSelectionControllerEvents) controller);
                // Completion can be raised off the UI thread, so closing is posted through the
                // main thread dispatcher.
                controllerEvents.OnFilesSelectionFinished += () =>
                {
                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                    {
                        dialog.Close();
                    });
                };

                // On error the dialog stays open. The message replaces the progress line, the bar
                // is hidden, and the Cancel button is relabelled OK. Tapping it runs the cancel
                // handler above, which cancels the controller and closes the dialog. Exceptions
                // while updating are logged.
                controllerEvents.OnFilesSelectionError +=
                    (args) =>
                    {
                        MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                        {
                            try
                            {
                                dialog.BeforeProgessInfo = args;
                                dialog.ShowMenuBar = true;
                                dialog.ProgressBarVisibilty = ZenoVisibility.Gone;
                                dialog.AcceptCancelMenubarViewModel.IsOkVisible = false;
                                dialog.AcceptCancelMenubarViewModel.CancelButtonText = Strings.Ok;
                            }
                            catch (Exception e)
                            {
                                log.Error(e);
                            }
                        });
                    };

                // Progress is passed straight to UpdateProgress on the thread that raises the
                // event.
                controllerEvents.OnFilesSelectionProgress += transactionStatus =>
                {
                    UpdateProgress(dialog, transactionStatus);
                };

                controllerEvents.OnFilesSelectionCanceled += () =>
                {
                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                    {
                        dialog.Close();
                    });
                };
            }
            return dialog;
        }

        /// <summary>
        /// Same dialog and wiring as GetProgressDialog(vm, controller), but also shown from vm
        /// before it is returned.
        /// </summary>
        public static ProgressIndicatorDialogViewModel ShowProgressDialog(this IMvxViewModel vm, IFileSelectionController controller)
        {
            ProgressIndicatorDialogViewModel indicatorDialogViewModel = GetProgressDialog(vm, controller);
            vm.ShowDialogViewModel(indicatorDialogViewModel);
            return indicatorDialogViewModel;
        }

        /// <summary>
        /// Accepts a reported value only if it differs from the shown one by more than 0.01, is
        /// positive, and is finite. For example, shown 0.50 and reported 0.73 sets Progress to 0.73
        /// and formats the text with "f2" in the UI culture. Any other report, including 0.505
        /// against 0.50, sets Progress to -1; the next positive report then differs by more than
        /// 0.01 and is accepted. Title and description are copied on every call.
        /// </summary>
        private static void UpdateProgress(ProgressIndicatorDialogViewModel dialog, IProgressTransaction transactionStatus)
        {
            if (Math.Abs(transactionStatus.Progress - dialog.Progress) > 0.01 && transactionStatus.Progress > 0 && !float.IsInfinity(transactionStatus.Progress) && !float.IsNaN(transactionStatus.Progress))
            {
                dialog.Progress = transactionStatus.Progress;
                dialog.BeforeProgessInfo = string.Format(Strings.ProcessingDataProgress, transactionStatus.Progress.ToString("f2", CultureInfo.CurrentUICulture));
            }
            else
            {
                dialog.Progress = -1;
            }
            dialog.Title = transactionStatus.Title;
            dialog.AfterProgressInfo = transactionStatus.Description;
        }

        /// <summary>
        /// Folder variant that builds the dialog and shows it at once. Its cancel handler marks the
        /// dialog as aborting and cancels the controller, but does not close the dialog. Closing
        /// comes from the canceled or finished events when the controller implements
        /// IFolderSelectionControllerEvents.
        /// </summary>
        public static ProgressIndicatorDialogViewModel ShowProgressDialog(this IMvxViewModel vm, IFolderSelectionController controller)
        {
            ProgressIndicatorDialogViewModel indicatorDialogViewModel = GetProgressDialog();
            indicatorDialogViewModel.Title = controller.ProgressInfoTitle;

            indicatorDialogViewModel.OnCancelButtonClick += (sender, args) =>
            {
                indicatorDialogViewModel.Progress = -1;
                indicatorDialogViewModel.Title = Strings.Aborting;
                indicatorDialogViewModel.ShowMenuBar = false;
                controller.Cancel();
            };

            indicatorDialogViewModel.ShowMenuBar = true;
            indicatorDialogViewModel.AcceptCancelMenubarViewModel.IsCancelVisible = true;
            indicatorDialogViewModel.AcceptCancelMenubarViewModel.IsOkVisible = false;
                
            if (controller is IFolderSelectionControllerEvents)
            {
                var controllerEvents = ((IFolderSelectionControllerEvents) controller);
                controllerEvents.OnFolderSelectedFinished += (path) =>
                {
                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                    {
                        indicatorDialogViewModel.Close();
                    });
                };

                // On error the message is shown and the bar hidden. A second cancel handler is
                // added that closes the dialog, so after an error a Cancel tap both cancels the
                // controller and closes. Each error event adds one more such handler.
                controllerEvents.OnFolderSelectedError +=
                   (args) =>
                   {
                       indicatorDialogViewModel.BeforeProgessInfo = args;
                       indicatorDialogViewModel.ShowMenuBar = true;
                       indicatorDialogViewModel.ProgressBarVisibilty = ZenoVisibility.Gone;
                       indicatorDialogViewModel.AcceptCancelMenubarViewModel.IsOkVisible = false;
                        indicatorDialogViewModel.OnCancelButtonClick += (sender, eventArgs) =>
                        {
                            indicatorDialogViewModel.Close();
                        };
                   };

                controllerEvents.OnFolderSelectedProgress += transactionStatus =>
                {
                    UpdateProgress(indicatorDialogViewModel, transactionStatus);
                };

                controllerEvents.OnFolderSelectedCanceled += () =>
                {
                    indicatorDialogViewModel.Close();
                };
            }

            vm.ShowDialogViewModel(indicatorDialogViewModel);

            return indicatorDialogViewModel;
        }

        /// <summary>
        /// Product names are fixed literals, not localised; any other ProductType value, CPS
        /// included, yields "Unknown Product".
        /// </summary>
        public static string ToUiString(this ProductType type)
        {
            switch (type)
            {
                case ProductType.ZenoField:
                    return "Zeno Field";
                case ProductType.ZenoConnect:
                    return "Zeno Connect";
                case ProductType.ZenoMobile:
                    return "Zeno Mobile";
                default:
                    return "Unknown Product";
            }
        }

        /// <summary>
        /// Localised license type names, with Unlimited shown as the full-license text. An enum
        /// value not listed throws ArgumentOutOfRangeException.
        /// </summary>
        public static string ToUiString(this LicenseType type)
        {
            switch (type)
            {
                case LicenseType.Unknown:
                    return Strings.LicenseTypeUnknown;
                case LicenseType.Unlimited:
                    return Strings.LicenseTypeFull;
                case LicenseType.Demonstration:
                    return Strings.LicenseTypeDemonstration;
                case LicenseType.Evaluation:
                    return Strings.LicenseTypeEvaluation;
                case LicenseType.Education:
                    return Strings.LicenseTypeEducation;
                case LicenseType.Maintenance:
                    return Strings.LicenseTypeMaintenance;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Localised edition names; an unlisted value throws ArgumentOutOfRangeException, as with
        /// license types.
        /// </summary>
        public static string ToUiString(this EditionType type)
        {
            switch (type)
            {
                case EditionType.Unknown:
                    return Strings.EditionTypeUnknown;
                case EditionType.Standard:
                    return Strings.EditionTypeStandard;
                case EditionType.Professional:
                    return Strings.EditionTypeProfessional;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Decides whether the current license of productType allows an update released on
        /// releaseDate. If no license is found, the result is false. For ZenoConnect only expiry
        /// matters. CPS, ZenoField and ZenoMobile follow the rules in the comments below. Any other
        /// product falls out of the switch to false.
        /// </summary>
        public static bool IsLicenseValidForUpdate(ProductType productType, DateTime releaseDate)
        {
            var licenseInfo = LicenseManager.GetInstance().QueryLicense(productType);
            if (licenseInfo != null)
            {
                switch (productType)
                {
                    case ProductType.ZenoConnect:
                        return !licenseInfo.IsExpired();
                    case ProductType.CPS:
                    case ProductType.ZenoField:
                    case ProductType.ZenoMobile:
                        if (licenseInfo.License == LicenseType.Demonstration ||
                            licenseInfo.License == LicenseType.Education ||
                            licenseInfo.License == LicenseType.Evaluation)
                        {
                            // Maintenance uploaded (and validated) package has to be signed with a license of the 
                            // same license type
                            return !licenseInfo.IsExpired();
                        }
                        // Off Alrinor devices full and maintenance licences of these products
                        // always count as valid for updates, whatever their expiry.
                        if (!SystemInfo.IsAlrinorDevice())
                        {
                            return true;
                        }
                        // On a Alrinor device an update needs an unexpired licence and a
                        // maintenance period that ends after the release date; a maintenance
                        // expiry equal to the release date is rejected.
                        return !licenseInfo.IsExpired() && licenseInfo.MaintenanceInfo != null &&
                               licenseInfo.MaintenanceInfo.ExpiryDate > releaseDate;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the license against the release date that Product.Info reports for the product.
        /// </summary>
        public static bool IsProductValidLicensed(ProductType productType)
        {
            return IsLicenseValidForUpdate(productType, Product.Info(productType).ReleaseDate);
        }

        /// <summary>
        /// With a license, this yields the edition text, " - ", then the license type text. Without
        /// one, the not-valid message is filled with the running app's product name, which need not
        /// match type.
        /// </summary>
        public static string GetLicenseInfoString(ProductType type)
        {
            var info = LicenseManager.GetInstance().QueryLicense(type);
            return info != null 
                ? info.Edition.ToUiString() + " - " + info.License.ToUiString() 
                : string.Format(Strings.LicenseNotValidMsg, (ZenoApp.GetInstance().Product.ToUiString()));
        }

        /// <summary>
        /// Turns the results of adding licenses into user messages, each passed to infoDelegate.
        /// For CPS every entry's own message is forwarded in order. For other products at most two
        /// or three summary messages are chosen from the cases below.
        /// </summary>
        public static void LicensesAddedUserInfo(IEnumerable<ILicenseAddInfo> licenses, ProductType productType,
            Action<string> infoDelegate)
        {
            if (productType == ProductType.CPS)
            {
                licenses.ForEach(item => infoDelegate(item.Message));
            }
            else
            {
                // Materialised once because the sequence is scanned several times, including once
                // inside the demoCcp predicate for each candidate.
                var iLicensines = licenses.ToArray();
                // demoCcp is the first entry with maintenance info and Unknown edition whose
                // maintenance expiry equals the latest maintenance expiry among all entries that
                // have maintenance info. The null check comes first, so Max only runs when at
                // least one such entry exists and never sees an empty set.
                var demoCcp = iLicensines
                    .FirstOrDefault(item => item.Info.MaintenanceInfo != null &&
                                            item.Info.Edition == EditionType.Unknown &&
                                            item.Info.MaintenanceInfo != null &&
                                            item.Info.MaintenanceInfo.ExpiryDate ==
                                            iLicensines.Where(expire => expire.Info.MaintenanceInfo != null)
                                                .Max(expire => expire.Info.MaintenanceInfo.ExpiryDate));

                // productLicense is the first entry for the requested product with a known
                // edition; its Error flag is not checked.
                var productLicense = iLicensines.FirstOrDefault(item => item.Info.Product == productType && item.Info.Edition != EditionType.Unknown);
                // Set only when the running app is ZenoMobile and an error-free ZenoConnect entry
                // with a known edition was added. It later suppresses the no-license message
                // unless some entry reports an error.
                bool ZCLicensedBecauseOfZM = false;
                if (ZenoApp.GetInstance().Product == ProductType.ZenoMobile)
                {
                    if (iLicensines.Any(item => !item.Error && item.Info.Product == ProductType.ZenoConnect && item.Info.Edition != EditionType.Unknown))
                    {
                        // Zeno Mobile Lizens wird dazu benutzt Zeno Connect zu lizensieren
                        ZCLicensedBecauseOfZM = true;
                        infoDelegate(Strings.LicenseInfoZMlicensedZC);
                    }
                }

                // Maintenance license added without a product license: the maintenance success
                // text is always reported, and the general success text is added only if the
                // product now passes the release-date check.
                if (demoCcp != null && productLicense == null)
                {
                    infoDelegate(Strings.LicensingCCPSuccessFullTitle);
                    if (IsProductValidLicensed(productType))
                    {
                        infoDelegate(Strings.LicensingSuccessFullTitle);
                    }
                }
                else
                {
                    // Product license present: success if it now passes the check. Otherwise the
                    // not-found text is shown only when no maintenance license was added; with one
                    // added, nothing more is reported.
                    if (productLicense != null)
                    {
                        if (IsProductValidLicensed(productType))
                        {
                            infoDelegate(Strings.LicensingSuccessFullTitle);
                        }
                        else
                        {
                            if (demoCcp == null)
                            {
                                infoDelegate(Strings.LicensingCCPNotFoundTitle);
                            }
                        }
                    }
                    else
                    {
                        // Neither kind was found: the first error entry's message is shown, or the
                        // no-license text with the app's product name if there is no error entry
                        // or its message is blank.
                        var error = iLicensines.FirstOrDefault(item => item.Error);
                        if (!ZCLicensedBecauseOfZM || error != null)
                        {
                            infoDelegate((error == null || string.IsNullOrWhiteSpace(error.Message))
                                ? string.Format(Strings.LicensingNoLicenseTitle,
                                    ZenoApp.GetInstance().Product.ToUiString())
                                : error.Message);
                        }
                    }
                }
            }
        }

        #region ObservableCollection UI Funktionen

        /// <summary>
        /// The index lookup runs when the queued action executes, so it uses the item's position at
        /// that moment. An absent item is ignored, and an invalid newIndex makes Move throw, which
        /// is logged.
        /// </summary>
        public static void MoveOnUiThread<T>(this ObservableCollection<T> collection, T item, int newIndex)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    var oldIndex = collection.IndexOf(item);
                    if (oldIndex >= 0)
                    {
                        collection.Move(oldIndex, newIndex);
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// Like the helpers below, the change is queued for the main thread and may happen after
        /// this call returns. Exceptions are logged there and never reach the caller.
        /// </summary>
        public static void AddOnUiThread<T>(this ObservableCollection<T> collection, T item)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    collection.Add(item);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// index is checked against the collection as it is when the action runs; an invalid one
        /// makes Insert throw, which is logged.
        /// </summary>
        public static void InsertOnUiThread<T>(this ObservableCollection<T> collection, int index, T item)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    collection.Insert(index, item);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// An index outside the collection at run time makes RemoveAt throw, which is logged.
        /// </summary>
        public static void RemoveAtOnUiThread<T>(this ObservableCollection<T> collection, int index)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    collection.RemoveAt(index);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// Remove uses the type's default equality and does nothing when the item is absent.
        /// </summary>
        public static void RemoveOnUiThread<T>(this ObservableCollection<T> collection, T item)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    collection.Remove(item);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// Compares every ordered pair of distinct references, re-reading Count on each pass. When
        /// the predicate returns false for (collection[i], collection[j]), the element at j is
        /// removed, so the predicate must return true for pairs that may both stay.
        /// </summary>
        public static void DistinctOnUiThread<T>(this ObservableCollection<T> collection, Func<T, T, bool> item)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    for (int i = 0; i < collection.Count; i++)
                    {
                        for (int j = 0; j < collection.Count; j++)
                        {
                            if (ReferenceEquals(collection[i], collection[j])) continue;
                            if (!item(collection[i], collection[j]))
                                collection.RemoveAt(j);
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// Unlike the other helpers, a null collection is tolerated, and there is no try/catch
        /// here, so exceptions from Clear are not logged by this method.
        /// </summary>
        public static void ClearOnUiThread<T>(this ObservableCollection<T> collection)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                collection?.Clear();
            });
        }
        #endregion

        #region Notification

        /// <summary>
        /// Sets the click behavior of the notification
        /// </summary>
        /// <param name="builder">Builder instance.</param>
        /// <param name="action">Action executed as soon as the notification is clicked. A <see cref="PendingIntent"/> is opened as soon as the notification is clicked. It is of type <see cref="NotificationActionActivity"/>. This method will register the passed action as event handler which will be executed withing the started activity.</param>
        public static void SetOnClickListener(this Android.App.Notification.Builder builder, Action action)
        {
            // Pendingintent: Erstelle eine anonyme Activity ohne aktuelle Application Class, die dann direkt geschlossen wird. In der Activity ist aber noch der Notification Intent vorhanden
            // Durch die anonyme Activity wird der Launchpfad nicht zerstört, da man sonst bei Start aus der Notification immer auf dem Applis Startview landet.
            var pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, 0, NotificationActionActivity.RegisterAction(action), PendingIntentFlags.CancelCurrent);
            // The intent fires when the notification is tapped. With CancelCurrent, an existing
            // PendingIntent that matches the same intent and request code 0 is cancelled first.
            builder.SetContentIntent(pendingIntent);
        }
        #endregion

        /// <summary>
        /// Public Downloads directory with a trailing separator, for example a path ending in
        /// "Download/", so callers can append a file name directly.
        /// </summary>
        public static string GetDownloadFolder()
        {
            return
                Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath +
                Path.DirectorySeparatorChar;
        }
        
        #region IObject Geometry

        /// <summary>
        /// Writes the shape to the object as a feature object if it is one, otherwise as a CAD
        /// object. Feature is tried first, and any other object is left unchanged.
        /// </summary>
        public static void SetShape(this IObject obj, IGeometry shape)
        {
            var feature = cast<IFeatureObject>.obj(obj);
            if (feature != null)
            {
                feature.Shape = shape;
                return;
            }

            var cadobj = cast<ICadObject>.obj(obj);
            if (cadobj != null)
            {
                cadobj.Shape = shape;
            }
        }

        /// <summary>
        /// Reads the shape in the same feature-then-CAD order. If a target reference is given and
        /// is not the same instance as the geometry's, a clone is projected, so the stored shape is
        /// never changed. Any exception is logged, and the geometry held at that point is returned,
        /// possibly null or not yet projected.
        /// </summary>
        public static IGeometry GetShape(this IObject obj, ISpatialReference TgtCrdSys = null, IDatumTransformation DatumTrf = null)
        {
            IGeometry geometry = null;
            try
            {
                var feature = cast<IFeatureObject>.obj(obj);
                if (feature != null)
                {
                    geometry = feature.Shape;
                }
                else
                {
                    var cad = cast<ICadObject>.obj(obj);
                    if (cad != null)
                    {
                        geometry = cad.Shape;
                    }
                }
                if (geometry != null && TgtCrdSys != null)
                {
                    if (geometry.SpatialReference != TgtCrdSys)
                    {
                        geometry = (IGeometry)((IClone)geometry).Clone();
                        geometry.Project(TgtCrdSys, DatumTrf);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return geometry;
        }

        /// <summary>
        /// Feature classes are checked before CAD classes; any other class reports
        /// alrinorGeometryUnknown.
        /// </summary>
        public static alrinorGeometryType GetShapeType(this IObjectClass objClass)
        {
            var feature = cast<IFeatureClass>.obj(objClass);
            if (feature != null)
            {
                return feature.ShapeType;
            }

            var cadObject = cast<ICadObjectClass>.obj(objClass);
            if (cadObject != null)
            {
                return cadObject.ShapeType;
            }

            return alrinorGeometryType.alrinorGeometryUnknown;
        }

        #endregion

        /// <summary>
        /// Shows a progress dialog, then checks Dropbox authentication on a new thread so the check
        /// does not block the caller. If authenticated, it closes the dialog and optionally shows
        /// successReturnType. If not, it closes the dialog, optionally closes vm, and opens the
        /// OAuth browser view model with a bundle naming the success type.
        /// </summary>
        public static void AuthenticateDropBox(this IMvxViewModel vm, Type successReturnType, IMvxBundle successReturnBundleParameters = null, Action authenticationCheckFinishedAction = null, bool showSuccessViewModel = true, bool closeCurrent = true)
        {
            ProgressIndicatorDialogViewModel pidvm = AppUtilities.GetProgressDialog();
            pidvm.Title = Strings.DropboxAuthentication;
            vm.ShowDialogViewModel(pidvm);
            new Thread(() =>
            {
                if (DropBoxStorageClient.Instance.IsAuthenticated())
                {
                    pidvm.Close();
                    if (showSuccessViewModel)
                    {
                        MvxExtensions.ShowViewModel(successReturnType, successReturnBundleParameters);
                    }
                }
                else
                {
                    pidvm.Close();
                    if (closeCurrent)
                    {
                        Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(vm));
                    }
                    // When the caller passes a bundle, the type entry is added to that same
                    // object, not to a copy.
                    var dic = successReturnBundleParameters ?? new MvxBundle();
                    // Type.ToString gives the namespace-qualified type name, the form that GetType
                    // above can resolve.
                    dic.Data.Add(OauthWebbrowserViewModel.BundleParameters.SuccessReturnViewModelType, successReturnType.ToString());

                    MvxExtensions.ShowViewModel<OauthWebbrowserViewModel>(dic);
                    // Toasts must be created on the main thread, so this one is posted through the
                    // dispatcher and uses the active view's context.
                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                    {
                        Toast.MakeText(ZenoApp.GetInstance().ActiveView.Context,
                            Strings.CloudStorageAuthenticateMessage, ToastLength.Long).Show();
                    });
                }
                // Runs on the worker thread in both branches, after the navigation requests have
                // been issued.
                authenticationCheckFinishedAction?.Invoke();
            }).Start();
        }

        /// <summary>
        /// Generic shorthand that passes typeof(T) as the view model to show after authentication;
        /// the other arguments are unchanged.
        /// </summary>
        public static void AuthenticateDropBox<T>(this IMvxViewModel vm, IMvxBundle successReturnBundleParameters = null, Action authenticationCheckFinishedAction = null, bool showSuccessViewModel = true, bool closeCurrent = true) where T : MvxViewModel
        {
            vm.AuthenticateDropBox(typeof(T), successReturnBundleParameters, authenticationCheckFinishedAction, showSuccessViewModel, closeCurrent);
        }

    }
}
