/*
 * Shows the map's layers as a list and runs a contextual action mode for the layers the user
 * selects. The view model's IsInEditMode, SelectedLayersCount and SelectedLayers changes start,
 * retitle, end or reconfigure that action mode on the UI thread. Ending the action mode sets edit
 * mode back to false. The layer type permission and format tables decide which of remove, rename
 * and export appear for the current selection. Export choices then pack the selection into a
 * bundle for a folder list or a Dropbox flow. A separate binding sets a TextView's minimum width
 * from a bound value.
 */
using Android.Views;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using ALRINOR.SystemUtilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.WeakSubscription;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Registers the class as an Android activity that uses the drawer_toc drawable as its icon.
    /// </summary>
    [Android.App.Activity(Icon = "@drawable/drawer_toc")]
    public class TocView : MvxAddableListActivityEx
    {
        /// <summary>
        /// One logger for the class; every handler below catches its exceptions and logs them here,
        /// so an exception is not passed on to Android from these handlers.
        /// </summary>
        static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region member variables

        /// <summary>
        /// The running contextual action mode, or null when none is shown; it is set when edit mode
        /// starts and cleared by finish and by the destroy callback.
        /// </summary>
        Android.Views.ActionMode m_actionMode;
        /// <summary>
        /// Created in OnCreate and passed to StartActionMode; its create event builds the menu
        /// handles below.
        /// </summary>
        private ActionModeCallback m_actionModeCallback;

        //we need to save handle to the menu item in some cases because the item may/may not be visible
        IMenuItem m_menuRename;
        IMenuItem m_menuDelete;
        /// <summary>
        /// The export submenu, whose four destination submenus follow; their format entries are
        /// rebuilt each time the selection changes.
        /// </summary>
        ISubMenu m_menuShare;
        ISubMenu m_menuDropBox;
        ISubMenu m_menuSDFolder;
        ISubMenu m_menuUSBFolder;
        ISubMenu m_menuDownloadFolder;

        /// <summary>
        /// Item ids for the four export destinations, used when the destination submenus are added
        /// in OnCreateActionModeEvent.
        /// </summary>
        int m_idropBoxMenuID = 101;
        int m_iSdFolderID = 102;
        int m_iusbFolderID = 103;
        int m_idownloadFolderID = 104;
        #endregion

        #region props

        /// <summary>
        /// Uses an "as" cast, so it yields null when the base view model is some other type;
        /// OnCreate checks for that before wiring handlers.
        /// </summary>
        protected TocViewModel ViewModel
        {
            get { return base.ViewModel as TocViewModel; }
        }

        #endregion

        #region event override methods

        /// <summary>
        /// Calls the base first, then tells the view model the activity resumed; an exception from
        /// either is logged, not rethrown.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                ViewModel.OnResume();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Mirrors OnResume: the base pause runs before the view model is told, and failures are
        /// only logged.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                ViewModel.OnPause();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion event override methods

        #region event handling methods

        //*********************************************************************
        //Creates the layers TOC
        //*********************************************************************
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            // This call sits outside the try, so an exception from the base set-up is not caught
            // here.
            base.OnCreate(bundle);

            //set the title
            Title = Strings.Layers;

            try
            {
                // Set our view from the "ManageSurveyView" layout resource

                SetContentView(Resource.Layout.ManageSurveyView);
                ShowUpNavigation = false;

                // override the delegate for the menu item click 
                MenuItemClickCommand = (item) =>
                {
                    // Every menu item click runs AddLayerCommand, whichever item was tapped;
                    // returning true marks the click as handled.
                    ViewModel.AddLayerCommand.Execute(null);
                    return true;
                };

                // When the cast in ViewModel fails, no property handler is wired and
                // m_actionModeCallback stays null.
                if (ViewModel != null)
                {
                    // Properties are matched by name as strings, so a renamed view model property
                    // must be renamed here too; each branch wraps its work in RunOnUiThread
                    // because it changes action mode UI.
                    ViewModel.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
                    {
                        if (args.PropertyName == "IsInEditMode")
                        {
                            RunOnUiThread(() => 
                                {
                                try
                                {
                                    // Entering edit mode opens the action mode through the
                                    // callback; leaving it finishes any open mode and drops the
                                    // handle.
                                    if (ViewModel.IsInEditMode)
                                    {
                                        m_actionMode = StartActionMode(m_actionModeCallback);
                                    }
                                    else
                                    {
                                        m_actionMode?.Finish();
                                        m_actionMode = null;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex);
                                }
                            });
                        }
                        else if (args.PropertyName == "SelectedLayersCount")
                        {
                            RunOnUiThread(() =>
                                {
                                try
                                {
                                    if (m_actionMode != null)
                                    {
                                        // An empty selection ends the action mode; otherwise the
                                        // title shows the selection count, for example "3" when
                                        // three layers are selected.
                                        if (ViewModel.SelectedLayersCount == 0)
                                        {
                                            m_actionMode.Finish();
                                        }
                                        m_actionMode.Title = ViewModel.SelectedLayersCount.ToString();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex);
                                }
                            });
                        }
                        else if (args.PropertyName == "SelectedLayers")
                        {
                            RunOnUiThread(() =>
                                {
                                try
                                {
                                    // The menu handles used by ManageLayerPermissions are built
                                    // with the action mode, so the menu is only recomputed while a
                                    // mode exists.
                                    if (m_actionMode != null)
                                    {
                                        ManageLayerPermissions(ViewModel.SelectedLayers);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex);
                                }
                            });
                        }
                    };

                    //create the context menu
                    m_actionModeCallback = new ActionModeCallback();
                    // Builds the delete, rename and export items each time an action mode is
                    // created.
                    m_actionModeCallback.OnCreateActionModeEvent += OnCreateActionModeEvent;
                    // Runs when the action mode closes, including when the user dismisses it.
                    m_actionModeCallback.OnDestroyActionModeEvent += delegate(ActionMode mode)
                    {
                        try
                        {
                            // Clears the handle before turning off edit mode; setting IsInEditMode
                            // raises PropertyChanged, and the null handle makes the ?.Finish in
                            // that branch do nothing.
                            m_actionMode = null;

                            ViewModel.IsInEditMode = false;
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion

        #region layer permissions

        /// <summary>
        /// Holds which actions a layer type allows. SetProperties can only lower a flag: a true
        /// flag takes the other object's value and a false flag stays false, so the result is the
        /// AND of both.
        /// </summary>
        class LayerPermissions
        {
            public bool Remove;
            public bool Rename;
            public bool Share;

            public void SetProperties(LayerPermissions props)
            {
                if (Share)
                {
                    Share = props.Share;
                }

                if (Remove)
                {
                    Remove = props.Remove;
                }

                if (Rename)
                {
                    Rename = props.Rename;
                }
            }
        }
        /// <summary>
        /// Built on first use by LayerMenuPermissions.
        /// </summary>
        Dictionary<Type, LayerPermissions> m_dctLayerPermissions;
        /// <summary>
        /// Export formats that can be offered in the destination submenus.
        /// </summary>
        enum SupportedFormats
        {
            KML,
            Shape,
            Ascii,
        }
        /// <summary>
        /// Built on first use by SupportedDataFormats.
        /// </summary>
        Dictionary<Type, SupportedFormats[]> m_dctSupportedFormats;

        /// <summary>
        /// Builds the table once and then reuses it. Every type GetLayerType can return has an
        /// entry. Only feature and CAD drawing layers allow sharing; virtual CAD layers allow
        /// nothing; CAD and plain layers allow remove and rename.
        /// </summary>
        Dictionary<Type, LayerPermissions> LayerMenuPermissions
        {
            get
            {
                if (m_dctLayerPermissions == null)
                {
                    m_dctLayerPermissions = new Dictionary<Type, LayerPermissions>();

                    m_dctLayerPermissions.Add(typeof(IFeatureLayer), new LayerPermissions { Remove = true, Rename = true, Share = true });
                    m_dctLayerPermissions.Add(typeof(ICadDrawingLayer), new LayerPermissions { Remove = true, Rename = true, Share = true });
                    m_dctLayerPermissions.Add(typeof(ICadLayer), new LayerPermissions { Remove = true, Rename = true, Share = false });
                    m_dctLayerPermissions.Add(typeof(IVirtualCadLayer), new LayerPermissions { Remove = false, Rename = false, Share = false });
                    m_dctLayerPermissions.Add(typeof(ILayer), new LayerPermissions { Remove = true, Rename = true, Share = false });
                }

                return m_dctLayerPermissions;
            }
        }

        /// <summary>
        /// Consulted only for layer types that allow sharing. Feature layers offer all three
        /// formats. CAD drawing layers map to an empty array, which removes every format and leads
        /// to the shapefile fallback in ManageLayerPermissions.
        /// </summary>
        Dictionary<Type, SupportedFormats[]> SupportedDataFormats
        {
            get
            {
                if (m_dctSupportedFormats == null)
                {
                    m_dctSupportedFormats = new Dictionary<Type, SupportedFormats[]>();

                    m_dctSupportedFormats.Add(typeof(IFeatureLayer), new SupportedFormats[] { SupportedFormats.KML, SupportedFormats.Ascii, SupportedFormats.Shape });
                    m_dctSupportedFormats.Add(typeof(ICadDrawingLayer), new SupportedFormats[] { });
                }

                return m_dctSupportedFormats;
            }
        }

        /// <summary>
        /// Tries the interfaces in a fixed order and returns the first one the COM object casts to,
        /// so a layer that casts to both IFeatureLayer and ICadLayer is treated as a feature layer.
        /// Anything else falls back to ILayer. The cast to ComObjectRoot throws if the layer is not
        /// one.
        /// </summary>
        Type GetLayerType(ILayer lyr)
        {
            if (((ComObjectRoot)lyr).TryCast<IFeatureLayer>())
            {
                return typeof(IFeatureLayer);
            }
            else if (((ComObjectRoot)lyr).TryCast<ICadDrawingLayer>())
            {
                return typeof(ICadDrawingLayer);
            }
            else if (((ComObjectRoot)lyr).TryCast<ICadLayer>())
            {
                return typeof(ICadLayer);
            }
            else if (((ComObjectRoot)lyr).TryCast<IVirtualCadLayer>())
            {
                return typeof(IVirtualCadLayer);
            }
            else
            {
                return typeof(ILayer);
            }
        }

        //manage the rename, delete, share options based on permissions
        void ManageLayerPermissions(IEnumerable<ILayer> SelectedLayers)
        {
            // Starts with every action allowed; each selected layer can only switch flags off. For
            // example, a feature layer plus a CAD layer gives Share false (from the CAD layer),
            // while Remove and Rename stay true.
            LayerPermissions dctThisLayer = new LayerPermissions { Share = true, Remove = true, Rename = true };
            // Starts with all formats; each sharable layer removes those it does not list, leaving
            // only the formats every sharable selected layer supports.
            List<SupportedFormats> supportedFormats = new List<SupportedFormats> { SupportedFormats.KML, SupportedFormats.Ascii, SupportedFormats.Shape };

            #region manage permissions
            //loop through the layers
            foreach (ILayer layer in SelectedLayers)
            {
                LayerPermissions props;

                var layerType = GetLayerType(layer);

                //exact match?
                if (!LayerMenuPermissions.TryGetValue(layerType, out props))
                {
                    //not supported
                    dctThisLayer = new LayerPermissions { Share = false, Remove = false, Rename = false };
                    // A layer type with no table entry disables every action and stops the loop,
                    // since nothing later can turn a flag back on.
                    break;
                }

                //process this layer
                if (!props.Share)
                {
                    dctThisLayer.Share = false;
                }
                if (!props.Rename)
                {
                    dctThisLayer.Rename = false;
                }
                if (!props.Remove)
                {
                    dctThisLayer.Remove = false;
                }

                // Only sharable layers narrow the formats; any unsharable layer has already turned
                // Share off, so formats no longer matter in that case.
                if (props.Share)
                {
                    SupportedFormats[] sfs;
                    // A missing or null entry clears every format; an empty array, as for CAD
                    // drawing layers, reaches the same result through the three Contains checks.
                    if (!SupportedDataFormats.TryGetValue(layerType, out sfs) || sfs == null)
                    {
                        supportedFormats.Clear();
                    }
                    else
                    {
                        if (!sfs.Contains(SupportedFormats.KML))
                        {
                            supportedFormats.Remove(SupportedFormats.KML);
                        }
                        if (!sfs.Contains(SupportedFormats.Ascii))
                        {
                            supportedFormats.Remove(SupportedFormats.Ascii);
                        }
                        if (!sfs.Contains(SupportedFormats.Shape))
                        {
                            supportedFormats.Remove(SupportedFormats.Shape);
                        }
                    }
                }
            }
            #endregion

            #region manage share format menus
            // Format items are added with the default group 0, so removing that group clears the
            // previous selection's entries. Without this, each selection change would add
            // duplicate KML, ASCII and Shapefile items.
            m_menuDropBox.RemoveGroup(0);
            m_menuSDFolder.RemoveGroup(0);
            m_menuUSBFolder.RemoveGroup(0);
            m_menuDownloadFolder.RemoveGroup(0);
            // Direct listeners on the destination items are set only in the no-common-format case,
            // so they are cleared here before the menu is rebuilt.
            m_menuDropBox.Item.SetOnMenuItemClickListener((IMenuItemOnMenuItemClickListener)null);
            m_menuSDFolder.Item.SetOnMenuItemClickListener((IMenuItemOnMenuItemClickListener)null);
            m_menuUSBFolder.Item.SetOnMenuItemClickListener((IMenuItemOnMenuItemClickListener)null);
            m_menuDownloadFolder.Item.SetOnMenuItemClickListener((IMenuItemOnMenuItemClickListener)null);
            if (dctThisLayer.Share)
            {
                // With no common format, the destination item exports a shapefile archive itself.
                // For example, a feature layer plus a CAD drawing layer ends with an empty list
                // and takes this path. The listeners return false, so Android continues its normal
                // handling of the click.
                if (supportedFormats.Count() == 0)
                {
                    //no common format so default to shape file archive
                    m_menuDropBox.Item.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                    {
                        ExportShapeToDropbox();
                        return false;
                    }));

                    m_menuSDFolder.Item.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                    {
                        ExportShapeToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard));
                        return false;
                    }));
                    m_menuUSBFolder.Item.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                    {
                        ExportShapeToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb));
                        return false;
                    }));
                    m_menuDownloadFolder.Item.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                    {
                        ExportShapeToFolder();
                        return false;
                    }));
                }
                else
                {
                    // Adds one entry per remaining format to each of the four destinations, in
                    // list order: KML, ASCII, then Shapefile.
                    foreach (var supportedFormat in supportedFormats)
                    {
                        switch (supportedFormat)
                        {
                            case SupportedFormats.KML:
                                m_menuDropBox.Item.SubMenu.Add("KML").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportKmlToDropbox();
                                    return false;
                                }));
                                m_menuSDFolder.Item.SubMenu.Add("KML").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportKmlToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard));
                                    return false;
                                }));
                                m_menuUSBFolder.Item.SubMenu.Add("KML").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportKmlToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb));
                                    return false;
                                }));
                                m_menuDownloadFolder.Item.SubMenu.Add("KML").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportKmlToFolder();
                                    return false;
                                }));
                                break;
                            case SupportedFormats.Ascii:
                                m_menuDropBox.Item.SubMenu.Add("ASCII").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportAsciiToDropbox();
                                    return false;
                                }));
                                m_menuSDFolder.Item.SubMenu.Add("ASCII").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportAsciiToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard));
                                    return false;
                                }));
                                m_menuUSBFolder.Item.SubMenu.Add("ASCII").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportAsciiToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb));
                                    return false;
                                }));
                                m_menuDownloadFolder.Item.SubMenu.Add("ASCII").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportAsciiToFolder();
                                    return false;
                                }));
                                break;
                            case SupportedFormats.Shape:
                                m_menuDropBox.Item.SubMenu.Add("Shapefile").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportShapeToDropbox();
                                    return false;
                                }));
                                m_menuSDFolder.Item.SubMenu.Add("Shapefile").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportShapeToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard));
                                    return false;
                                }));
                                m_menuUSBFolder.Item.SubMenu.Add("Shapefile").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportShapeToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb));
                                    return false;
                                }));
                                m_menuDownloadFolder.Item.SubMenu.Add("Shapefile").SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                                {
                                    ExportShapeToFolder();
                                    return false;
                                }));
                                break;
                        }
                    }
                }
            }
            #endregion manage share format menus

            // Rename shows only for one or no selected layer, so two feature layers hide it even
            // though both allow renaming.
            m_menuDelete.SetVisible(dctThisLayer.Remove);
            m_menuShare.Item.SetVisible(dctThisLayer.Share);
            m_menuRename.SetVisible(SelectedLayers.Count() <= 1 && dctThisLayer.Rename);
        }
        #endregion

        #region action mode methods

        private void OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            // The delete and rename items run their view model command, then finish the action
            // mode and drop the handle.
            m_menuDelete = menu.Add(Menu.None, 1, 2, Strings.ActionMenuHintRemove);
            m_menuDelete.SetIcon(Resource.Drawable.action_delete_dark);
            m_menuDelete.SetShowAsAction(ShowAsAction.Always);
            m_menuDelete.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener(item =>
            {
                ViewModel.DeleteSelectedLayersCommand.Execute(null);
                m_actionMode?.Finish();
                m_actionMode = null;
                return true;
            }));

            m_menuRename = menu.Add(1, 2, Menu.None, Strings.ActionMenuHintEdit);
            m_menuRename.SetIcon(AppCore.Resource.Drawable.action_edit_dark);
            m_menuRename.SetShowAsAction(ShowAsAction.Always);
            m_menuRename.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
            {
                ViewModel.RenameSelectedLayerCommand.Execute(null);
                m_actionMode?.Finish();
                m_actionMode = null;
                return true;
            }));

            // The export submenu holds the four destination submenus; ManageLayerPermissions later
            // fills their format entries.
            m_menuShare = menu.AddSubMenu(2, Menu.None, 1, Strings.ActionMenuHintExport).SetIcon(global::Android.Resource.Drawable.IcMenuShare);
            m_menuShare.Item.SetShowAsAction(ShowAsAction.Always);

            m_menuDropBox = m_menuShare.AddSubMenu(Menu.None, m_idropBoxMenuID, Menu.None, AppCore.Strings.TransferDropBox);

            m_menuSDFolder = m_menuShare.AddSubMenu(Menu.None, m_iSdFolderID, 1, Strings.StorageTypeSdCard);

            m_menuUSBFolder = m_menuShare.AddSubMenu(Menu.None, m_iusbFolderID, 2, Strings.StorageTypeUsb);

            m_menuDownloadFolder = m_menuShare.AddSubMenu(Menu.None, m_idownloadFolderID, 3, Strings.DownloadFolder);

            // The SD card and USB destinations are shown only when that storage is present when
            // the menu is created; Dropbox and the download folder are always added.
            m_menuSDFolder.Item.SetVisible(SysUtil.IsExternalStorageAvailable(ExternalStorageKind.SdCard));
            m_menuUSBFolder.Item.SetVisible(SysUtil.IsExternalStorageAvailable(ExternalStorageKind.Usb));
        }
        #endregion

        #region helper methods

        /// <summary>
        /// Names the export controller by its type string and adds the selected layers. A non-blank
        /// folderName becomes RootDir. A null folderName, used for the download folder, still opens
        /// the folder list without RootDir; only an exact empty string skips the navigation. The
        /// action mode is finished either way.
        /// </summary>
        void ExportAsciiToFolder(string folderName = null)
        {
            IMvxBundle bundle = new MvxBundle();
            bundle.Data.Add("IFolderSelectionController", typeof(AsciiExportController).ToString());
            if (!string.IsNullOrWhiteSpace(folderName))
            {
                bundle.Data.Add("RootDir", folderName);
            }
            LayerExportControllerBase.BundleParameters.AddToBundle(bundle, ViewModel.SelectedLayers);
            if (folderName != string.Empty)
            {
                MvxExtensions.ShowViewModel<DataListViewModel>(bundle);
            }
            m_actionMode.Finish();
        }

        /// <summary>
        /// Same flow as ExportAsciiToFolder, with the KML controller named in the bundle.
        /// </summary>
        void ExportKmlToFolder(string folderName = null)
        {
            IMvxBundle bundle = new MvxBundle();
            bundle.Data.Add("IFolderSelectionController", typeof(KmlExportController).ToString());
            if (!string.IsNullOrWhiteSpace(folderName))
            {
                bundle.Data.Add("RootDir", folderName);
            }
            LayerExportControllerBase.BundleParameters.AddToBundle(bundle, ViewModel.SelectedLayers);
            if (folderName != string.Empty)
            {
                MvxExtensions.ShowViewModel<DataListViewModel>(bundle);
            }
            m_actionMode.Finish();
        }

        /// <summary>
        /// Adds the project root path and an archive suffix built from an underscore, the local
        /// time in yyyyMMdd_HHmmss form and ".shp". It then follows the same RootDir and navigation
        /// rules as the other folder exports.
        /// </summary>
        void ExportShapeToFolder(string folderName = null)
        {
            IMvxBundle bundle = new MvxBundle();
            bundle.Data.Add("IFolderSelectionController", typeof(LayerFileExportController).ToString());
            bundle.Data.Add("ProjectPath", ((IZenoMobileApplication)(ZenoApp.GetInstance())).Project.GetPath(ProjectPathType.Root));
            bundle.Data.Add("ArchiveExtension", "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".shp");
            if (!string.IsNullOrWhiteSpace(folderName))
            {
                bundle.Data.Add("RootDir", folderName);
            }
            // Layers are packed with LayerFileExportController.AddToBundle here, not the
            // BundleParameters helper the KML and ASCII exports use.
            LayerFileExportController.AddToBundle(bundle, ViewModel.SelectedLayers);
            if (folderName != string.Empty)
            {
                MvxExtensions.ShowViewModel<DataListViewModel>(bundle);
            }
            m_actionMode.Finish();
        }

        /// <summary>
        /// Builds the shapefile bundle and hands it to the Dropbox authentication flow with
        /// DropBoxListViewModel. The completion callback finishes the action mode through the main
        /// thread dispatcher, inside a try that logs any failure.
        /// </summary>
        void ExportShapeToDropbox()
        {
            IMvxBundle bundle = new MvxBundle();
            bundle.Data.Add("IFolderSelectionController", typeof(LayerFileCloudStorageExportController).ToString());
            bundle.Data.Add("ProjectPath", ((IZenoMobileApplication)(ZenoApp.GetInstance())).Project.GetPath(ProjectPathType.Root));
            bundle.Data.Add("ArchiveExtension", "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".shp");
            LayerFileExportController.AddToBundle(bundle, ViewModel.SelectedLayers);
            AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(null, bundle, (() =>
            {
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        m_actionMode.Finish();
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });
            }), true, true);
            // Finishes the action mode right away, without waiting for authentication to complete.
            m_actionMode.Finish();
        }

        /// <summary>
        /// Same Dropbox flow as ExportShapeToDropbox, with the ASCII cloud controller and no
        /// project path or archive suffix.
        /// </summary>
        void ExportAsciiToDropbox()
        {
            IMvxBundle bundle = new MvxBundle();
            bundle.Data.Add("IFolderSelectionController", typeof(AsciiExportCloudStorage).ToString());
            LayerExportControllerBase.BundleParameters.AddToBundle(bundle, ViewModel.SelectedLayers);
            AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(null, bundle, (() =>
            {
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        m_actionMode.Finish();
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });
            }), true, true);
            m_actionMode.Finish();
        }

        /// <summary>
        /// Same Dropbox flow as ExportAsciiToDropbox, with the KML cloud controller named in the
        /// bundle.
        /// </summary>
        void ExportKmlToDropbox()
        {
            IMvxBundle bundle = new MvxBundle();
            bundle.Data.Add("IFolderSelectionController", typeof(KmlExportControllerCloudStorage).ToString());
            LayerExportControllerBase.BundleParameters.AddToBundle(bundle, ViewModel.SelectedLayers);
            AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(null, bundle, (() =>
            {
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        m_actionMode.Finish();
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });
            }), true, true);
            m_actionMode.Finish();
        }
        #endregion
    }


    //*********************************************************************
    // This is the custom binding for the minimum width of a TextView
    //*********************************************************************
    public class ViewWidthTargetBinding : MvvmCross.Binding.Droid.Target.MvxAndroidTargetBinding
    {
        /// <summary>
        /// Null when the bound target is not a TextView.
        /// </summary>
        private Android.Widget.TextView _target;

        public ViewWidthTargetBinding(object target)
            : base(target)
        {
            _target = target as Android.Widget.TextView;
        }

        public override Type TargetType
        {
            get
            {
                return typeof(Android.Views.View);
            }
        }

        /// <summary>
        /// Parses the value's string form; a null or non-integer value leaves the width at 0,
        /// because TryParse outputs 0 on failure. For example, "120" sets a 120 pixel minimum and
        /// "12.5" sets 0.
        /// </summary>
        public override void SetValue(object value)
        {
            int iWidth = 0;

            if (value != null)
            {
                int.TryParse(value.ToString(), out iWidth);
            }

            _target.SetMinimumWidth(iWidth);
        }

        /// <summary>
        /// Same parsing as SetValue, but it applies the width to the target passed in rather than
        /// the stored field.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            int iWidth = 0;

            if (value != null)
            {
                int.TryParse(value.ToString(), out iWidth);
            }

            var view = (target as Android.Widget.TextView);
            view.SetMinimumWidth(iWidth);
        }
    }
}
