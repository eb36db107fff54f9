/*
 * Exports the feature layers of selected projects as zipped KML archives, working on a background
 * task. Init loads the export list from a bundle. OnFolderSelected then runs ArchiveLayers and
 * reports the outcome through the four folder-selection events. For each project, every matching
 * layer's placemarks are serialized into a separate temporary file, while styles, schemas and
 * empty folders go into one root KML document. The temporary files are then spliced into the root
 * file and compressed with media directories into the chosen folder. Init must run before
 * OnFolderSelected, and Cancel acts on the token that ArchiveLayers creates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ALRINOR.Zeno.AppCore;
using static ALRINOR.Zeno.AppCore.CompressionEngine;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Binding;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Core.ViewModels;
using SharpKml.Base;
using SharpKml.Dom;
using Color32 = SharpKml.Base.Color32;
using Document = SharpKml.Dom.Document;
using IDatumTransformation = ALRINOR.Zeno.SpatialReferences.IDatumTransformation;
using Kml = SharpKml.Dom.Kml;
using Polygon = SharpKml.Dom.Polygon;
using SkiaSharp;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class KmlExportController : LayerExportControllerBase, IFolderSelectionController,
		IFolderSelectionControllerEvents
	{
		protected static readonly log4net.ILog log =
			log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Prefix joined with the layer name to form each layer's style id. GetStyle and the
		/// placemark StyleUrl must build the same string for placemarks to resolve their style.
		/// </summary>
		private const string LAYER_STYLE_ID = "layerStyle";
		/// <summary>
		/// Prefix joined with the layer name to form each layer's schema id, which AddAttributes
		/// references through schema.Id.
		/// </summary>
		private const string LAYER_SCHEMA_ID = "layerSchema";
		/// <summary>
		/// Suffix of the archive file written into the selected folder, after the base name and a
		/// timestamp.
		/// </summary>
		protected const string EXT_ARCHIVE = ".kml.zip";

		/// <summary>
		/// One entry per project, holding its root path and the layer names to export; it is null
		/// until Init runs.
		/// </summary>
		private ExportInfo[] m_layerInfos;

		/// <summary>
		/// Must be called before OnFolderSelected, because ArchiveLayers iterates this array.
		/// </summary>
		public virtual void Init(IMvxBundle bundle)
		{
			m_layerInfos = BundleParameters.LoadFromBundle(bundle).ToArray();
		}

		/// <summary>
		/// Handler exceptions are logged and swallowed, so a failing progress subscriber cannot
		/// abort the export.
		/// </summary>
		protected void InvokeOnFolderSelectedProgress(IProgressTransaction progressTransaction)
		{
			try
			{
				if (OnFolderSelectedProgress != null)
					OnFolderSelectedProgress(progressTransaction);
			}
			catch (Exception ex)
			{
				log.Debug(ex);
			}
		}

		/// <summary>
		/// Swallows and logs handler exceptions like the other event helpers, so reporting never
		/// throws back into the export task.
		/// </summary>
		protected void InvokeOnFolderSelectedError(string message)
		{
			try
			{
				if (OnFolderSelectedError != null)
					OnFolderSelectedError(message);
			}
			catch (Exception ex)
			{
				log.Error(ex.Message, ex);
			}
		}

		protected void InvokeOnFolderSelectedFinished(string message)
		{
			try
			{
				if (OnFolderSelectedFinished != null)
					OnFolderSelectedFinished(message);
			}
			catch (Exception ex)
			{
				log.Error(ex.Message, ex);
			}
		}

		protected void InvokeOnFolderSelectedCanceled()
		{
			try
			{
				log.Debug("InvokeOnFolderSelectedCanceled");
				if (OnFolderSelectedCanceled != null)
					OnFolderSelectedCanceled();
			}
			catch (Exception ex)
			{
				log.Error(ex.Message, ex);
			}
		}

		/// <summary>
		/// Chooses exactly one outcome event. Any failed layer yields the error event with the
		/// names comma-joined (layers "Roads" and "Wells" give "Roads, Wells"); otherwise the
		/// finished event receives the target path.
		/// </summary>
		protected void InvokeFinishedEvents(string path, List<ILayer> failedLayers)
		{
			if (failedLayers.Any())
				InvokeOnFolderSelectedError(string.Format(Strings.LayerMessageExportFailed,
					string.Join(", ", failedLayers.Select(item => item.Name))));
			else
				InvokeOnFolderSelectedFinished(path);
		}

		/// <summary>
		/// Returns the layers whose export threw. Cancellation is not caught per project, so it
		/// leaves through the finally block, which still empties the temporary folder.
		/// </summary>
		protected List<ILayer> ArchiveLayers(string path)
		{
			// A fresh root token per run lets Cancel reach the current run, and every child
			// progress change is forwarded as a progress event carrying the root token.
			m_progressToken = new ProgressCancellationToken();
			m_progressToken.ProgressChanged += f => { InvokeOnFolderSelectedProgress(m_progressToken); };

			// Two child tokens split progress into the export phase and the compression phase.
			var exportProgress = new ProgressCancellationToken();
			exportProgress.Title = Strings.ExportingLayers;
			var compressionProgress = new ProgressCancellationToken();
			compressionProgress.Title = Strings.CompressingFiles;

			m_progressToken.Add(exportProgress);
			m_progressToken.Add(compressionProgress);

			// Working folder under the cache, named by a timestamp to the second.
			var tmpFolder = AppUtilities.GetCacheFolder() + "Archive/" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "/";

			var progressSum = 0f;
			var progressPerStep = 0f;
			var errors = new List<ILayer>();

			// Normalizes the trailing slash so the archive file name can be appended directly.
			path = path.EndsWith("/") ? path : path + "/";
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			IFeatureLayer[] layers = null;
			try
			{
				//an export action is for single project + n layers
				foreach (var exportInfo in m_layerInfos)
				{
					var folders = new List<Folder>();

					exportProgress.ThrowIfCancellationRequested();

					// The project is matched by its root path; an entry whose project is not found
					// is skipped without error.
					var project = ((IProjectManagement)ZenoApp.GetInstance()).Projects.FirstOrDefault(
						item => item.GetPath(ProjectPathType.Root) == exportInfo.ProjectRoot);

					// The temporary folder is recreated empty for each project, so layer files
					// from a previous project cannot be spliced into this one.
					if (Directory.Exists(tmpFolder))
						Directory.Delete(tmpFolder, true);
					Directory.CreateDirectory(tmpFolder);

					if (project != null)
					{
						// Remembers the open state so the project is closed afterwards only if
						// this export opened it.
						var wasOpen = project.IsOpen();
						project.Open();

						//only process projects with match to provided layernames
						layers = project.Layers
							.Where(item => exportInfo.LayerNames.Contains(item.Name) && ((ComObjectRoot)item).TryCast<IFeatureLayer>())
							.Select(layer => (IFeatureLayer)layer).ToArray();

						var serializer = new Serializer();
						// Every shape is reprojected into WGS84 geographic coordinates with the
						// project's datum transformation before its coordinates are read.
						var wgsSr = CoordUtil.GetGeographicCoordinateSystemForWGS84();
						var projectTransformation = project.DatumTransformation;

						//write root kml, create every layer separate
						string outputFileOfKml = null;
						// A single layer names the file after the layer; zero or several layers
						// use the project name. The regex collapses each run of \ / : * ? " < > |
						// into one underscore, so "a:/b" becomes "a_b".
						outputFileOfKml = tmpFolder + project.Name + "/" +
						                  (layers.Length == 0
							                  ? project.Name
							                  : (layers.Length > 1
								                  ? project.Name
								                  : Regex.Replace(cast<ILayer>.obj(layers[0]).Name, "[\\\\/:*?\"<>|]+", "_",
									                  RegexOptions.Compiled))) + ".kml";
						if (!Directory.Exists(Path.GetDirectoryName(outputFileOfKml)))
							Directory.CreateDirectory(Path.GetDirectoryName(outputFileOfKml));

						// Collects what CompressFiles packs, starting with the root KML under the
						// project name.
						var currentProjectCompressMap = new List<CompressionDirectory>();

						// The root file stays open until the whole document, with styles, schemas
						// and empty folders, is serialized at the end.
						using (var writer = new FileStream(outputFileOfKml, FileMode.OpenOrCreate, FileAccess.ReadWrite))
						{
							var kml = new Kml();
							var rootDoc = new Document();
							kml.Feature = rootDoc;
							rootDoc.Name = project.Name;
							currentProjectCompressMap.Add(new CompressionDirectory(project.Name, new[] { outputFileOfKml }));

							foreach (var layer in layers)
							{
								// Each layer's placemarks go to a temporary file named by the
								// sanitized layer name. The splice step reopens it through
								// folder.Name, so both names must be sanitized identically.
								using (var layerWStream =
									new FileStream(tmpFolder + Regex.Replace(cast<ILayer>.obj(layer).Name, "[\\\\/:*?\"<>|]+", "_",
										RegexOptions.Compiled),
										FileMode.OpenOrCreate))
								{
									exportProgress.ThrowIfCancellationRequested();

									try
									{
										//one root document for all layers within project

										rootDoc.AddStyle(GetStyle(layer));

										//add source-data-schema definition for temporally extended data
										var schema = GetAttributeSchema(layer);
										// Each layer adds its own schema to the single root
										// document, so ids stay distinct only while layer names
										// differ.
										rootDoc.AddSchema(schema);

										// create layer folder
										var folder = new Folder();
										//generally characters <>|?:\ are not allowed in file paths
										folder.Name = Regex.Replace(cast<ILayer>.obj(layer).Name, "[\\\\/:*?\"<>|]+", "_", RegexOptions.Compiled);
										// The folder name uses the same sanitized name as the
										// temporary file.
										folders.Add(folder);

										//get features one-by-one
										var fc = layer.FeatureClass.Search(null, true);

										// Share of the 100 percent per feature. For example, 2
										// layers of 50 features each add 1 per feature, so each
										// layer adds 50.
										progressPerStep = 100.0f / layers.Length / layer.FeatureClass.GetNumberOfFeatures(null);
										// Features are read one by one until NextFeature returns
										// null.
										while (true)
										{
											var fo = fc.NextFeature();
											if (fo == null)
												break;

											exportProgress.ThrowIfCancellationRequested();

											// Project changes the shape in place, so every later
											// coordinate read sees WGS84 values.
											fo.Shape.Project(wgsSr, projectTransformation);

											var placemark = new Placemark();
											//point to layer style, named as layer
											placemark.StyleUrl = new Uri("#" + LAYER_STYLE_ID + cast<ILayer>.obj(layer).Name, UriKind.Relative);
											// Attributes are added before the geometry, for every
											// feature.
											AddAttributes(project, placemark, schema, fo);

											// Only points, polylines and polygons are written. Any
											// other geometry type continues the loop without
											// serializing the placemark or reporting progress.
											switch (fo.Shape.GeometryType)
											{
												case alrinorGeometryType.alrinorGeometryPoint:
													AddPointFeature(placemark, (IPoint)fo.Shape);
													break;
												case alrinorGeometryType.alrinorGeometryPolyline:
													AddPolyLineFeature(placemark, fo.Shape);
													break;
												case alrinorGeometryType.alrinorGeometryPolygon:
													AddPolygonFeature(placemark, fo.Shape);
													break;
												default:
													continue;
											}

											// Each placemark is appended to the layer's temporary
											// stream, not to the root document.
											serializer.Serialize(placemark, layerWStream, true);
											exportProgress.Report(progressSum += progressPerStep);
										}

										//add media data to compression task
										var compressPairs = AppUtilities.GetContentDomainCompressDirectories(layer, project,
											project.Name);
										// Media directories of the layer's content domains are
										// added to the archive list.
										currentProjectCompressMap.AddRange(compressPairs);
										// The folder is attached to the root document still empty;
										// its placemarks are inserted into the file after
										// serialization.
										rootDoc.AddFeature(folder);
									}
									catch (TransactionCanceledException)
									{
										//dont cast error here, because user should get this information
										InvokeOnFolderSelectedCanceled();
									}
									catch (Exception ex)
									{
										//if any error occours within processing layer-datasets, remove it from result file but continue with the rest
										log.Error(ex);
										// The failed layer is recorded so the finished events
										// report it, and the remaining layers are still processed.
										errors.Add(cast<ILayer>.obj(layer));
										m_NotificationManager.ShowLong(string.Format(Strings.LayerMessageExportFailed,
											Regex.Replace(cast<ILayer>.obj(layer).Name, "[\\\\/:*?\"<>|]+", "_", RegexOptions.Compiled)));
										// Progress jumps to the end of this layer's share,
										// computed with integer division: with 3 layers and a
										// layer at position 1, this gives 33 * 2 = 66.
										progressSum = (100 / layers.Length) * (layers.GetPosition(layer) + 1);
										exportProgress.Report(progressSum);
									}
								}
							}

							//write temporal data together
							//write Wgs84-KML-file
							serializer.Serialize(kml, writer, false);
						}

						//copy layerkml content into project packed file
						using (var projectWStream =
							new InsertionStream(new FileStream(outputFileOfKml, FileMode.Open, FileAccess.ReadWrite)))
						{
							// a name holding a character XML escapes is written by the serializer as CDATA
							string NameElement(string name) => name.IndexOfAny(new[] { '&', '\'', '<', '>', '"' }) == -1
								? "<name>" + name + "</name>" : "<name><![CDATA[" + name + "]]></name>";

							//write root-kml/project-container and set content insertion right before except latest container node
							projectWStream.MoveToInsertionPosition(NameElement(project.Name));

							//traversal thru temporal layerdata and write-read bytes as stream
							foreach (var folder in folders)
							{
								// Each folder's name element is located in the root file so the
								// layer's placemarks land inside that folder. NameElement must
								// match the serializer's output text exactly, including the CDATA
								// form.
								projectWStream.MoveToInsertionPosition(NameElement(folder.Name));

								//read temporal layerfile
								long tmpPosition;
								// Copies the temporary layer file into the root file in 1 KiB
								// chunks.
								using (var layerRStream =
									new FileStream(tmpFolder + folder.Name, FileMode.Open))
								{
									var read = 0;
									var buffer = new byte[1024];

									while ((read = layerRStream.Read(buffer, 0, buffer.Length)) > 0)
										projectWStream.Write(buffer, 0, read);
								}

								// save stream end position and flush stream
								tmpPosition = projectWStream.Position;
								projectWStream.Flush();

								// rest stream position to be able to continue with next layer
								projectWStream.Position = tmpPosition;
							}
						}

						// The archive is named base name + "_" + yyyyMMdd_HHmmss + ".kml.zip",
						// with the same base-name rule as the root KML. The timestamp is taken
						// again here, so it can differ from the temporary folder's.
						new CompressionEngine(compressionProgress).CompressFiles(currentProjectCompressMap,
						                                                         path +
						                                                         (layers.Length == 0
							                                                         ? project.Name
							                                                         : (layers.Length > 1
								                                                         ? project.Name
								                                                         : Regex.Replace(
									                                                         cast<ILayer>.obj(layers[0]).Name,
									                                                         "[\\\\/:*?\"<>|]+",
									                                                         "_", RegexOptions.Compiled))) +
						                                                         "_" +
						                                                         DateTime.Now.ToString("yyyyMMdd_HHmmss") +
						                                                         EXT_ARCHIVE);

						// Restores the project's earlier closed state.
						if (!wasOpen)
							project.Close();
					}
				}
			}
			finally
			{
				//delete WGS84-kml-file from project
				log.Debug("deleting tmpfolder: " + tmpFolder);

				// Runs after success, error or cancellation, and leaves an empty temporary folder
				// behind.
				if (Directory.Exists(tmpFolder))
					Directory.Delete(tmpFolder, true);
				Directory.CreateDirectory(tmpFolder);
			}

			return errors;
		}

		/// <summary>
		/// Each part that yields a point collection becomes a clamped LineString with coordinates
		/// given as Y, X, Z. One part gives a plain LineString; any other count, including zero,
		/// gives a MultipleGeometry.
		/// </summary>
		private void AddPolyLineFeature(Placemark placemark, IGeometry shape)
		{
			var lineStrings = new List<LineString>();

			var geometryCollection = (IGeometryCollection)shape;
			for (var i = 0; i < geometryCollection.NumGeometries; ++i)
			{
				var coords = new CoordinateCollection();

				var pointCollection = cast<IPointCollection>.obj(geometryCollection.get_Geometry(i));
				if (pointCollection != null)
				{
					for (var pointIndex = 0; pointIndex < pointCollection.NumPoints; ++pointIndex)
					{
						var point = pointCollection.get_Point(pointIndex);
						coords.Add(new Vector(point.Y, point.X, point.Z)); //schema Lat,Long
					}

					var lineString = new LineString();
					lineString.Coordinates = coords;
					lineString.AltitudeMode = AltitudeMode.ClampToGround;

					lineStrings.Add(lineString);
				}
			}

			if (lineStrings.Count == 1)
			{
				placemark.Geometry = lineStrings[0];
			}
			else
			{
				var multiGeometry = new MultipleGeometry();
				foreach (var lineString in lineStrings)
				{
					multiGeometry.AddGeometry(lineString);
				}
				placemark.Geometry = multiGeometry;
			}
		}

		/// <summary>
		/// Outer rings become polygons. Each inner ring is attached to the innermost outer ring
		/// containing it, and inner rings contained by none are dropped. For example, if outer A
		/// contains outer B and B contains hole h, h is assigned to B.
		/// </summary>
		private void AddPolygonFeature(Placemark placemark, IGeometry shape)
		{
			var rings = new List<IRing>();
			var parentChildRings = new Dictionary<IRing, List<IRing>>();

			var geometryCollection = (IGeometryCollection)shape;
			for (var i = 0; i < geometryCollection.NumGeometries; ++i)
			{
				var ring = cast<IRing>.obj(geometryCollection.get_Geometry(i));
				if (ring != null)
				{
					if (ring.IsOutside())
						parentChildRings.Add(ring, new List<IRing>());
					else
						rings.Add(ring);
				}
			}

			foreach (var ring in rings)
			{
				var relOp = (IRelationalOperator)ring;
				var outerRingItem = new KeyValuePair<IRing, List<IRing>>(null, null);
				foreach (var kvp in parentChildRings)
				{
					// A candidate replaces the current choice only when it lies within that
					// choice, which keeps the innermost container.
					if (relOp.Within(kvp.Key))
					{
						var relOp2 = (IRelationalOperator)kvp.Key;
						if (outerRingItem.Key == null || relOp2.Within(outerRingItem.Key))
							outerRingItem = kvp;
					}
				}
				if (outerRingItem.Key != null)
					outerRingItem.Value.Add(ring);
			}

			var polygons = new List<Polygon>();
			foreach (var kvp in parentChildRings)
			{
				var polygon = new Polygon();
				polygon.AltitudeMode = AltitudeMode.ClampToGround;
				IPoint firstPoint = null;

				var pointCollection = (IPointCollection)kvp.Key;
				var coords = new CoordinateCollection();
				for (var pointIndex = 0; pointIndex < pointCollection.NumPoints; ++pointIndex)
				{
					var point = pointCollection.get_Point(pointIndex);
					if (pointIndex == 0)
						firstPoint = point;
					coords.Add(new Vector(point.Y, point.X, point.Z));
				}

				// Appends the first point again, so a ring P0..P3 becomes P0, P1, P2, P3, P0 and
				// ends where it starts.
				if (firstPoint != null)
					coords.Add(new Vector(firstPoint.Y, firstPoint.X, firstPoint.Z));
				polygon.OuterBoundary = new OuterBoundary();
				polygon.OuterBoundary.LinearRing = new LinearRing();
				polygon.OuterBoundary.LinearRing.AltitudeMode = AltitudeMode.ClampToGround;
				polygon.OuterBoundary.LinearRing.Coordinates = coords;

				foreach (var innerRing in kvp.Value)
				{
					firstPoint = null;
					pointCollection = (IPointCollection)innerRing;
					coords = new CoordinateCollection();
					for (var pointIndex = 0; pointIndex < pointCollection.NumPoints; ++pointIndex)
					{
						var point = pointCollection.get_Point(pointIndex);
						if (pointIndex == 0)
							firstPoint = point;
						coords.Add(new Vector(point.Y, point.X, point.Z));
					}
					// Inner boundaries are closed the same way as the outer boundary.
					if (firstPoint != null)
						coords.Add(new Vector(firstPoint.Y, firstPoint.X, firstPoint.Z));
					var innerBoundry = new InnerBoundary();
					innerBoundry.LinearRing = new LinearRing();
					innerBoundry.LinearRing.AltitudeMode = AltitudeMode.ClampToGround;
					innerBoundry.LinearRing.Coordinates = coords;
					polygon.AddInnerBoundary(innerBoundry);
				}

				polygons.Add(polygon);
			}

			// A single outer ring yields a plain Polygon; any other count yields a
			// MultipleGeometry.
			if (polygons.Count == 1)
			{
				placemark.Geometry = polygons[0];
			}
			else
			{
				var multiGeometry = new MultipleGeometry();
				foreach (var polygon in polygons)
				{
					multiGeometry.AddGeometry(polygon);
				}
				placemark.Geometry = multiGeometry;
			}
		}

		/// <summary>
		/// Coordinates are passed as Y, X, Z, the same order as for lines and polygons.
		/// </summary>
		private void AddPointFeature(Placemark placemark, IPoint pt)
		{
			var point = new SharpKml.Dom.Point();
			point.AltitudeMode = AltitudeMode.ClampToGround;
			point.Coordinate = new Vector(pt.Y, pt.X, pt.Z); //schema Lat,Long,Alt
			placemark.Geometry = point;
		}

		/// <summary>
		/// Declares one typed field per table field, using the alias as display name. ToKmlType
		/// throws for unmapped field types, which makes the whole layer fail in the per-layer catch
		/// of ArchiveLayers.
		/// </summary>
		private Schema GetAttributeSchema(IFeatureLayer layer)
		{
			var schema = new Schema();
			//add:
			//<Schema id="LAYER_SCHEMA_ID">
			//  <SimpleField name="FID" type="int"><displayName>The FID field</displayName></SimpleField>
			//</Schema>
			schema.Id = LAYER_SCHEMA_ID + cast<ILayer>.obj(layer).Name;
			for (var i = 0; i < ((ITable)layer.FeatureClass).Fields.NumFields; i++)
			{
				var field = ((ITable)layer.FeatureClass).Fields.GetField(i);
				var simpleField = new SimpleField();
				simpleField.Name = field.Name;
				simpleField.DisplayName = field.AliasName;
				simpleField.FieldType = ToKmlType(field.Type);
				schema.AddField(simpleField);
			}
			return schema;
		}

		/// <summary>
		/// Writes one SimpleData per table field under the layer's schema. Values are formatted
		/// with the invariant culture, and image-domain file names become an HTML img tag wrapped
		/// in CDATA.
		/// </summary>
		private void AddAttributes(IProject prj, Placemark placemark, Schema schema, IFeatureObject featureObject)
		{
			var schemaData = new SchemaData();
			schemaData.SchemaUrl = new Uri("#" + schema.Id, UriKind.Relative);

			//add:
			//<ExtendedData>
			//  <SchemaData schemaUrl="#LAYER_SCHEMA_ID">
			//     <SimpleData name="FID">34</SimpleData>
			//  </SchemaData>
			//</ExtendedData>
			placemark.ExtendedData = new ExtendedData();
			placemark.ExtendedData.AddSchemaData(schemaData);

			//iterate thru all fields and add data to schemaData
			var fields = featureObject.Table.Fields;
			for (var fieldIndex = 0; fieldIndex < fields.NumFields; fieldIndex++)
			{
				var field = fields.GetField(fieldIndex);
				var simpleData = new SimpleData();

				var value = featureObject.GetValue(fieldIndex);
				simpleData.Name = field.Name;

				// DateTime is tested before IFormattable because it also implements IFormattable;
				// it is converted to UTC first.
				if (value is DateTime)
					simpleData.Text = ((DateTime)value).ToUniversalTime()
						.ToString(null, CultureInfo.InvariantCulture);
				else if (value is IFormattable)
					simpleData.Text = ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
				else
				{
					var filename = value is string ? (string)value : null;
					var contetnDomainType = cast<IContentDomain>.obj(field.Domain);
					// Plain text is used unless the field has an image content domain and a
					// non-blank file name; a null value becomes an empty string.
					if (contetnDomainType == null || contetnDomainType.Type != alrinorContentDomainType.alrinorContentTypeImage ||
					    string.IsNullOrWhiteSpace(filename))
						simpleData.Text = value != null ? value.ToString() : "";
					else
					{
						//problem: can only use images (http://code.google.com/intl/de-DE/apis/kml/documentation/kmlreference.html#img)
						//quickfix: Image-Dimensions, embedd in CDATA html-tag

						SKBitmap img = null;
						try
						{
							// A decoding exception is only logged, and the tag is then written
							// without size attributes.
							img = SKBitmap.Decode(prj.GetPath(ProjectPathType.Images) + value);
						}
						catch (Exception ex)
						{
							log.Error(ex);
						}

						var ext = "";
						if (img != null)
						{
							// Scales the longer side to 500. A 1000x500 image gives 500x250, and
							// 300x600 gives 250x500. A square image hits neither branch and gives
							// 500x500 through ratio 1.
							var w = (img.Width > img.Height) ? 500 : (int)(500.0 * ((double)img.Width / (double)img.Height));
							var h = (img.Height > img.Width) ? 500 : (int)(500.0 * ((double)img.Height / (double)img.Width));
							ext = $"width=\"{w}\" height=\"{h}\"";
							img.Dispose();
						}
						// The src is relative to an Images folder, using the raw field value.
						simpleData.Text = $"<![CDATA[<img src=\"Images/{value}\" {ext}/>]]>";
					}
				}

				//add <SimpleData name="FIELDNAME">value</SimpleData>
				schemaData.AddData(simpleData);
			}
		}

		/// <summary>
		/// Maps KML type names back to field types. Any unknown name, like "string", maps to
		/// string.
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
				default:
					return alrinorFieldType.alrinorFieldTypeString;
			}
		}

		/// <summary>
		/// Fixed maps to int, and text, link, date, media and blob fields all become string. Any
		/// other type throws ArgumentOutOfRangeException.
		/// </summary>
		private string ToKmlType(alrinorFieldType type)
		{
			switch (type)
			{
				case alrinorFieldType.alrinorFieldTypeShort:
					return "short";
				case alrinorFieldType.alrinorFieldTypeFixed:
				case alrinorFieldType.alrinorFieldTypeInteger:
					return "int";
				case alrinorFieldType.alrinorFieldTypeFloat:
					return "float";
				case alrinorFieldType.alrinorFieldTypeDouble:
					return "double";
				case alrinorFieldType.alrinorFieldTypeString:
				case alrinorFieldType.alrinorFieldTypeHyperLink:
				case alrinorFieldType.alrinorFieldTypeDate:
				case alrinorFieldType.alrinorFieldTypeMedia:
				case alrinorFieldType.alrinorFieldTypeBlob:
					return "string";
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}

		/// <summary>
		/// The style id matches the placemarks' StyleUrl. Colors are passed as alpha, blue, green,
		/// red, and point symbols get a style with no sub-style.
		/// </summary>
		private Style GetStyle(IFeatureLayer layer)
		{
			var style = new Style();

			style.Id = LAYER_STYLE_ID + cast<ILayer>.obj(layer).Name;
			var symbol = layer.Symbol;
			if (((ComObjectRoot)symbol).TryCast<ISimplePointSymbol>())
			{
			}
			else if (((ComObjectRoot)symbol).TryCast<ISimpleLineSymbol>())
			{
				var lineSymbol = (ISimpleLineSymbol)symbol;
				style.Line = new LineStyle();
				style.Line.Width = lineSymbol.Width;
				style.Line.Color = new Color32(lineSymbol.Color.Alpha, lineSymbol.Color.Blue, lineSymbol.Color.Green,
					lineSymbol.Color.Red);
				style.Line.OuterWidth = lineSymbol.OutlineWidth;
				style.Line.OuterColor = new Color32(lineSymbol.OutlineColor.Alpha, lineSymbol.OutlineColor.Blue,
					lineSymbol.OutlineColor.Green, lineSymbol.OutlineColor.Red);
			}
			else if (((ComObjectRoot)symbol).TryCast<ISimpleFillSymbol>())
			{
				var fillSymbol = (ISimpleFillSymbol)symbol;
				style.Polygon = new PolygonStyle();
				// Polygons are filled and outlined, with only the fill color taken from the
				// symbol.
				style.Polygon.Fill = true;
				style.Polygon.Outline = true;
				style.Polygon.Color = new Color32(fillSymbol.Color.Alpha, fillSymbol.Color.Blue, fillSymbol.Color.Green,
					fillSymbol.Color.Red);
			}

			return style;
		}

		#region IFolderSelectionControllerEvents
		public string Title { get; set; }

		public event FolderSelectionControllerEvents.OnFolderSelectedErrorEventHandler OnFolderSelectedError;
		public event FolderSelectionControllerEvents.OnFolderSelectedProgressEventHandler OnFolderSelectedProgress;
		public event FolderSelectionControllerEvents.OnFolderSelectedCanceledEventHandler OnFolderSelectedCanceled;
		public event FolderSelectionControllerEvents.OnFolderSelectedFinishedEventHandler OnFolderSelectedFinished;
		#endregion

		/// <summary>
		/// Replaced at the start of every ArchiveLayers run; Cancel forwards to whichever token is
		/// current.
		/// </summary>
		private ProgressCancellationToken m_progressToken;

		public void Cancel()
		{
			m_progressToken.Cancel();
		}

		public string ProgressInfoTitle => Strings.ExportingLayers;

		/// <summary>
		/// Returns at once while a new task does the export. Cancellation raises the canceled
		/// event, and any other exception is logged and reported as a generic error message.
		/// </summary>
		public virtual void OnFolderSelected(string path)
		{
			new Task(() =>
			{
				try
				{
					var layersWithErrors = ArchiveLayers(path);
					InvokeFinishedEvents(path, layersWithErrors);
				}
				catch (TransactionCanceledException)
				{
					log.Debug("operation canceled by user");
					InvokeOnFolderSelectedCanceled();
				}
				catch (Exception ex)
				{
					log.Debug(ex.Message, ex);
					InvokeOnFolderSelectedError(AppCore.Strings.ProcessingDataUnknownError);
				}
			}).Start();
		}
	}
}
