/*
 * Reads a "layer,sublayer" index pair from the navigation bundle and finds that CAD child layer
 * inside a composite map layer. It then exposes the child's object class as the attributes table
 * through GetLayerAttributesTable.
 */
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class LayerAttributesCadViewModel : LayerAttributesBaseViewModel
    {
        protected override void Initialize(IMvxBundle parameters)
        {
            try
            {
                // The value needs two comma-separated integers: "3,1" gives map layer 3 and its
                // child 1. A missing part or a non-number throws, and the catch only logs it, so
                // AttributesTable is not assigned.
                string[] strIndex = parameters.Data[LayerAttributesBaseViewModel.LayerIndex].Split(',');
                int layerIndex = int.Parse(strIndex[0]);
                int subLayerIndex = int.Parse(strIndex[1]);

                IZenoMobileApplication zenoApp = ZenoApp.GetInstance() as IZenoMobileApplication;
                ICompositeLayer layerGroup = cast<ICompositeLayer>.obj(zenoApp.Map.GetLayer(layerIndex));
                ICadLayer typedLayer = cast<ICadLayer>.obj(layerGroup.GetLayer(subLayerIndex));

                this.AttributesTable = this.GetLayerAttributesTable(cast<ILayer>.obj(typedLayer));
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        public override ITable GetLayerAttributesTable(ILayer layer)
        {
            // The layer must cast to ICadLayer, and its ObjectClass is returned viewed as an
            // ITable.
            return cast<ITable>.obj((cast<ICadLayer>.obj(layer)).ObjectClass);
        }
    }
}
