/*
 * Lists the saved web map servers plus two built-in imagery services and adds a chosen service's
 * layer to the application map. InitFromBundle fills WebMapServers from the system settings, and
 * the item commands either toggle a multi-selection used for rename and delete, or add a layer
 * directly. For other services, SelectLayer connects, checks that some layer's coordinate system
 * suits the map, and opens a layer list. The chosen layers come back through a messenger
 * subscription that OnWebMapLayerSelected handles and then releases. SaveSettings writes every
 * add, edit and rename back to the settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;
using System.Net;
using System.Windows.Input;
using System.Xml.Serialization;
using System.IO;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// View model behind the web map server management screen; WebMapServers is the visible list
    /// and SelectedItems is the action-mode selection over it.
    /// </summary>
    public class WmsManagementViewModel : MvxViewModel
    {
        /// <summary>
        /// True while the list is in multi-select mode; item clicks then toggle selection instead
        /// of adding layers.
        /// </summary>
        bool m_bIsInActionMode;
        /// <summary>
        /// Bundle from the last InitFromBundle, kept so Refresh can reload the list with the same
        /// parameters.
        /// </summary>
        IMvxBundle m_bundleParameters;
        /// <summary>
        /// Set by SelectLayer when it opens the layer list, and unsubscribed and disposed by
        /// OnWebMapLayerSelected once a result arrives.
        /// </summary>
        private MvxSubscriptionToken m_mvxSubscriptionToken;
        ICommand m_itemClick;
        private ICommand m_itemLongClick;
        ICommand m_addServiceCommand;
        ICommand m_renameServiceCommand;
        ICommand m_deleteServiceCommand;
        ObservableCollection<WmsItemViewModel> m_wmsServers;
        ObservableCollection<WmsItemViewModel> m_selectedItems;
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        INotificationManager m_NotificationManager;
        /// <summary>
        /// Set to true after selected layers have been added and the view model has been closed.
        /// </summary>
        public bool AutoClose { get; set; }
        public WmsManagementViewModel()
        {
            m_NotificationManager = NotificationManager.GetInstance();

            // In action mode a tap toggles the item in SelectedItems, and deselecting the last
            // item leaves action mode; otherwise a tap adds a layer.
            ItemClick = new MvxCommand<WmsItemViewModel>(wmsViewModel =>
            {
                try
                {
                    if (IsInActionMode)
                    {
                        if (SelectedItems.Contains(wmsViewModel))
                        {
                            SelectedItems.Remove(wmsViewModel);
                            // When the removal leaves the selection empty, action mode ends, so
                            // the list returns to its normal tap behaviour.
                            if (SelectedItems.Count == 0)
                            {
                                IsInActionMode = false;
                            }
                        }
                        else
                        {
                           // Built-in services (IsDefaultService) cannot be selected, so they can
                           // never be renamed or deleted.
                           if (!wmsViewModel.IsDefaultService)
                              SelectedItems.Add(wmsViewModel);
                        }
                    }
                    else
                    {
                        IMap map = ((IZenoMobileApplication)ZenoApp.GetInstance()).Map;
                        int n = map.NumLayers;
              
                        // The OpenStreetMap service exposes a single layer, so it is added to the
                        // map at once with no connection step or layer list.
                        if (wmsViewModel.Service is IOpenStreetMapService)
                        {
                            AddLayerToMap(map, ((IOpenStreetMapService)wmsViewModel.Service).Layer);
                            Close(this);
                        }
                        else if (wmsViewModel.Service is IHexagonImageryService)
                        {
                            // For the imagery service only the first supported layer is used;
                            // First throws if there are none, and the catch below logs it.
                            ILayer lyr = ((IWebMapServiceDescription)wmsViewModel.Service).GetSupportedLayers().First();
                            string strLyrName = lyr.Name;
                            AddLayerToMap(map, lyr);
                            Close(this);
                        }
                        else
                          SelectLayer(wmsViewModel);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

            // A long press on a user-defined service enters action mode and selects it; built-in
            // services ignore long presses.
            ItemLongClick = new MvxCommand<WmsItemViewModel>(wmsViewModel =>
            {
                try
                {
                   if (!wmsViewModel.IsDefaultService)
                    {
                        IsInActionMode = true;

                        SelectedItems.Add(wmsViewModel);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

            AddServiceCommand = new MvxCommand(() =>
            {
                try
                {
                    //Note: IWebService instance created temporarily just to be used with WmsConnectionViewModel to validate a new Service with user entered parameters.
                    var wmsService = new WebMapService();
                    // The true argument tells WmsConnectionViewModel it is editing a new service;
                    // the current list goes with it.
                    var wmsConnectionViewModel = new WmsConnectionViewModel(this.m_wmsServers, wmsService, true);
                    wmsConnectionViewModel.OnClosed += (result) =>
                    {
                        try
                        {
                            // On OK the service now holds the entered parameters, so it is
                            // wrapped, put first in the list, saved, and then connected to.
                            if (result == DialogViewResult.OK)
                            {
                                var vm = new WmsItemViewModel(wmsService);
                                // The item's button opens the settings dialog for this same
                                // service instance.
                                vm.ButtonClickCommand = new MvxCommand(() => { ShowSettingsDialog(vm); });
                                // New servers go at index 0, while InitFromBundle appends loaded
                                // ones, so a new server shows first until the next reload.
                                m_wmsServers.Insert(0, vm);
                                RaisePropertyChanged(() => WebMapServers);

                                SaveSettings(wmsService);
                                SelectLayer(vm);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };

                    MvxExtensions.ShowDialogViewModel(null, wmsConnectionViewModel);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

            // Asks for confirmation and then deletes every selected server from the settings and
            // from the list.
            DeleteServiceCommand = new MvxCommand(() =>
            {
                try
                {
                    var confirmationDialogViewModel = new ConfirmationDialogViewModel();
                    confirmationDialogViewModel.Title = Strings.ConfirmDeleteServerTitle;
                    confirmationDialogViewModel.Message = Strings.ConfirmDeleteServerMessage;
                    confirmationDialogViewModel.AcceptButtonText = AppCore.Strings.Yes;
                    confirmationDialogViewModel.CancelButtonText = AppCore.Strings.No;
                    this.ShowDialogViewModel(confirmationDialogViewModel);
                    confirmationDialogViewModel.OnClosed += (result) =>
                    {
                        try
                        {
                            if (result == DialogViewResult.OK)
                            {
                                ISystemSettings settings = ZenoApp.GetInstance().SystemSettings;
                                var wmsSettings = settings.Get(WebMapServerSettings.Name) as WebMapServerSettings;
                                // For each selected item the name is removed from both the
                                // settings name list and the stored entry, and settings are saved
                                // once per item. Only WebMapServers is changed inside the loop, so
                                // iterating SelectedItems stays valid.
                                foreach (var wmsViewModel in SelectedItems)
                                {
                                    wmsSettings.List.Remove(wmsViewModel.Name);
                                    wmsSettings.Remove(wmsViewModel.Name);
                                    settings.Save();
                                    WebMapServers.Remove(wmsViewModel);
                                }
                            }

                            // Runs on OK and on cancel alike: action mode ends, and Clear raises
                            // Reset, which unmarks all items in SelectedItemsCollectionChanged.
                            IsInActionMode = false;
                            SelectedItems.Clear();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
            // Rename runs only with exactly one server selected; with zero or several selected it
            // does nothing.
            RenameServiceCommand = new MvxCommand(() =>
            {
                try
                {
                    if (SelectedItems.Count != 1)
                    {
                        return;
                    }
                    IMvxBundle wmsServerNameEditBundle = new MvxBundle();
                    // The current name is passed in the bundle under "WmsServerName" so the edit
                    // dialog can start from it.
                    wmsServerNameEditBundle.Data.Add("WmsServerName", SelectedItems.Single().Name);
                    WmsServerNameEditViewModel wmsServerNameEditViewModel = new WmsServerNameEditViewModel();
                    wmsServerNameEditViewModel.Init(wmsServerNameEditBundle);
                    wmsServerNameEditViewModel.OnClosed += (result) =>
                    {
                        try
                        {
                            if (result == DialogViewResult.OK)
                            {

                                // The old name is removed from the settings list and entries
                                // before the service is renamed and stored again. Without this the
                                // entry under the old name would remain next to the new one.
                                var item = SelectedItems[0];
                                string servicNamee = item.Name;
                                IWebService service = item.Service;
                                ISystemSettings settings = ZenoApp.GetInstance().SystemSettings;
                                var wmsSettings = settings.Get(WebMapServerSettings.Name) as WebMapServerSettings;
                                wmsSettings.List.Remove(servicNamee);
                                wmsSettings.Remove(servicNamee);
                                service.Name = wmsServerNameEditViewModel.Name;
                                SaveSettings(service);
                                item.Name = wmsServerNameEditViewModel.Name;
                            }

                            IsInActionMode = false;
                            SelectedItems.Clear();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };
                   MvxExtensions.ShowDialogViewModel(null, wmsServerNameEditViewModel);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

            // The collections are created after the commands; the commands only use them when run,
            // so this order is fine.
            WebMapServers = new ObservableCollection<WmsItemViewModel>();
            SelectedItems = new ObservableCollection<WmsItemViewModel>();
            // Keeps each item's IsSelected flag in step with membership in SelectedItems.
            SelectedItems.CollectionChanged += SelectedItemsCollectionChanged;
        }

        /// <summary>
        /// Handles the result that the layer list posts through the messenger. Parameters is an
        /// object array: index 0 is the DialogViewResult and index 1 the List of IWebMapLayer
        /// picked.
        /// </summary>
        private void OnWebMapLayerSelected(MvxNotificationMessage message)
        {
            try
            {
                var content = (object[])message.Parameters;
                if (message.Id == MvxNotificationMessage.MessageId.WebMapLayerSelected)
                {
                    if ((DialogViewResult)content[0] == DialogViewResult.OK)
                    {
                        var layers = (List<IWebMapLayer>)content[1];
                        IMap map = ((IZenoMobileApplication)ZenoApp.GetInstance()).Map;
                        // Each picked layer goes through AddLayerToMap, so layers already on the
                        // map are skipped.
                        for(int i=0; i < layers.Count; i++)
                        { 
                          AddLayerToMap(map, cast<ILayer>.obj(layers[i]));
                        }
                        Close(this);
                        AutoClose = true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                // The finally block unsubscribes and disposes the token for any message, even one
                // with a different Id, so only one message is handled per SelectLayer call.
                Mvx.Resolve<IMvxMessenger>().Unsubscribe<MvxNotificationMessage>(m_mvxSubscriptionToken);
                m_mvxSubscriptionToken.Dispose();
            }
        }
        /// <summary>
        /// Inserts a layer right after the topmost layer on the map that has a web connection,
        /// unless an equal layer is already there. With no web layers it goes in at index 0.
        /// </summary>
        private void AddLayerToMap(IMap map, ILayer lyr)
        {
            IWebMapLayer wmLayer = cast<IWebMapLayer>.obj(lyr);
            IOpenStreetMapLayer osmLayer = cast<IOpenStreetMapLayer>.obj(lyr);
            // Only some of these casts succeed for a given layer; the null checks below choose
            // which duplicate test applies.
            IWebMapServiceLayer wmsLayer = cast<IWebMapServiceLayer>.obj(lyr);
            IWebMapLayerConnection wmLayerConnection = cast<IWebMapLayerConnection>.obj(lyr);
            // The URL and the name are the keys used to match a generic web map layer against
            // layers already on the map.
            String url = wmLayerConnection != null ? wmLayerConnection.Url : "";
            String layerName = "";
            // A WMS layer is named by its own Name; a generic web map layer is named by its layer
            // description.
            if (wmsLayer != null)
            {
                layerName = lyr.Name;
            }
            else if (wmLayer != null)
            {
                layerName = wmLayer.LayerDescription.Name;
            }

            int insertIndex = 0;
            // Example: five layers where indexes 1 and 3 have web connections. The loop goes 4
            // down to 0, meets 3 first and sets insertIndex to 4. It does not stop there but keeps
            // checking every web layer for a duplicate.
            for (int i = map.NumLayers - 1; i >= 0; i--) // search in opposite direction since we want to replace the last WebMapLayer in map in case there is more than 1
            {
                ILayer lyrInMap = map.GetLayer(i);
                wmLayerConnection = cast<IWebMapLayerConnection>.obj(lyrInMap);
                if (wmLayerConnection != null)
                {
                    // insertIndex is only 0 before any web layer has been met, since i + 1 is at
                    // least 1, so only the topmost one sets it.
                    if (insertIndex == 0)
                    {
                        insertIndex = i + 1; //Assuming that there will be one and only one WebMapLayer instance in the map, the search will stop after this code assuming that the "insertIndex" is the position right after last WebMapLayer instance.
                    }

                    //1-Checking if opened osmLayer exists in the map
                    if ((osmLayer != null) && ( trycast<IOpenStreetMapLayer>.obj(lyrInMap)))
                    {
                        // osm instance already in map
                        return;
                    }

                    //2-Checking if opened wmsLayer exists in the map
                    if ((wmsLayer != null) && (trycast<IWebMapServiceLayer>.obj(lyrInMap)))
                    {
                        // WMS layers count as duplicates when their names are equal.
                        String LayerInMapName = lyrInMap.Name;
                        if (layerName == LayerInMapName)
                        {
                            // Layer already in map
                            return;
                        }
                    }

                    //3-Checking if opened webLayer exists in the map
                    wmLayer = cast<IWebMapLayer>.obj(lyrInMap);
                    if (wmLayer != null)
                    {
                        // A generic web map layer counts as a duplicate only when both the
                        // connection URL and the description name match.
                        if ((url == wmLayerConnection.Url) && (layerName == wmLayer.LayerDescription.Name))
                        {
                            // Layer already in map
                            return;
                        }
                    }
                   
               }
              
            }
            // Reached only when no duplicate was found.
            map.InsertLayer(insertIndex, lyr);
        }
        /// <summary>
        /// Reports whether the map can display the layer in at least one of its coordinate systems.
        /// For a composite layer it recurses into the children and succeeds on the first child that
        /// passes.
        /// </summary>
        bool IsCoordinateSystemSupported(IWebMapServiceDescription wmsDescription, ILayer lyr)
        {
            ICompositeLayer cmpLayer = cast<ICompositeLayer>.obj(lyr);
            if (cmpLayer != null)
            {
                for (int i = 0; i < cmpLayer.NumLayers; i++)
                {
                    if (IsCoordinateSystemSupported(wmsDescription, cmpLayer.GetLayer(i)))
                        return true;
                }

                return false;
            }
            // The description comes from IWebMapLayer first and from IWebMapServiceLayer if that
            // gives none. A layer with neither returns false.
            IWebMapLayer wmsLyr = cast<IWebMapLayer>.obj(lyr);
            IWebMapServiceLayerDescription lyrDesc = wmsLyr == null ? null : wmsLyr.LayerDescription;
            if (lyrDesc == null)
            {
                IWebMapServiceLayer wLyr = cast<IWebMapServiceLayer>.obj(lyr);
                if (wLyr != null)
                {
                    lyrDesc = wLyr.LayerDescription;
                }
            }
            if (lyrDesc != null)
            {
                var map = ((IZenoMobileApplication)ZenoApp.GetInstance()).Map;
                // The supported systems are one semicolon-separated string. For example
                // "EPSG:4326;EPSG:3857" gives two codes, and the first one the map supports
                // returns true.
                string[] wms = lyrDesc.SupportedCoordinateSystems.Split(';');
                foreach (string wmsCoordSystemCode in wms)
                {
                    bool supported = map.IsSpatialReferenceSupported(wmsCoordSystemCode);
                    if (supported)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Connects to a configured server and, if it succeeds and has a usable layer, opens the
        /// layer list. Results come back later through OnWebMapLayerSelected. It is async void, so
        /// callers neither wait for it nor see its exceptions.
        /// </summary>
        async void SelectLayer(WmsItemViewModel vm)
        {
            // Without a network it only shows a notice and does not try to connect.
            if (!SysUtil.IsNetworkAvailable())
            {
                m_NotificationManager.ShowLong(SurveyEngines.Strings.MsgNoNetworkConnection);
                return;
            }
            var wmsConnection = (IWebServiceConnection)vm.Service;
            var prg = AppCore.AppUtilities.ShowProgressDialog(this);
            prg.ShowMenuBar = true;
            prg.Title = Strings.ConnectingServerMsgTitle;
            prg.Type = ProgressIndicatorDialogViewModel.IndicatorType.Circle;
            // Cancel closes the progress dialog and aborts the connection. The closed dialog is
            // what tells the code after the await to stop quietly.
            prg.OnCancelButtonClick += (object sender, EventArgs e) =>
            {
                try
                {
                    prg.Close();
                    wmsConnection.Abort();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            };

            WebExceptionStatus connectStatus = await wmsConnection.Connect();
            // If the user cancelled while connecting, the result is dropped with no error dialog.
            if (prg.IsClosed)
                return;
            prg.Close();
            if (connectStatus == WebExceptionStatus.Success)
            {
                bool coordinateSystemSupported = false;
                var wmsDescription = (IWebMapServiceDescription)vm.Service;
                // Stops at the first layer whose coordinate systems the map supports; if none
                // qualify, a message is shown and no layer list opens.
                foreach (var lyr in wmsDescription.GetSupportedLayers())
                {
                    coordinateSystemSupported = IsCoordinateSystemSupported(wmsDescription, lyr);
                    if (coordinateSystemSupported)
                        break;
                }
                if (!coordinateSystemSupported)
                {
                    ConfirmationDialogViewModel confDlgVm = new ConfirmationDialogViewModel();
                    confDlgVm.Title = Strings.WebMapService;
                    confDlgVm.OkVisibility = ZenoVisibility.Invisible;
                    confDlgVm.CancelButtonText = Strings.OK;
                    confDlgVm.Message = Strings.MsgWebServiceNotSupported;
                    MvxExtensions.ShowDialogViewModel(null, confDlgVm);
                    return;
                }

                //Serialize the wmsServer object into string and pass it to WmsLayerListViewModel
                StringWriter sw = new StringWriter();
                var xs = new XmlSerializer(typeof(WebMapService));
                // The service is passed to the layer list as XML text in the bundle, not as an
                // object. The cast needs vm.Service to be a WebMapService.
                xs.Serialize(sw, (WebMapService)vm.Service);
                var messenger = Mvx.Resolve<IMvxMessenger>();
                // The subscription is made before the layer list opens, so the result message
                // posted back is received.
                m_mvxSubscriptionToken = messenger.Subscribe<MvxNotificationMessage>(OnWebMapLayerSelected);
                IMvxBundle wmsBundle = new MvxBundle();
                wmsBundle.Data.Add(WmsLayerListViewModel.BundlePrameters.WebMapService, sw.ToString());
                ShowViewModel<WmsLayerListViewModel>(wmsBundle);
            }
            else
            {
                ConfirmationDialogViewModel confDlgVm = new ConfirmationDialogViewModel();
                confDlgVm.Title = Strings.WebMapService;
                confDlgVm.OkVisibility = ZenoVisibility.Invisible;
                confDlgVm.CancelButtonText = Strings.OK;
                // Each known connection failure gets its own message; any other status uses the
                // common failure text with the status name appended.
                switch (connectStatus)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        confDlgVm.Message = Strings.MsgWebServiceInvalidUrl;
                        break;

                    case WebExceptionStatus.ConnectFailure:
                        confDlgVm.Message = Strings.MsgWebServiceConnectionFailure;
                        break;

                    case WebExceptionStatus.TrustFailure:
                        confDlgVm.Message = Strings.MsgWebServiceAuthorizationFailed;
                        break;

                    case WebExceptionStatus.ServerProtocolViolation:
                        confDlgVm.Message = Strings.MsgWebServiceHttpsNotSupported;
                        break;

                    case WebExceptionStatus.Timeout:
                        confDlgVm.Message = Strings.MsgWebServiceNoAnswer;
                        break;

                    default:
                        confDlgVm.Message = Strings.MsgWebServiceCommonFailure + string.Format("\r\nStatus: \"{0}\"", connectStatus);
                        break;
                }
                MvxExtensions.ShowDialogViewModel(null, confDlgVm);
            }
        }

        /// <summary>
        /// Stores the service in the web map server settings with SetService and saves the settings
        /// at once.
        /// </summary>
        private void SaveSettings(IWebService wmsService)
        {
            ISystemSettings settings = ZenoApp.GetInstance().SystemSettings;
            var wmsSettings = settings.Get(WebMapServerSettings.Name) as WebMapServerSettings;
            wmsSettings.SetService(wmsService);
            settings.Save();
        }

        /// <summary>
        /// Opens the connection dialog to edit an existing server. The false argument marks it as
        /// an existing service, not a new one.
        /// </summary>
        private void ShowSettingsDialog(WmsItemViewModel vm)
        {
            try
            {
                //use the IWebService instance from the WmsViewModel to show setting dialog
                var wmsConnectionViewModel = new WmsConnectionViewModel(this.m_wmsServers, vm.Service, false);
                MvxExtensions.ShowDialogViewModel(null, wmsConnectionViewModel);

                wmsConnectionViewModel.OnClosed += (result) =>
                {
                    try
                    {
                        if (result == DialogViewResult.OK)
                        {
                            // overwriting the IWebService instance in the settings file. The WmsViewModel's instance points to the same chunk of memory.
                            SaveSettings(vm.Service);
                            // After an edit is saved, the server is connected to again so the user
                            // can pick layers with the new parameters.
                            SelectLayer(vm);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                };
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Rebuilds WebMapServers from the system settings. Each stored name is loaded on its own,
        /// so an entry that fails to load is logged and skipped without stopping the rest.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);
                m_bundleParameters = parameters;

                WebMapServers.Clear();
                // load wmsServers
                var settings = ZenoApp.GetInstance().SystemSettings;
                var wmsSettings = settings.Get(WebMapServerSettings.Name) as WebMapServerSettings;
                foreach (string wmsName in wmsSettings.List)
                {
                    try
                    {
                        IWebService wmsService = wmsSettings.GetService(wmsName);
                        var vm = new WmsItemViewModel(wmsService);
                        // Loaded servers get a button command that opens their settings dialog.
                        // The two built-in services added below get none.
                        vm.ButtonClickCommand = new MvxCommand(() => { ShowSettingsDialog(vm); });
                        m_wmsServers.Add(vm);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }
                // The OpenStreetMap and imagery services are always appended after the saved
                // servers.
                m_wmsServers.Add(new WmsItemViewModel(new OpenStreetMapService()));
                m_wmsServers.Add(new WmsItemViewModel(new HexagonImageryService()));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Sets IsSelected on items added to SelectedItems and clears it on items removed. A Reset,
        /// as raised by Clear, carries no old items, so the flag is cleared on every item in
        /// WebMapServers.
        /// </summary>
        void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var notifyCollectionChangedAction = args.Action;
            switch (notifyCollectionChangedAction)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (WmsItemViewModel item in args.NewItems)
                    {
                        item.IsSelected = true;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (WmsItemViewModel item in args.OldItems)
                    {
                        item.IsSelected = false;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (WmsItemViewModel item in WebMapServers)
                    {
                        item.IsSelected = false;
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                // Replace and Move leave selection flags as they are; any other action throws.
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region Public Properties
        /// <summary>
        /// Setting this raises a change notification even when the value is unchanged.
        /// </summary>
        public bool IsInActionMode
        {
            get { return m_bIsInActionMode; }
            set
            {
                m_bIsInActionMode = value;
                RaisePropertyChanged(() => IsInActionMode);
            }
        }

        public ICommand AddServiceCommand
        {
            get { return m_addServiceCommand; }
            set
            {
                m_addServiceCommand = value;
                RaisePropertyChanged(() => AddServiceCommand);
            }
        }

        public ICommand RenameServiceCommand
        {
            get { return m_renameServiceCommand; }
            set
            {
                m_renameServiceCommand = value;
                RaisePropertyChanged(() => RenameServiceCommand);
            }
        }

        public ICommand DeleteServiceCommand
        {
            get { return m_deleteServiceCommand; }
            set
            {
                m_deleteServiceCommand = value;
                RaisePropertyChanged(() => DeleteServiceCommand);
            }
        }

        public ICommand ItemClick
        {
            get { return m_itemClick; }
            set
            {
                m_itemClick = value;
                RaisePropertyChanged(() => ItemClick);
            }
        }

        public ICommand ItemLongClick
        {
            get { return m_itemLongClick; }
            set
            {
                m_itemLongClick = value;
                RaisePropertyChanged(() => ItemLongClick);
            }
        }

        public ObservableCollection<WmsItemViewModel> WebMapServers
        {
            get { return m_wmsServers; }
            set
            {
                m_wmsServers = value;
                RaisePropertyChanged(() => WebMapServers);
            }
        }

        public ObservableCollection<WmsItemViewModel> SelectedItems
        {
            get { return m_selectedItems; }
            set
            {
                m_selectedItems = value;
                RaisePropertyChanged(() => SelectedItems);
            }
        }
        #endregion
        public void ClearSelection()
        {
            SelectedItems.Clear();
        }
        /// <summary>
        /// Clears the selection, then reloads the whole list from the settings using the bundle
        /// saved in InitFromBundle.
        /// </summary>
        public void Refresh()
        {
            ClearSelection();
            WebMapServers.Clear();
            InitFromBundle(m_bundleParameters);
        }

        /// <summary>
        /// Empties both collections without reloading and without ending action mode.
        /// </summary>
        public void Clean()
        {
            m_wmsServers.Clear();
            m_selectedItems.Clear();
        }
    }
}
