/*
 * Parses one map layer index from the bundle and keeps it in LayerIndexValue. It looks up the
 * feature layer through AppUtilities and exposes its feature class as the attributes table.
 */
using log4net;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class LayerAttributesFeatureViewModel : LayerAttributesBaseViewModel
    {
        public override ITable GetLayerAttributesTable(ILayer layer)
        {
            return cast<ITable>.obj((cast<IFeatureLayer>.obj(layer)).FeatureClass);
        }

        protected override void Initialize(IMvxBundle parameters)
        {
            try
            {
                // Here the value is a single integer such as "4", so a comma pair like "3,1"
                // throws and is only logged.
                this.LayerIndexValue = int.Parse(parameters.Data[LayerAttributesBaseViewModel.LayerIndex]);
                IFeatureLayer typedLayer = AppUtilities.GetFeatureLayer(this.LayerIndexValue);
                this.AttributesTable = this.GetLayerAttributesTable(cast<ILayer>.obj(typedLayer));
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }
}
