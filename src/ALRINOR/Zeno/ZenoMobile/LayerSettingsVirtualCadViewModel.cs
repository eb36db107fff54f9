/*
 * Builds the settings list for one virtual layer of a CAD drawing layer and sends each chosen
 * entry to a follow-up screen or dialog. Initialize decodes the index pair passed in the bundle,
 * resolves the drawing layer and its virtual layer, adds the Info, Symbology and Attributes
 * entries and wires the command. ShowLayerSetting then reuses the stored indexes for navigation.
 * The index string, both indexes and the resolved layers are kept as fields, so the command
 * handler and the layer picker's close callback act on the same layer without reading the bundle
 * again.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    class LayerSettingsVirtualCadViewModel : LayerSettingsBaseViewModel
    {
        ILayer m_layer;
        ILayer m_subLayer;
        int m_layerIndex;
        /// <summary>
        /// After Initialize this holds the position among the drawing layer's virtual layers, not
        /// the raw second index from the bundle.
        /// </summary>
        int m_subLayerIndex;
        /// <summary>
        /// The raw "layer,sublayer" text from the bundle, passed on unchanged to the symbology and
        /// attributes screens.
        /// </summary>
        string m_lvlIndexes;
        IVirtualCadLayer m_typedLayer;

        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public override void Initialize(IMvxBundle parameters)
        {
            base.Initialize(parameters);
            try
            {
                var map = m_zenoApp.Map;
                // The parameter is expected as two comma-separated integers. A missing second part
                // or non-numeric text throws here or at the parses below, and the catch at the end
                // only logs it.
                m_lvlIndexes = parameters.Data[PARAMETER_INDEX];
                string[] indexes = m_lvlIndexes.Split(new char[] { ',' });

                //get layer
                m_layerIndex = int.Parse(indexes[0]);
                m_layer = map.GetLayer(m_layerIndex);

                // get virtual cad layer
                m_subLayerIndex = int.Parse(indexes[1]);
                ICadDrawingLayer cadLayer = (ICadDrawingLayer)m_layer;
                // The second index counts the composite's own sublayers first and the virtual
                // layers after them. So with "0,5" and NumLayers 3, the virtual layer at position
                // 2 is picked.
                m_subLayerIndex = m_subLayerIndex - ((ICompositeLayer)cadLayer).NumLayers;
                this.m_typedLayer = (IVirtualCadLayer)LayerSettingsCadDrawingViewModel.GetVirtualLayers(cadLayer)[m_subLayerIndex];
                m_subLayer = (ILayer)m_typedLayer.Layer;

                // The inserts run in this order: Symbology goes to 0, Info then takes 0 and pushes
                // Symbology to 1, and Attributes goes to 2. The list ends up Info, Symbology,
                // Attributes, then any items already present. The picker callback relies on Info
                // staying at Items[0].
                Items.Insert(0, new SelectableListViewItem() { ID = (int)SettingItemIDs.Symbology, Image = "Symbology", Name = Strings.Symbology, Description = Strings.Symbology });
                Items.Insert(0, new SelectableListViewItem() { ID = (int)SettingItemIDs.Info, Image = "About", Name = Strings.Layer, Description = m_subLayer.Name });
                Items.Insert(2, new SelectableListViewItem() { ID = (int)SettingItemIDs.Attributes, Image = "Attributes", Name = Strings.Attributes, Description = Strings.Attributes });
                // The command is set last, so if any step above throws, ShowSetting is left unset.
                ShowSetting = new MvxCommand<SelectableListViewItem>(ShowLayerSetting);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Maps the chosen item's ID back to a SettingItemIDs value. IDs not handled below do
        /// nothing.
        /// </summary>
        private void ShowLayerSetting(SelectableListViewItem itemSetting)
        {
            try
            {
                IMvxBundle parameters = null;
                Mvx.Resolve<IMvxViewDispatcher>();
                SettingItemIDs Id = (SettingItemIDs)itemSetting.ID;
                switch (Id)
                {
                    case SettingItemIDs.Symbology:
                        parameters = new MvxBundle();
                        parameters.Data.Add(PARAMETER_INDEX, this.m_lvlIndexes);
                        ShowViewModel<EditSymbologyVirtualCadLayerViewModel>(parameters);
                        break;
                    case SettingItemIDs.Attributes:
                        // The virtual layer object itself is passed as the layer, together with
                        // the full index string.
                        LayerAttributes.ShowLayerAttributesViewForLayer((ILayer)this.m_typedLayer, m_lvlIndexes);
                        break;
                    case SettingItemIDs.Info:
                        parameters = new MvxBundle();
                        // Only the top-level drawing layer index is sent, so the info screen
                        // describes the drawing layer rather than the virtual layer.
                        parameters.Data.Add(PARAMETER_INDEX, this.m_layerIndex.ToString());
                        ShowViewModel<LayerInfoViewModel>(parameters);
                        break;
                    case SettingItemIDs.Layers:
                        parameters = new MvxBundle();
                        parameters.Data.Add(TocViewModel.CustomSubLayers, this.m_layerIndex.ToString());

                        List<SelectableListViewItem> items = new List<SelectableListViewItem>();

                        // If the layer is not a CAD drawing layer, the list stays empty and the
                        // dialog opens with no choices.
                        if (((ComObjectRoot)this.m_layer).TryCast<ICadDrawingLayer>())
                        {
                            ICompositeLayer compositeLayer = (ICompositeLayer)(ICadDrawingLayer)this.m_layer;
                            var name = this.m_subLayer.Name;

                            // ID is the composite index i, so the picked item maps straight back
                            // to GetLayer. The entry whose name equals the current sublayer's name
                            // is shown as active.
                            for (int i = 0; i < compositeLayer.NumLayers; i++)
                            {
                                var l = compositeLayer.GetLayer(i);
                                SelectableListViewItem item = new SelectableListViewItem()
                                {
                                    ID = i,
                                    Name = l.Name,
                                    IsActive = l.Name == name
                                };
                                items.Add(item);
                            }
                        }

                        SelectionListDialogViewModel msgBox = new SelectionListDialogViewModel()
                        {
                            Title = Strings.Layers,
                            Message = Strings.SelectFeaturesTitle,
                            Items = items
                        };

                        msgBox.OnClosed += (DialogViewResult res) =>
                        {
                            try
                            {
                                if (res == DialogViewResult.OK)
                                {
                                    // Runs only when the dialog is confirmed. It replaces the CAD
                                    // layer that the virtual layer at m_subLayerIndex points to.
                                    ICadDrawingLayer cadDrawingLayer = (ICadDrawingLayer)this.m_layer;
                                    var layer = ((ICompositeLayer)cadDrawingLayer).GetLayer(msgBox.SelectedItem.ID);
                                    // Reset restarts the enumeration, so the Next calls below
                                    // count positions from the first virtual layer.
                                    cadDrawingLayer.VirtualLayers.Reset();
                                    IVirtualCadLayer virtualCadLayer = (IVirtualCadLayer)cadDrawingLayer.VirtualLayers.Next();
                                    m_subLayer = layer;
                                    // Items[0] is the Info entry, so its description follows the
                                    // newly chosen sublayer.
                                    this.Items[0].Description = m_subLayer.Name;
                                    int count = 0;
                                    // Walks forward until the counter reaches the stored virtual
                                    // position. If there are fewer virtual layers than that, the
                                    // loop ends without changing anything.
                                    while (virtualCadLayer != null)
                                    {
                                        if (count == this.m_subLayerIndex)
                                        {
                                            virtualCadLayer.Layer = (ICadLayer)layer;
                                            break;
                                        }
                                        virtualCadLayer = (IVirtualCadLayer)cadDrawingLayer.VirtualLayers.Next();
                                        count = count + 1;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                            return;
                        };
                        // Shows the picker without waiting. All further work happens in the
                        // OnClosed handler above.
                        MvxExtensions.ShowDialogViewModel(null, msgBox);
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
