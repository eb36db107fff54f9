/*
 * Keeps a bindable list of the feature editor's active features, each with a display name and its
 * attribute view models, for a mobile screen. CreateFeatureList rebuilds the whole list in three
 * cases: on OnResume, whenever the editor reports a change to its active features, and whenever
 * the unit settings change. OnResume subscribes to the editor event and OnPause unsubscribes, so
 * the two calls must be paired. The add command and the add-button visibility both depend on this
 * list and on the editor that the constructor takes from the application singleton.
 */
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using log4net;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ActiveFeaturesViewModel : MvxViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private IZenoMobileApplication m_app;
        private IFeatureEditor m_featureEditor;
        private List<FeatureViewModel> m_FeaturesWithAttributes;
        private UnitSettings m_UnitSettings;

        public ActiveFeaturesViewModel()
        {
            // The application singleton is cast directly, so this view model only works inside an
            // IZenoMobileApplication; m_featureEditor becomes null if the editor is not an
            // IFeatureEditor.
            m_app = (IZenoMobileApplication)ZenoApp.GetInstance();
            m_featureEditor = m_app.Editor as IFeatureEditor;
            m_UnitSettings = (UnitSettings)m_app.SystemSettings.Get(UnitSettings.Name);
            ((IPropertySetEvents)m_UnitSettings).OnPropertyChanged += OnPropertyChangedHandler;
            // The command casts the editor to the concrete Editor type; any exception, including a
            // failed cast, is logged and not rethrown.
            AddFeature = new MvxCommand(() =>
            {
                try
                {
                    ((Editor)m_featureEditor).SelectActiveFeature();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
        }

        public ICommand AddFeature { get; set; }

        public bool IsAddButtonVisible
        {
            get
            {
                // The button shows only for an F1 edition license and a non-empty list; if
                // QueryLicense returns null, the null-conditional yields null, which is not equal
                // to F1, so the button is hidden.
                return LicenseManager.GetInstance().QueryLicense(ProductType.Station)?.Edition == EditionType.F1
                    && m_FeaturesWithAttributes != null && m_FeaturesWithAttributes.Count > 0;
            }
        }

        public List<FeatureViewModel> FeaturesWithAttributes
        {
            get { return m_FeaturesWithAttributes; }
            set
            {
                m_FeaturesWithAttributes = value;
                RaisePropertyChanged(() => FeaturesWithAttributes);
            }
        }

        internal void OnPause()
        {
            // Each OnResume without a matching OnPause would add another subscription, and every
            // change would then rebuild the list once per subscription.
            m_featureEditor.OnActiveFeaturesChanged -= OnActiveFeaturesChangedHandler;
        }

        internal void OnResume()
        {
            m_featureEditor.OnActiveFeaturesChanged += OnActiveFeaturesChangedHandler;
            // Rebuilding on resume picks up changes that happened while the handler was detached.
            CreateFeatureList();
        }

        private void OnActiveFeaturesChangedHandler()
        {
            CreateFeatureList();
        }

        private void CreateFeatureList()
        {
            try
            {
                // With no editor or no active list, the previous list is left unchanged.
                if (m_featureEditor == null || m_featureEditor.ActiveFeatures == null) return;

                // Creates one attribute view model per field index; fields for which the factory
                // returns null are left out. The loop index is passed as the column index, so it
                // matches the index used later by GetValue and SetValue.
                Func<IObject, List<AttributeViewModel>> fncGetAttributesByFeature = feature =>
                {
                    List<AttributeViewModel> vms = new List<AttributeViewModel>();

                    for (var i = 0; i < feature.Table.Fields.NumFields; i++)
                    {
                        AttributeViewModel vm = AppUtilities.GetAttributeViewModel(feature.Table.Fields.GetField(i), feature, i);
                        if (vm != null)
                        {
                            vms.Add(vm);
                        }
                    }

                    return vms;
                };

                // Uses the name of the first map layer whose feature class equals the object's
                // class, and falls back to the dataset name when no layer matches.
                Func<IObject, string> fncGetLayerNameByFeature = (feature) =>
                {
                    IMap map = m_app.Map;
                    int nbrOfLayers = map.NumLayers;
                    string strLayerName = ((IDataset)feature.ObjectClass).Name;

                    for (int i = 0; i < nbrOfLayers; i++)
                    {
                        ILayer layer = map.GetLayer(i);
                        IFeatureLayer fLayer = cast<IFeatureLayer>.obj(layer);
                        if (fLayer != null && fLayer.FeatureClass.Equals(feature.ObjectClass))
                        {
                            strLayerName = layer.Name;
                            break;
                        }
                    }

                    List<IObject> objects = new List<IObject>();
                    objects.AddRange(m_featureEditor.ActiveFeatures);
                    objects.AddRange(m_featureEditor.PausedFeatures);

                    // If any other active or paused object of the same class has a different
                    // ObjId, the ObjId is appended so the entries can be told apart, for example
                    // two pipes 12 and 15 become "Pipes (12)" and "Pipes (15)".
                    if (objects.Count(x => x.ObjectClass.Equals(feature.ObjectClass) && feature.ObjId != x.ObjId) != 0)
                    {
                        return String.Format("{0} ({1})", strLayerName, feature.ObjId);
                    }

                    return strLayerName;
                };

                // The query is lazy and runs only at ToList; it keeps only objects that can be
                // cast to IFeatureObject.
                IEnumerable<FeatureViewModel> fvms =
                    from y in m_featureEditor.ActiveFeatures
                    where y.TryCast<IFeatureObject>()
                    select new FeatureViewModel
                    {
                        Feature = cast<IFeatureObject>.obj(y),
                        Name = fncGetLayerNameByFeature(y),
                        Attributes = fncGetAttributesByFeature(y)
                    };

                FeaturesWithAttributes = fvms.ToList();
                // Removes entries whose cast produced no feature.
                FeaturesWithAttributes.RemoveAll(x => x.Feature == null);
                // Visibility depends on the list count, so it is re-raised after every successful
                // rebuild.
                RaisePropertyChanged(() => IsAddButtonVisible);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
                // On failure the list is replaced with an empty one, so the screen shows nothing
                // rather than stale data.
                FeaturesWithAttributes = new List<FeatureViewModel>();
            }
        }

        /// <summary>
        /// Applies the same naming rule as the lambda inside CreateFeatureList: the matching layer
        /// name, with the ObjId appended when another active or paused object shares the class.
        /// </summary>
        private string GetLayerNameByFeature(IObject feature)
        {
            IMap map = m_app.Map;
            int nbrOfLayers = map.NumLayers;
            string strLayerName = ((IDataset)feature.ObjectClass).Name;

            for (int i = 0; i < nbrOfLayers; i++)
            {
                ILayer layer = map.GetLayer(i);
                IFeatureLayer fLayer = cast<IFeatureLayer>.obj(layer);
                if (fLayer != null && fLayer.FeatureClass.Equals(feature.ObjectClass))
                {
                    strLayerName = layer.Name;
                    break;
                }
            }

            List<IObject> objects = new List<IObject>();
            objects.AddRange(m_featureEditor.ActiveFeatures);
            objects.AddRange(m_featureEditor.PausedFeatures);

            if (objects.Count(x => x.ObjectClass.Equals(feature.ObjectClass) && feature.ObjId != x.ObjId) != 0)
            {
                return String.Format("{0} ({1})", strLayerName, feature.ObjId);
            }

            return strLayerName;
        }

        private void OnPropertyChangedHandler(IProperty prop)
        {
            CreateFeatureList();
        }
    }
}
