using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Framework;
using System.Collections.Generic;
using System.Linq;
using ALRINOR.Zeno.ZenoMobile;

namespace ALRINOR.Zeno.ZenoMobile
{    
    internal class LayerSettingsFactory
    {
        /// <summary>
        /// Show the view for the given layer
        /// </summary>
        public static void ShowLayerSettingsViewForLayer(ILayer layer, string indexes)
        {
            // add parameters
            IMvxBundle param = new MvxBundle();
            // The same key is read by every settings view model, each parsing the value in its own
            // format.
            param.Data.Add(LayerSettingsBaseViewModel.PARAMETER_INDEX.ToString(), indexes);

            // show the view matching this type
            System.Type type = LayerSettingsFactory.GetLayerType(layer);
            // Keys are matched against the runtime type of the object returned by GetLayerTyped or
            // a base of it: a layer made in this session keeps the wrapper of its creatable class,
            // e.g. CadDrawingLayerClass for an imported drawing.
            Dictionary<System.Type, System.Type> dictTypeViewModelKvp = new Dictionary<System.Type, System.Type>();
            dictTypeViewModelKvp.Add(typeof(IFeatureLayer), typeof(LayerSettingsFeatureViewModel));
            dictTypeViewModelKvp.Add(typeof(ICadDrawingLayer), typeof(LayerSettingsCadDrawingViewModel));
            dictTypeViewModelKvp.Add(typeof(ICadLayer), typeof(LayerSettingsCadViewModel));
            dictTypeViewModelKvp.Add(typeof(IVirtualCadLayer), typeof(LayerSettingsVirtualCadViewModel));

            System.Type key = dictTypeViewModelKvp.Keys.FirstOrDefault(item => item.IsAssignableFrom(type));
            if (key != null)
            {
                MvxExtensions.ShowViewModel(dictTypeViewModelKvp[key], param);
            }
            else
            {
                // Unmatched layer types fall back to a view that lists only Info.
                MvxExtensions.ShowViewModel<LayerSettingsBaseViewModel>(param);
            }
        }

        // Returns the more typed interface if the Layer from the map is of a CadLayer or IFeatureLayer,
        // Otherwise it will return the layer as is.
        public static object GetLayerTyped(ILayer layer)
        {
            // The order matters: a layer matching several interfaces gets the first match, so
            // ICadDrawingLayer and IVirtualCadLayer are tried before the more general ICadLayer.
            if (((ComObjectRoot)layer).TryCast<IFeatureLayer>() == true)
            {
                return cast<IFeatureLayer>.obj(layer);
            }
            if (((ComObjectRoot)layer).TryCast<ICadDrawingLayer>() == true)
            {
                return cast<ICadDrawingLayer>.obj(layer);
            }            
            if (((ComObjectRoot)layer).TryCast<IVirtualCadLayer>() == true)
            {
                return cast<IVirtualCadLayer>.obj(layer);
            }
            if (((ComObjectRoot)layer).TryCast<ICadLayer>() == true)
            {
                return cast<ICadLayer>.obj(layer);
            }
            return layer;
        }

        public static System.Type GetLayerType(ILayer layer)
        {
            return LayerSettingsFactory.GetLayerTyped(layer).GetType();
        }
    }
}
