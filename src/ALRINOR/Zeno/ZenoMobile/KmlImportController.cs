/*
 * Imports a KML file into new shapefile layers of the active project and returns them as map
 * layers. LoadLayers first scans the raw text to count placemarks for progress, then streams the
 * file through a SharpKml parser whose ElementAdded callback registers schemas and styles by id
 * and converts each placemark as soon as it is parsed. Placemarks are grouped into layers by their
 * parent's name, and the first placemark of a group fixes that layer's geometry type, fields and
 * symbol. Geometry is built in WGS84, and each finished feature class is projected to the
 * project's spatial reference at the end. The three dictionaries are cleared at the start of each
 * LoadLayers call and filled while parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using SharpKml.Base;
using SharpKml.Dom;
using AppCore_EnumerableExtensions = ALRINOR.Zeno.AppCore.EnumerableExtensions;
using System.Xml;
using SkiaSharp;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class KmlImportController : ShapeFileImportBase, ILayerFileImportController
    {
        private readonly IProject m_activeProject;
        /// <summary>
        /// Sub-token for the insertion phase; LoadLayers creates it, so AddToLayer and
        /// KmlElementAdded may only run during a LoadLayers call.
        /// </summary>
        private IProgressTransaction m_progressToken;
        /// <summary>
        /// Shapefile workspace rooted at the project folder; every imported feature class is
        /// created in it.
        /// </summary>
        private readonly IFeatureWorkspace m_workSpace;
        /// <summary>
        /// Number of "&lt;Placemark" openings found by the text pre-scan, used as the denominator
        /// for insertion progress.
        /// </summary>
        private int m_totalFeatures;
        private int m_insertedFeatures;

        /// <summary>
        /// Keyed by the name from GetLayername, so all placemarks that resolve to the same name
        /// share one layer.
        /// </summary>
        private Dictionary<string, IFeatureLayer> m_featureLayers;
        /// <summary>
        /// Schemas and styles are keyed by their KML id without '#'. They are filled as the parser
        /// meets them, so a reference resolves only if its target was parsed before the placemark
        /// that creates the layer.
        /// </summary>
        private Dictionary<string, SharpKml.Dom.Schema> m_schemas;
        private Dictionary<string, SharpKml.Dom.Style> m_styles;

        /// <summary>
        /// Path of the file being imported; its name without extension is the fallback layer name.
        /// </summary>
        private string m_file;

        public KmlImportController()
        {
            // The project captured here supplies the workspace path, the names checked for
            // collisions and the target spatial reference.
            m_activeProject = ((IZenoMobileApplication)ZenoApp.GetInstance()).Project;
            IWorkspaceFactory factory = (global::ALRINOR.Zeno.GeoDatabase.IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
            m_workSpace = (IFeatureWorkspace) factory.OpenWorkspace(m_activeProject.GetPath(ProjectPathType.Root), null);
            m_featureLayers = new Dictionary<string, IFeatureLayer>();
            m_styles = new Dictionary<string, SharpKml.Dom.Style>();
            m_schemas = new Dictionary<string, SharpKml.Dom.Schema>();        
        }

        /// <summary>
        /// Counts non-overlapping, case-insensitive matches. For example, needle "&lt;Placemark"
        /// (10 chars) in "&lt;Placemark&gt;&lt;placemark&gt;" matches at 0, then the search from 10
        /// matches at 11, then the search from 21 fails, giving 2.
        /// </summary>
        private int CountOccurences(string needle, string haystack)
        {
            // Starting at minus the needle length makes the first search begin at index 0; every
            // later search begins just past the previous match.
            int num = -needle.Length;
            int n = 0;
            while ((num = haystack.IndexOf(needle, num + needle.Length, StringComparison.InvariantCultureIgnoreCase)) > -1)
            {
                n++;
            }

            return n;
        }

        /// <summary>
        /// Inserts the placemark's geometry and then reports insertion progress; the 3rd of 12
        /// placemarks reports 25.
        /// </summary>
        private void AddToLayer(Placemark placemark)
        {
            AddToLayer(placemark, placemark.Geometry);
            m_progressToken.Report(++m_insertedFeatures / (float)m_totalFeatures * 100);
        }

        /// <summary>
        /// Converts one KML geometry into a feature of the layer chosen for the placemark and saves
        /// it with its attributes.
        /// </summary>
        private void AddToLayer(Placemark placemark, SharpKml.Dom.Geometry geometry)
        {
            m_progressToken.ThrowIfCancellationRequested();
            IFeatureClass featureClass = GetFeatureLayer(placemark, geometry).FeatureClass;
            IFeatureObject newFeature = featureClass.CreateFeature();
            // The layer's shape type decides the conversion; a geometry that does not fit it hits
            // a return before Save, so that placemark is not stored.
            switch (featureClass.ShapeType)
            {
                case alrinorGeometryType.alrinorGeometryPoint:
                    if (geometry is Point)
                    {
                        newFeature.Shape = ConvertVector(((Point) geometry).Coordinate);
                    }
                    else
                    {
                        return;
                    }
                    break;
                case alrinorGeometryType.alrinorGeometryPolyline:
                    if (geometry is LineString)
                    {
                        newFeature.Shape = ConvertLineString((LineString) geometry);
                    }
                    else if (geometry is MultipleGeometry)
                    {
                        // Only LineString children are merged, each as a part of one multipart
                        // polyline; children of other types are ignored.
                        IPolyline multiLine = new PolylineClass {SpatialReference = SpatialReference};
                        IGeometryCollection multiline = (IGeometryCollection) multiLine;
                        foreach (SharpKml.Dom.Geometry geom in ((MultipleGeometry) geometry).Geometry)
                        {
                            if (geom is LineString)
                            {
                                multiline.AddGeometries((IGeometryCollection) ConvertLineString((LineString) geom));
                            }
                        }
                        newFeature.Shape = multiLine;
                    }
                    else
                    {
                        return;
                    }

                    // Lines with fewer than two vertices in total are not stored, such as a
                    // LineString with a single coordinate.
                    if (((IPointCollection) newFeature.Shape).NumPoints < 2)
                    {
                        return;
                    }
                    break;
                case alrinorGeometryType.alrinorGeometryPolygon:
                    if (geometry is SharpKml.Dom.Polygon)
                    {
                        newFeature.Shape = ConvertPolygon((SharpKml.Dom.Polygon) geometry);
                    }
                    else if (geometry is MultipleGeometry)
                    {
                        IPolygon multiPolygon = new PolygonClass {SpatialReference = SpatialReference};
                        IGeometryCollection multiPolygonCollection = (IGeometryCollection) multiPolygon;
                        foreach (SharpKml.Dom.Geometry geom in ((MultipleGeometry) geometry).Geometry)
                        {
                            if (geom is SharpKml.Dom.Polygon)
                            {
                                multiPolygonCollection.AddGeometries((IGeometryCollection) ConvertPolygon((SharpKml.Dom.Polygon) geom));
                            }
                        }
                        newFeature.Shape = multiPolygon;
                    }
                    else
                    {
                        return;
                    }

                    // Polygons with fewer than three vertices are not stored; a ring listed as A,
                    // B, A keeps only A and B after ConvertPolygon drops the closing point.
                    if (((IPointCollection) newFeature.Shape).NumPoints < 3)
                    {
                        return;
                    }
                    break;
                default:
                    return;
            }

            // Attributes are written only for features that reached this point.
            LoadAttributes(placemark.ExtendedData, newFeature);
            newFeature.Save();
        }

        /// <summary>
        /// Returns the layer for a placemark, creating the feature class, fields and symbol the
        /// first time a layer name is seen.
        /// </summary>
        private IFeatureLayer GetFeatureLayer(Placemark placemark, SharpKml.Dom.Geometry geometry)
        {
            alrinorGeometryType geometryType;
            SharpKml.Dom.Geometry geom = geometry;
            // A MultipleGeometry takes its type from its first child; an empty one makes First
            // throw, which ends the import through LoadLayers' catch.
            if (geom is MultipleGeometry)
            {
                geom = ((MultipleGeometry) geometry).Geometry.First();
            }

            if (geom is Point)
            {
                geometryType = alrinorGeometryType.alrinorGeometryPoint;
            }
            else if (geom is SharpKml.Dom.Polygon)
            {
                geometryType = alrinorGeometryType.alrinorGeometryPolygon;
            }
            else if (geom is LineString)
            {
                geometryType = alrinorGeometryType.alrinorGeometryPolyline;
            }
            else
            {
                // Any other geometry type throws; LoadLayers catches it and deletes every layer
                // created so far.
                throw new ArgumentException("Multipoint geometry not supported");
            }

            IFeatureLayer layer = null;
            string layerName = GetLayername(placemark, geometry);
            // Because lookup is by name only, a placemark whose geometry type differs from the
            // existing layer's gets that layer anyway and is skipped in AddToLayer.
            if (m_featureLayers.ContainsKey(layerName))
            {
                layer = m_featureLayers[layerName];
            }
            else
            {
                FieldsClass fields = new FieldsClass();

                // Fields are derived only when the placemark has both Data and SchemaData;
                // otherwise the layer gets just the default field.
                if (placemark.ExtendedData != null && placemark.ExtendedData.Data != null && placemark.ExtendedData.SchemaData != null)
                {
                    string[] fieldNames = placemark.ExtendedData.Data.Select(data => data.Name).ToArray();

                    placemark.ExtendedData.SchemaData.ForEach(schema =>
                    {
                        // Only local references of the form "#id" are resolved; absolute URIs and
                        // references into other files add no fields.
                        if (schema.SchemaUrl != null && !schema.SchemaUrl.IsAbsoluteUri && schema.SchemaUrl.OriginalString.StartsWith("#"))
                        {
                            // Drops the leading '#', so "#parcels" looks up "parcels".
                            string schemaId = schema.SchemaUrl.OriginalString.Substring(startIndex: 1, length: schema.SchemaUrl.OriginalString.Length - 1);
                            if (m_schemas.ContainsKey(schemaId))
                            {
                                AddFields(m_schemas[schemaId], fields);
                            }
                        }
                    });
                    // Field names from untyped Data elements are added after the schema fields.
                    AddFields(fieldNames, fields);
                }

                // Guarantees the feature class has at least one attribute field.
                if (fields.NumFields == 0)
                {
                    AddDefaultField(fields);
                }

                IGeometryDefinition geoDef = new GeometryDefinitionClass {GeometryType = geometryType, SpatialReference = SpatialReference};
                geoDef.HasZ = false;
                layer = (global::ALRINOR.Zeno.Map.IFeatureLayer)new ShapefileLayerClass();
                cast<ILayer>.obj(layer).Name = layerName;
                // The validator turns the display name into a table name acceptable to the
                // workspace, while the layer keeps the unmodified name.
                layer.FeatureClass = m_workSpace.CreateFeatureClass(((IWorkspaceValidator) m_workSpace).GenerateTableName(layerName), geoDef, fields);

                m_featureLayers.Add(layerName, layer);
                // The first placemark's style becomes the symbol for the whole layer; later
                // placemarks do not change it.
                LoadStyle(GetStyle(placemark), layer);
            }

            return layer;
        }

        /// <summary>
        /// Copies KML attribute values into fields with matching names, ignoring names the feature
        /// class lacks.
        /// </summary>
        private void LoadAttributes(ExtendedData extendedData, IFeatureObject feature)
        {
            if (feature == null || extendedData == null)
            {
                return;
            }

            // Untyped Data values are written as given, without conversion.
            foreach (SharpKml.Dom.Data data in extendedData.Data)
            {
                var fieldIndex = feature.Table.Fields.GetFieldIndex(data.Name);
                if (fieldIndex < 0)
                {
                    continue;
                }
                feature.SetValue(fieldIndex, data.Value);
            }

            // SimpleData text is parsed according to the field's type; text that fails to parse
            // leaves the field unset, and field types not listed are ignored.
            foreach (SimpleData simpleData in extendedData.SchemaData.SelectMany(schemadata => schemadata.SimpleData))
            {
                var fieldIndex = feature.Table.Fields.GetFieldIndex(simpleData.Name);
                if (fieldIndex < 0)
                {
                    continue;
                }
                var field = feature.Table.Fields.GetField(fieldIndex);
                switch (field.Type)
                {
                    case alrinorFieldType.alrinorFieldTypeShort:
                        short shrt;
                        if (short.TryParse(simpleData.Text, out shrt))
                        {
                            feature.SetValue(fieldIndex, shrt);
                        }
                        break;
                    case alrinorFieldType.alrinorFieldTypeInteger:
                        int inter;
                        if (int.TryParse(simpleData.Text, out inter))
                        {
                            feature.SetValue(fieldIndex, inter);
                        }
                        break;
                    case alrinorFieldType.alrinorFieldTypeLong:
                        long lng;
                        if (long.TryParse(simpleData.Text, out lng))
                        {
                            feature.SetValue(fieldIndex, lng);
                        }
                        break;
                    case alrinorFieldType.alrinorFieldTypeFloat:
                        float fl;
                        if (float.TryParse(simpleData.Text, out fl))
                        {
                            feature.SetValue(fieldIndex, fl);
                        }
                        break;
                    case alrinorFieldType.alrinorFieldTypeDouble:
                        double dbl;
                        if (double.TryParse(simpleData.Text, out dbl))
                        {
                            feature.SetValue(fieldIndex, dbl);
                        }
                        break;
                    case alrinorFieldType.alrinorFieldTypeString:
                        // Blank or whitespace-only text is not written, so the field keeps its
                        // default.
                        if (!string.IsNullOrWhiteSpace(simpleData.Text))
                        {
                            feature.SetValue(fieldIndex, simpleData.Text);
                        }
                        break;
                    case alrinorFieldType.alrinorFieldTypeDate:
                        DateTime dt;
                        if (DateTime.TryParse(simpleData.Text, out dt))
                        {
                            feature.SetValue(fieldIndex, dt);
                        }
                        break;
                }
            }
        }

        private StyleSelector GetStyle(Placemark placemark)
        {
            return GetStyle(placemark.StyleUrl);
        }

        /// <summary>
        /// Treats the URI as "#id" and drops the first character, so "#red" looks up "red"; a null
        /// URI or an unknown id yields null.
        /// </summary>
        private StyleSelector GetStyle(Uri style)
        {
            if (style != null)
            {
                string styleId = style.OriginalString.Substring(startIndex: 1, length: style.OriginalString.Length - 1);
                if (!m_styles.ContainsKey(styleId))
                {
                    return null;
                }
                return m_styles[styleId];
            }
            return null;
        }

        /// <summary>
        /// Applies a KML Style to the layer's symbol; for a StyleMap each pair's style is applied
        /// in turn, so the last pair's values win.
        /// </summary>
        private void LoadStyle(StyleSelector styleSelector, IFeatureLayer layer)
        {
            Style style = null;
            // Get the style (if any)
            if (styleSelector is Style)
            {
                style = (Style) styleSelector;
            }
            else if (styleSelector is StyleMapCollection)
            {
                foreach (var pair in (StyleMapCollection) styleSelector)
                {
                    LoadStyle(GetStyle(pair.StyleUrl), layer);
                }
            }

            if (style != null && layer != null)
            {
                // The line branch runs only when the symbol is a simple line symbol; the fill
                // branch is tried only when the line branch was not taken.
                if (style.Line != null && ((ComObjectRoot) layer.Symbol).TryCast<ISimpleLineSymbol>())
                {
                    var sls = (ISimpleLineSymbol)layer.Symbol;
                    if (style.Line != null)
                    {
                        if (style.Line.Color != null)
                        {
                            IRgbColor lineColor = new RgbColorClass();
                            Color32 color = style.Line.Color.Value;
                            lineColor.SetARGB(color.Alpha, color.Red, color.Green, color.Blue);
                            sls.Color = lineColor;
                        }

                        if (style.Line.OuterWidth != null)
                        {
                            sls.OutlineWidth = style.Line.OuterWidth.Value;
                        }

                        // OuterColor is applied after Color, so when both are present OuterColor
                        // decides the line colour.
                        if (style.Line.OuterColor != null)
                        {
                            IRgbColor lineColor = new RgbColorClass();
                            Color32 color = style.Line.OuterColor.Value;
                            lineColor.SetARGB(color.Alpha, color.Red, color.Green, color.Blue);
                            sls.Color = lineColor;
                        }

                        if (style.Line.Width != null)
                        {
                            sls.Width = style.Line.Width.Value;
                        }
                    }
                }
                else if (style.Polygon != null && ((ComObjectRoot) layer.Symbol).TryCast<ISimpleFillSymbol>())
                {
                    var sfs = (ISimpleFillSymbol) layer.Symbol;
                    if (style.Polygon.Color != null)
                    {
                        IRgbColor lineColor = new RgbColorClass();
                        Color32 color = style.Polygon.Color.Value;
                        lineColor.SetARGB(color.Alpha, color.Red, color.Green, color.Blue);
                        sfs.Color = lineColor;
                    }

                    if (style.Line != null)
                    {
                        // Keeps the current outline width when the line style has no width.
                        sfs.OutlineWidth = style.Line.Width ?? sfs.OutlineWidth;

                        if (style.Line.OuterColor != null)
                        {
                            IRgbColor lineColor = new RgbColorClass();
                            Color32 color = style.Line.OuterColor.Value;
                            lineColor.SetARGB(color.Alpha, color.Red, color.Green, color.Blue);
                            sfs.OutlineColor = lineColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps KML SimpleField type names to field types; any other name, such as "bool" or
        /// "uint", and null become a string field.
        /// </summary>
        private alrinorFieldType FromKmlType(string type)
        {
            switch (type)
            {
                case "short":
                    return alrinorFieldType.alrinorFieldTypeShort;
                case "int":
                    return alrinorFieldType.alrinorFieldTypeInteger;
                case "float":
                    return alrinorFieldType.alrinorFieldTypeFloat;
                case "double":
                    return alrinorFieldType.alrinorFieldTypeDouble;
                case "string":
                    return alrinorFieldType.alrinorFieldTypeString;
            }

            return alrinorFieldType.alrinorFieldTypeString;
        }

        /// <summary>
        /// Adds a schema's fields to the given collection or a new one; when a name already exists
        /// the first definition is kept.
        /// </summary>
        private IFields AddFields(Schema schema, FieldsClass addInto = null)
        {
            FieldsClass fields = addInto ?? new FieldsClass();

            foreach (SimpleField schemaField in schema.Fields)
            {
                FieldClass field = new FieldClass();
                field.AliasName = schemaField.DisplayName;
                field.Name = schemaField.Name;
                field.Type = FromKmlType(schemaField.FieldType);
                if (fields.FindFieldByName(field.Name) == null)
                {
                    fields.AddField(field);
                }
            }

            return fields;
        }

        /// <summary>
        /// KML coordinates are longitude, latitude, altitude, so X is longitude and Y latitude.
        /// </summary>
        private IPoint ConvertVector(Vector v)
        {
            var point = new PointClass {X = v.Longitude, Y = v.Latitude};
            // A missing or NaN altitude becomes 0.
            point.Z = v.Altitude != null && !double.IsNaN(v.Altitude.Value) ? v.Altitude.Value : 0;
            point.SpatialReference = SpatialReference;
            // Adds the ellipsoidal-height flag when the reference's datum has no geoid, and the
            // orthometric-height flag otherwise.
            point.Type = (alrinorPointType) ((int) point.Type | (((_ISpatialReference) ((_IGeometry)point).SpatialReference).Datum.Geoid == null ? (int) alrinorPointType.alrinorPointTypeEllipsoidalHeight : (int) alrinorPointType.alrinorPointTypeOrthometricHeight));
            return point;
        }

        /// <summary>
        /// Builds a single-part polyline whose one path holds every coordinate in order.
        /// </summary>
        private IPolyline ConvertLineString(LineString line)
        {
            IPath path = new PathClass();
            path.SpatialReference = SpatialReference;

            IPointCollection pointColl = (IPointCollection) path;
            foreach (Vector coordinate in line.Coordinates)
            {
                pointColl.AddPoint(ConvertVector(coordinate));
            }

            IPolyline polyline = new PolylineClass();
            polyline.SpatialReference = SpatialReference;
            ((IGeometryCollection) polyline).AddGeometry(path);
            return polyline;
        }

        /// <summary>
        /// Builds a polygon from the outer ring and any inner rings, each added as a separate ring.
        /// </summary>
        private IPolygon ConvertPolygon(SharpKml.Dom.Polygon poly)
        {
            IPolygon polygon = new PolygonClass();
            polygon.SpatialReference = SpatialReference;
            IGeometryCollection polygonCollection = (IGeometryCollection) polygon;
            // outer boundary is 'positive'
            IRing ring = new RingClass();
            ring.Outside = true;
            ring.SpatialReference = SpatialReference;

            int i = 0;
            var ringPoints = (IPointCollection) ring;
            var points = poly.OuterBoundary.LinearRing.Coordinates;
            foreach (Vector coordinate in points)
            {
                // The last coordinate is skipped because KML rings repeat the first point to
                // close; a closed square of 5 coordinates gives 4 ring points.
                if (i++ >= points.Count - 1)
                {
                    break;
                }

                ringPoints.AddPoint(ConvertVector(coordinate));
            }

            polygonCollection.AddGeometry(ring);

            // Inner boundaries become holes, marked as not outside.
            IEnumerable<InnerBoundary> inners = poly.InnerBoundary;
            if (inners != null)
            {
                // inner boundary is 'negative' 
                foreach (InnerBoundary boundary in inners)
                {
                    ring = new RingClass();
                    ring.Outside = false;
                    ring.SpatialReference = SpatialReference;
                    i = 0;
                    points = boundary.LinearRing.Coordinates;
                    ringPoints = (IPointCollection) ring;
                    foreach (Vector coordinate in points)
                    {
                        if (i++ >= points.Count - 1)
                        {
                            break;
                        }

                        ringPoints.AddPoint(ConvertVector(coordinate));
                    }

                    polygonCollection.AddGeometry(ring);
                }
            }

            return polygon;
        }

        /// <summary>
        /// Names the layer after the placemark's parent feature, such as its Folder or Document,
        /// falling back to the file name.
        /// </summary>
        private string GetLayername(Placemark placemark, SharpKml.Dom.Geometry geometry)
        {
            string layerName = placemark.Parent is Feature ? ((Feature) placemark.Parent).Name : null;
            if (string.IsNullOrWhiteSpace(layerName))
            {
                layerName = Path.GetFileNameWithoutExtension(m_file);
            }

            return GetFreeLayerName(layerName);
        }

        /// <summary>
        /// Returns a name not used by any layer already in the project; a null or blank base
        /// becomes "lyr".
        /// </summary>
        private string GetFreeLayerName(string baseName)
        {
            int indx = 1;
            string layerName = string.IsNullOrWhiteSpace(baseName) ? "lyr" : baseName;
            // Names over 40 characters keep their first 20 and last 10 characters, so a
            // 50-character name shrinks to 30.
            layerName = layerName.Length > 40 ? layerName.Remove(20, layerName.Length - 30) : layerName;

            // Only existing project layers are checked, not the layers created during this import.
            // If the project already has "Roads", the loop tries "Roads1", then "Roads2", and so
            // on.
            while (m_activeProject.Layers.Any(item => item.Name == layerName))
            {
                layerName = baseName;
                layerName += indx++;
            }

            return layerName;
        }

        /// <summary>
        /// Runs the import and returns the created layers, or an empty list when it was cancelled
        /// or failed.
        /// </summary>
        public override List<ILayer> LoadLayers(string file, IProgressTransaction progressToken)
        {
            m_featureLayers.Clear();
            m_schemas.Clear();
            m_styles.Clear();
            // A null caller token is replaced so progress and cancellation calls need no null
            // checks.
            progressToken = progressToken ?? new ProgressCancellationToken();

            ProgressCancellationToken parsingWork = new ProgressCancellationToken();
            ProgressCancellationToken reprojectWork = new ProgressCancellationToken();
            m_file = file;
            m_progressToken = new ProgressCancellationToken();

            // Sub-tokens are added in execution order: text scan, feature insertion, reprojection.
            progressToken.Add(parsingWork);
            progressToken.Add(m_progressToken);
            progressToken.Add(reprojectWork);

            m_progressToken.Title = Strings.ImportingLayers;
            parsingWork.Title = Strings.ImportingLayers;
            reprojectWork.Title = Strings.ProjectLayers;

            parsingWork.Report(0F);
            m_progressToken.Report(0f);

            try
            {
                Parser parser = new Parser();
                parser.ElementAdded += KmlElementAdded;

                try
                {
                    using (StreamReader stream = new StreamReader(new FileStream(file, FileMode.Open)))
                    {
                        while (!stream.EndOfStream)
                        {
                            parsingWork.ThrowIfCancellationRequested();
                            // Counts placemarks line by line; the per-line count misses a tag
                            // split across two lines.
                            m_totalFeatures += CountOccurences("<Placemark", stream.ReadLine());
                            parsingWork.Report((stream.BaseStream.Position / (float) stream.BaseStream.Length) * 100);
                        }

                        // Rewinds the underlying stream so the parser reads the file from the
                        // start after the counting pass.
                        stream.BaseStream.Position = 0;

                        // Parsing raises KmlElementAdded for every element, which does all the
                        // layer and feature creation.
                        parser.Parse(stream, false);
                    }
                }
                catch (XmlException)
                {
                    // On malformed XML the layers created so far are deleted and the registries
                    // cleared, then the file is parsed again from scratch with a new reader; an
                    // error in that second parse reaches the outer catch.
                    CleanUp();
                    m_schemas.Clear();
                    m_styles.Clear();
                    using (StreamReader stream = new StreamReader(new FileStream(file, FileMode.Open), Encoding.UTF8, true))
                    {
                        parser.Parse(stream, false);
                    }
                }

                log.Debug("project kml layers");
                // Each created feature class is projected from WGS84 to the project's spatial
                // reference with its datum transformation.
                foreach (var layer in m_featureLayers)
                {
                    m_progressToken.ThrowIfCancellationRequested();
                    reprojectWork.Description = layer.Key;
                    reprojectWork.Report(-1);
                    cast<IGeoDataset>.obj(layer.Value.FeatureClass).Project(m_activeProject.SpatialReference, m_activeProject.DatumTransformation);
                }

                reprojectWork.Report(100);
            }
            catch (TransactionCanceledException)
            {
                log.Debug("operation canceled by user");
                // CleanUp empties m_featureLayers, so a cancelled import returns an empty list.
                CleanUp();
            }
            catch (Exception ex)
            {
                // Any other failure also deletes the created datasets; the exception is only
                // logged, not rethrown.
                CleanUp();
                log.Debug(ex.Message, ex);
            }

            return m_featureLayers.Select(item => (ILayer) item.Value).ToList();
        }

        /// <summary>
        /// Deletes the dataset behind every created layer and empties the layer registry; a failed
        /// delete is logged and the loop continues with the next layer.
        /// </summary>
        private void CleanUp()
        {
            // nothing added yet: remove temporary dataset
            foreach (var featureLayer in m_featureLayers)
            {
                try
                {
                    ((IDataset) featureLayer.Value.FeatureClass).Delete();
                }
                catch (Exception e)
                {
                    log.Debug($"error while removing dataSet:{e.Message}", e);
                }
            }

            m_featureLayers.Clear();
        }

        /// <summary>
        /// Coordinates from KML are always treated as WGS84 geographic; the setter throws.
        /// </summary>
        public ISpatialReference SpatialReference
        {
            get { return CoordUtil.GetGeographicCoordinateSystemForWGS84(); }
            set { throw new NotSupportedException(); }
        }

        public IDatumTransformation Transformation
        {
            // Default datum transformation for WGS84; the setter throws.
            get { return CoordUtil.GetDefaultDatumTransformation(SpatialReference); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Parser callback that does the import work while the document is still being read.
        /// </summary>
        void KmlElementAdded(object sender, ElementEventArgs args)
        {
            m_progressToken.ThrowIfCancellationRequested();
            if (args.Element is Placemark placemark)
            {
                AddToLayer(placemark);
                if (args.Element.Parent is Container container)
                {
                    // Removing the imported placemark from its container keeps the parsed tree
                    // from holding every placemark.
                    container.RemoveFeature(args.Element);
                }
            }
            else if (args.Element is SharpKml.Dom.Schema schema && !string.IsNullOrWhiteSpace(schema.Id))
            {
                // Dictionary.Add throws on a duplicate schema or style id, which ends the import
                // through LoadLayers' catch.
                m_schemas.Add(schema.Id, schema);
            }
            else if (args.Element is SharpKml.Dom.Style style && !string.IsNullOrWhiteSpace(style.Id))
            {
                m_styles.Add(style.Id, style);
            }
        }
    }
}
