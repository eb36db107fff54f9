/*
 * Lists the layers of one web map service and lets the user pick one or several of them to add.
 * InitFromBundle takes the service as an XML string from the navigation bundle, deserializes it,
 * and flattens composite layers into Layers. Outside action mode, a tap publishes either the
 * tapped layer or the current selection. A long press enters action mode, during which taps toggle
 * items in and out of the selection. AddLayersCommand publishes the selection. Every publish goes
 * through the MvvmCross messenger and is followed by Close. A handler on SelectedItems keeps each
 * item's IsSelected flag in step with the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class WmsLayerListViewModel : MvxViewModel
    {
        private bool m_bIsInActionMode;
        private ICommand m_itemClick;
        private ICommand m_itemLongClick;
        private ICommand m_addLayersCommand;
        /// <summary>
        /// Kept so that Refresh can rebuild the list from the same bundle.
        /// </summary>
        private IMvxBundle m_bundleParameters;

        public class BundlePrameters
        {
            /// <summary>
            /// Bundle data key whose value is the service serialized as an XML string.
            /// </summary>
            public static string WebMapService = "WebMapService";
        }

        public WmsLayerListViewModel()
        {
            ItemClick = new MvxCommand<WmsLayerItemViewModel>(wmsLayerViewModel =>
            {
                try
                {
                    // In action mode a tap only toggles the item's selection and publishes
                    // nothing.
                    if (IsInActionMode)
                    {
                        if (SelectedItems.Contains(wmsLayerViewModel))
                        {
                            SelectedItems.Remove(wmsLayerViewModel);
                            // Removing the last selected item leaves action mode, so the next tap
                            // publishes again.
                            if (SelectedItems.Count == 0)
                            {
                                IsInActionMode = false;
                            }
                        }
                        else
                        {
                            SelectedItems.Add(wmsLayerViewModel);
                        }
                    }
                    else
                    {
                        var lstLayers = new List<IWebMapLayer>();
                        // If items are still selected outside action mode, they are published
                        // instead of the tapped item. For example, with B and C selected, tapping
                        // A publishes [B, C].
                        if (m_selectedItems.Count == 0)
                        {
                            lstLayers.Add(wmsLayerViewModel.Layer);
                        }
                        else
                        {
                            foreach (var item in m_selectedItems)
                            {
                                lstLayers.Add(item.Layer);
                            }
                        }
                        OnLayersSelected(lstLayers);
                        Close(this);
                    }
                }
                catch (Exception exception)
                {
                    // Errors are logged and swallowed, so a failed tap leaves the view open.
                    log.Error(exception);
                }
            }
            );
            ItemLongClick = new MvxCommand<WmsLayerItemViewModel>(wmsLayer =>
            {
                try
                {
                    // Entered once: raised again, the view would start a second action mode.
                    if (!IsInActionMode)
                    {
                        IsInActionMode = true;
                    }
                    // A layer already selected is not added again.
                    if (!SelectedItems.Contains(wmsLayer))
                    {
                        SelectedItems.Add(wmsLayer);
                    }
                }
                catch (Exception exception)
                {
                    log.Error(exception);
                }
            }
            );

            AddLayersCommand = new MvxCommand(() =>
            {
                try
                {
                    var lstLayers = new List<IWebMapLayer>();
                    // With nothing selected this publishes an empty list and still closes.
                    foreach (var item in m_selectedItems)
                    {
                        lstLayers.Add(item.Layer);
                    }
                    OnLayersSelected(lstLayers);
                    Close(this);
                }
                catch (Exception exception)
                {
                    log.Error(exception);
                }
            });

            m_wmsLayers = new ObservableCollection<WmsLayerItemViewModel>();
            SelectedItems = new ObservableCollection<WmsLayerItemViewModel>();
            // The handler is attached to this collection instance only. A collection assigned
            // later through SelectedItems gets no handler, so its items' IsSelected flags are not
            // updated.
            SelectedItems.CollectionChanged += SelectedItemsCollectionChanged;
        }

        public void ClearSelection()
        {
            // Clear raises Reset, which the handler answers by deselecting every item in Layers.
            SelectedItems.Clear();
        }

        public void Refresh()
        {
            // Selection is cleared while Layers still holds the items, so the Reset handler can
            // deselect them before the list is emptied and rebuilt.
            ClearSelection();
            Layers.Clear();
            InitFromBundle(m_bundleParameters);
        }

        public void Clean()
        {
            // Layers is emptied first, so the Reset raised by clearing the selection finds no
            // layers to deselect.
            m_wmsLayers.Clear();
            m_selectedItems.Clear();
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);
                // Cleared here as well, so a repeated call does not append duplicate rows.
                m_wmsLayers.Clear();
                m_bundleParameters = parameters;
                // A missing bundle, missing data or missing key leaves the list empty.
                if ((m_bundleParameters != null) && (m_bundleParameters.Data != null)
                    && m_bundleParameters.Data.ContainsKey(BundlePrameters.WebMapService))
                {
                    // A malformed string makes Deserialize throw. Also, `as` yields null for a
                    // different type, and the next call then throws. Either exception is logged by
                    // the inner catch, and Layers keeps any rows added before the failure.
                    try
                    {
                        var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(WebMapService));
                        IWebMapServiceDescription wmsDescription = xmlSerializer.Deserialize(new StringReader(m_bundleParameters.Data[BundlePrameters.WebMapService])) as WebMapService;
                        foreach (var item in wmsDescription.GetSupportedLayers())
                        {
                            AddLayer(wmsDescription, item);
                        }
                    }
                    catch (Exception exception)
                    {
                        log.Error(exception);
                    }
                }
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }
        }

        /// <summary>
        /// Walks the layer tree depth-first, with children in index order. Composite layers produce
        /// no row of their own, and layers that are neither composite nor web map layers are
        /// skipped. For example, group G holding a and subgroup H(b) adds rows a, b.
        /// </summary>
        private void AddLayer(IWebMapServiceDescription wmsDescription, ILayer lyr)
        {
            var compLyr = cast<ICompositeLayer>.obj(lyr);
            if (compLyr != null)
            {
                for (var i = 0; i < compLyr.NumLayers; ++i)
                {
                    AddLayer(wmsDescription, compLyr.GetLayer(i));
                }
            }
            else
            {
                var webMapLayer = cast<IWebMapLayer>.obj(lyr);
                if (webMapLayer != null)
                {
                    m_wmsLayers.Add(new WmsLayerItemViewModel(webMapLayer));
                }
            }
        }

        private void OnLayersSelected(List<IWebMapLayer> lstLayers)
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();
            // WebMapLayerSelected with parameters [OK, layers] is the contract subscribers read;
            // changing the order or types breaks them.
            var msg = new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.WebMapLayerSelected);
            msg.Parameters = new object[] { DialogViewResult.OK, lstLayers };
            messenger.Publish(msg);
        }

        private void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Add and Remove set IsSelected on exactly the items that changed.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    foreach (WmsLayerItemViewModel item in args.NewItems)
                    {
                        item.IsSelected = true;
                    }

                    break;
                }

                case NotifyCollectionChangedAction.Remove:
                {
                    foreach (WmsLayerItemViewModel item in args.OldItems)
                    {
                        item.IsSelected = false;
                    }

                    break;
                }

                // A Reset carries no old items, so every layer in Layers is deselected instead.
                case NotifyCollectionChangedAction.Reset:
                {
                    foreach (var layer in Layers)
                    {
                        layer.IsSelected = false;
                    }

                    break;
                }
                // A replaced or moved item keeps its IsSelected flag.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                {
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public bool IsInActionMode
        {
            get => m_bIsInActionMode;
            set
            {
                // Raises the notification even when the value is unchanged.
                m_bIsInActionMode = value;
                RaisePropertyChanged(() => IsInActionMode);
            }
        }

        public ICommand ItemClick
        {
            get => m_itemClick;
            set
            {
                m_itemClick = value;
                RaisePropertyChanged(() => ItemClick);
            }
        }

        public ICommand ItemLongClick
        {
            get => m_itemLongClick;
            set
            {
                m_itemLongClick = value;
                RaisePropertyChanged(() => ItemLongClick);
            }
        }

        public ICommand AddLayersCommand
        {
            get => m_addLayersCommand;
            set
            {
                m_addLayersCommand = value;
                RaisePropertyChanged(() => AddLayersCommand);
            }
        }

        /// <summary>
        /// InitFromBundle, AddLayer and Clean use the backing field directly and raise no change
        /// notification of their own; only assigning a new collection here does.
        /// </summary>
        public ObservableCollection<WmsLayerItemViewModel> Layers
        {
            get => m_wmsLayers;
            set
            {
                m_wmsLayers = value;
                RaisePropertyChanged(() => Layers);
            }
        }

        public ObservableCollection<WmsLayerItemViewModel> SelectedItems
        {
            get => m_selectedItems;
            set
            {
                m_selectedItems = value;
                RaisePropertyChanged(() => SelectedItems);
            }
        }

        private ObservableCollection<WmsLayerItemViewModel> m_wmsLayers;
        private ObservableCollection<WmsLayerItemViewModel> m_selectedItems;

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
