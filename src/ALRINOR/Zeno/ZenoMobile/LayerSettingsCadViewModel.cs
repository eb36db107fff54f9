/*
 * Builds and handles the settings menu for one sub-layer of a CAD composite layer, addressed by a
 * "layer,sublayer" index string such as "2,1". Initialize parses that string, resolves the
 * sub-layer from the map and inserts the ShapeType, Symbology and Attributes items ahead of the
 * items the base list already holds. ShowLayerSetting then dispatches on the chosen item's ID: it
 * forwards the raw index string to the symbology and attributes views, sends only the parent index
 * to Info, and opens a selection dialog whose close handler writes a new shape type back to the
 * sub-layer. Initialize must run first, since it sets the index fields and the ShowSetting command
 * that calls ShowLayerSetting.
 */
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Core.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class LayerSettingsCadViewModel : LayerSettingsBaseViewModel
    {
        private ILayer m_layer;
        /// <summary>
        /// Resolved once in Initialize; the shape type dialog looks the sub-layer up again through
        /// m_layer and m_subLayerIndex instead of using this field.
        /// </summary>
        private ICadLayer m_typedLayer;
        private int m_layerIndex;
        private int m_subLayerIndex;
        private string m_lvlIndexes;
        /// <summary>
        /// One logger shared by all instances, named after the declaring type.
        /// </summary>
        private static log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Converts a alrinorGeometryType to human readable stringS
        /// </summary>
        public static string GetAlrinorGeometryTypeFriendlyName(Geometry.alrinorGeometryType type)
        {
            // Stays null for any enum value without a case below, so that value's Description on
            // the ShapeType item is null.
            string friendlyName = null;
            switch (type)
            {
                case Geometry.alrinorGeometryType.alrinorGeometryUnknown:
                    friendlyName = Strings.Unknown;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryPoint:
                    friendlyName = Strings.Point;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryMultipoint:
                    friendlyName = Strings.MultiPoint;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryPolyline:
                    friendlyName = Strings.Polyline;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryPolygon:
                    friendlyName = Strings.Polygon;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryEnvelope:
                    friendlyName = Strings.Envelope;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryPath:
                    friendlyName = Strings.Path;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryRing:
                    friendlyName = Strings.Ring;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryStraightLine:
                    friendlyName = Strings.StraightLine;
                    break;

                case Geometry.alrinorGeometryType.alrinorGeometryCircularArc:
                    friendlyName = Strings.CircularArc;
                    break;
            }
            return friendlyName;
        }

        public override void Initialize(IMvxBundle parameters)
        {
            // The base runs first, so the items inserted below are placed ahead of those it has
            // already added.
            base.Initialize(parameters);

            try
            {
                IMap map = m_zenoApp.Map;

                // The raw "layer,sublayer" string is kept so it can be forwarded unchanged to the
                // symbology and attributes views.
                m_lvlIndexes = parameters.Data[LayerSettingsBaseViewModel.PARAMETER_INDEX];
                // For "2,1" this gives parent layer 2 and sub-layer 1; a value with no comma makes
                // the index-1 read below throw.
                string[] layerIndexes = m_lvlIndexes.Split(',');
                m_layerIndex = int.Parse(layerIndexes[0]);
                m_subLayerIndex = int.Parse(layerIndexes[1]);
                m_layer = map.GetLayer(m_layerIndex);
                // The parent must be a composite so the sub-layer can be fetched by position.
                ICompositeLayer layerGroup = cast<ICompositeLayer>.obj(m_layer);
                m_typedLayer = cast<ICadLayer>.obj(layerGroup.GetLayer(m_subLayerIndex));

                // common items
                this.Items.Insert(0, new SelectableListViewItem() { ID = (int)SettingItemIDs.Symbology, Image = "Symbology", Name = Strings.Symbology, Description = Strings.Symbology });
                // Inserted at 0 after Symbology, so the order is ShapeType, Symbology, Info until
                // Attributes is inserted at 2, giving ShapeType, Symbology, Attributes, Info.
                this.Items.Insert(0, new SelectableListViewItem() { ID = (int)SettingItemIDs.ShapeType, Image = "ShapeType", Name = Strings.GeometryType.Replace(":", ""), Description = GetAlrinorGeometryTypeFriendlyName(m_typedLayer.ShapeType) });

                // layer items
                this.Items.Insert(2, new SelectableListViewItem() { ID = (int)SettingItemIDs.Attributes, Image = "Attributes", Name = Strings.Attributes, Description = Strings.Attributes });

                // actions
                this.ShowSetting = new MvxCommand<SelectableListViewItem>(this.ShowLayerSetting);
            }
            catch (Exception ex)
            {
                // Any failure here, such as a bad index string or a layer of the wrong type, is
                // logged and leaves the menu partly built, possibly without a ShowSetting command.
                log.Error(ex);
            }
        }

        /// <summary>
        /// No try block here, so an exception from the Symbology, Attributes or Info branches
        /// reaches the command's caller; the ShapeType branch guards only its close handler.
        /// </summary>
        private void ShowLayerSetting(SelectableListViewItem itemSetting)
        {
            IMvxBundle param = null;
            IMvxViewDispatcher viewDispatcher = (IMvxViewDispatcher)Mvx.Resolve<IMvxViewDispatcher>();
            switch ((SettingItemIDs)itemSetting.ID)
            {
                case SettingItemIDs.Symbology:
                    param = new MvxBundle();
                    param.Data.Add(LayerSettingsBaseViewModel.PARAMETER_INDEX, m_lvlIndexes);
                    this.ShowViewModel<EditSymbologyCadLayerViewModel>(param);
                    break;

                case SettingItemIDs.Attributes:
                    // The sub-layer and the combined index string both go to the attributes
                    // helper, which opens the view for that layer.
                    LayerAttributes.ShowLayerAttributesViewForLayer(cast<ILayer>.obj(m_typedLayer), m_lvlIndexes);
                    break;

                case SettingItemIDs.ShapeType:
                    {
                        // If the parent is not a CAD drawing this list stays empty and the dialog
                        // opens with no choices.
                        List<SelectableListViewItem> items = new List<SelectableListViewItem>();

                        // user may choose from a list of geometries
                        if (((ComObjectRoot)this.m_layer).TryCast<ICadDrawingLayer>() == true)
                        {
                            // The current shape type marks its entry active so the dialog opens
                            // with it preselected.
                            int intOriginValue = (int)(cast<ICadLayer>.obj((cast<ICompositeLayer>.obj(m_layer)).GetLayer(m_subLayerIndex))).ShapeType;
                            // Only point, polyline and polygon are offered; if the current type is
                            // any other value, none of the three is marked active.
                            items.Add(new SelectableListViewItem { ID = (int)Geometry.alrinorGeometryType.alrinorGeometryPoint, Name = GetAlrinorGeometryTypeFriendlyName(Geometry.alrinorGeometryType.alrinorGeometryPoint), IsActive = ((int)Geometry.alrinorGeometryType.alrinorGeometryPoint == intOriginValue)});
                            items.Add(new SelectableListViewItem { ID = (int)Geometry.alrinorGeometryType.alrinorGeometryPolyline, Name = GetAlrinorGeometryTypeFriendlyName(Geometry.alrinorGeometryType.alrinorGeometryPolyline), IsActive = ((int)Geometry.alrinorGeometryType.alrinorGeometryPolyline == intOriginValue) });
                            items.Add(new SelectableListViewItem { ID = (int)Geometry.alrinorGeometryType.alrinorGeometryPolygon, Name = GetAlrinorGeometryTypeFriendlyName(Geometry.alrinorGeometryType.alrinorGeometryPolygon), IsActive = ((int)Geometry.alrinorGeometryType.alrinorGeometryPolygon == intOriginValue) });
                        }

                        // setup message box
                        SelectionListDialogViewModel msgBox = new SelectionListDialogViewModel() { Title = Strings.ShapeType, Message = Strings.SelectFeaturesTitle, Items = items };

                        // event handler for selecting feature
                        msgBox.OnClosed += delegate(DialogViewResult res)
                        {
                            // Runs when the dialog closes, after ShowLayerSetting has returned, so
                            // the sub-layer is fetched again from the stored indexes.
                            try
                            {
                                // save if user clicked OK
                                if (res == DialogViewResult.OK)
                                {
                                    // selected geometry is stored internally in ID
                                    ICadLayer typedLayer = cast<ICadLayer>.obj((cast<ICompositeLayer>.obj(m_layer)).GetLayer(m_subLayerIndex));
                                    // The item ID holds the geometry enum value as an int, so it
                                    // casts straight back.
                                    typedLayer.ShapeType = (Geometry.alrinorGeometryType)msgBox.SelectedItem.ID;

                                    // display friendly name
                                    Items.Where(x => x.ID == (int)SettingItemIDs.ShapeType).First().Description = GetAlrinorGeometryTypeFriendlyName(typedLayer.ShapeType);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure while saving, for example on the lookup of the
                                // ShapeType item, is logged and the dialog result is discarded.
                                log.Error(ex);
                            }
                        };

                        // show dialog
                        MvxExtensions.ShowDialogViewModel(null, msgBox);
                    }
                    // The dialog result is handled only in the close handler, so nothing more
                    // happens here.
                    break;
                // Info is present in the menu but is not inserted in Initialize.
                case SettingItemIDs.Info:
                    param = new MvxBundle();
                    // Info gets only the parent index, not the "layer,sublayer" string.
                    param.Data.Add(LayerSettingsBaseViewModel.PARAMETER_INDEX, m_layerIndex.ToString());
                    this.ShowViewModel<LayerInfoViewModel>(param);
                    break;
                // Layers has no action for a single CAD sub-layer.
                case SettingItemIDs.Layers:
                    break;
                case SettingItemIDs.CoordinateSystem:
                    // cad has no coordinate system
                    break;
                // IDs that have no case, including those the base view model may add, are ignored.
                default:
                    break;
            }
        }
    }
}
