/*
 * Settings list for a feature layer. It inserts Symbology and Attributes ahead of the inherited
 * Info entry. Taps then go to the symbology editor, the attributes view or the layer info page.
 */
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Core.Views;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class LayerSettingsFeatureViewModel : LayerSettingsBaseViewModel
    {
        private ILayer m_layer;
        private int m_layerIndex;

        private static log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public override void Initialize(IMvxBundle parameters)
        {
            // base.Initialize must run first to set m_zenoApp and Items. Nothing after it is
            // guarded, so a missing key or bad index throws out of Initialize instead of being
            // logged.
            base.Initialize(parameters);

            IMap map = m_zenoApp.Map;
            m_layerIndex = int.Parse(parameters.Data[PARAMETER_INDEX]);
            m_layer = map.GetLayer(m_layerIndex);

            // common items
            this.Items.Insert(0, new SelectableListViewItem() { ID = (int)SettingItemIDs.Symbology, Image = "Symbology", Name = Strings.Symbology, Description = Strings.Symbology });

            // layer items
            this.Items.Insert(1, new SelectableListViewItem() { ID = (int)SettingItemIDs.Attributes, Image = "Attributes", Name = Strings.Attributes, Description = Strings.Attributes });

            // actions
            this.ShowSetting = new MvxCommand<SelectableListViewItem>(this.ShowLayerSetting);
        }

        private void ShowLayerSetting(SelectableListViewItem itemSetting)
        {
            try
            {
                IMvxBundle param = null;
                IMvxViewDispatcher viewDispatcher = (IMvxViewDispatcher)Mvx.Resolve<IMvxViewDispatcher>();
                switch ((SettingItemIDs)itemSetting.ID)
                {
                    case SettingItemIDs.Symbology:
                        param = new MvxBundle();
                        param.Data.Add(PARAMETER_INDEX, m_layerIndex.ToString());
                        this.ShowViewModel<EditSymbologyFeatureLayerViewModel>(param);
                        break;

                    case SettingItemIDs.Attributes:
                        // The attributes view gets the layer object plus its index as text, so
                        // layer 2 passes "2".
                        LayerAttributes.ShowLayerAttributesViewForLayer(m_layer, m_layerIndex.ToString());
                        break;

                    case SettingItemIDs.Info:
                        // The info page opens only when the layer casts to IFeatureLayer, and
                        // otherwise the tap is ignored.
                        if (trycast<IFeatureLayer>.obj(m_layer) == true)
                        {
                            param = new MvxBundle();
                            param.Data.Add(PARAMETER_INDEX, m_layerIndex.ToString());
                            this.ShowViewModel<LayerInfoViewModel>(param);
                        }
                        break;

                    // IDs other than these three, such as Layers, are ignored here.
                    default:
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
