/*
 * Settings list for a CAD drawing layer. It puts a Layers entry ahead of the inherited Info entry
 * and sends taps to the layer info page or to the table of contents listing the drawing's
 * sub-layers. Static helpers collect the drawing's real child layers and its virtual layers.
 * GetAllLayersFromGroupLayer joins them with real layers first, which is the order
 * LayerAttributesVirtualCadViewModel relies on when it subtracts the real count.
 */
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Core.Views;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class LayerSettingsCadDrawingViewModel : LayerSettingsBaseViewModel
    {
        private ILayer m_layer;
        private int m_layerIndex;

        private static log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public override void Initialize(IMvxBundle parameters)
        {
            // This call must come first because it sets m_zenoApp and creates Items, and the lines
            // below read both.
            base.Initialize(parameters);

            try
            {
                IMap map = m_zenoApp.Map;

                // A missing key or non-integer index throws here and is only logged. That leaves
                // the list with Info alone and keeps the base command, which does nothing.
                m_layerIndex = int.Parse(parameters.Data[PARAMETER_INDEX]);
                m_layer = map.GetLayer(m_layerIndex);

                // common items
                this.Items.Insert(0, new SelectableListViewItem() { ID = (int)SettingItemIDs.Layers, Image = "About", Name = Strings.Layers, Description = Strings.LayerAttributes });
                // actions
                this.ShowSetting = new MvxCommand<SelectableListViewItem>(this.ShowLayerSetting);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void ShowLayerSetting(SelectableListViewItem itemSetting)
        {
            try
            {
                IMvxBundle param = null;
                IMvxViewDispatcher viewDispatcher = (IMvxViewDispatcher)Mvx.Resolve<IMvxViewDispatcher>();
                // Layers opens the table of contents under the key TocViewModel.CustomSubLayers,
                // not PARAMETER_INDEX. Any other ID reaches default and does nothing.
                switch ((SettingItemIDs)itemSetting.ID)
                {
                    case SettingItemIDs.Info:
                        param = new MvxBundle();
                        param.Data.Add(PARAMETER_INDEX, m_layerIndex.ToString());
                        this.ShowViewModel<LayerInfoViewModel>(param);
                        break;
                    case SettingItemIDs.Layers:
                        param = new MvxBundle();
                        param.Data.Add(TocViewModel.CustomSubLayers, m_layerIndex.ToString());
                        this.ShowViewModel<TocViewModel>(param);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public static List<ILayer> GetAllLayersFromGroupLayer(ICadDrawingLayer cadLayer)
        {
            List<ILayer> allLayers = new List<ILayer>();
            try
            {
                // Each helper catches and logs its own errors and returns what it has gathered so
                // far. A failure therefore gives a shorter list, not an exception.
                allLayers.AddRange(GetRealLayers(cadLayer));
                allLayers.AddRange(GetVirtualLayers(cadLayer));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return allLayers;
        }

        public static List<ILayer> GetRealLayers(ICadDrawingLayer cadLayer)
        {
            List<ILayer> realLayers = new List<ILayer>();
            try
            {
                ICompositeLayer compCADLayer = cast<ICompositeLayer>.obj(cadLayer);
                // loop through layers
                for (int i = 0; i < compCADLayer.NumLayers; i++)
                {
                    ILayer realLayer = compCADLayer.GetLayer(i);
                    realLayers.Add(realLayer);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return realLayers;
        }

        public static List<ILayer> GetVirtualLayers(ICadDrawingLayer cadLayer)
        {
            List<ILayer> virtualLayers = new List<ILayer>();
            try
            {
                // Reset rewinds the shared enumerator so each call starts from the first virtual
                // layer, and a null from Next ends the loop.
                cadLayer.VirtualLayers.Reset();
                for (ILayer virtualLayer = cadLayer.VirtualLayers.Next(); virtualLayer != null; virtualLayer = cadLayer.VirtualLayers.Next())
                {
                    virtualLayers.Add(virtualLayer);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return virtualLayers;
        }
    }
}
