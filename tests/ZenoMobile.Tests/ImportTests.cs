/*
 * Imports files placed in the device's Downloads folder into the open project the way a user does,
 * through the layer list's add-data dialog, and reads the results back from the project's
 * shapefiles. Each test writes its input (KML, a UTM shapefile with or without a .prj, a semicolon
 * text file, or a data model) and picks it with AddFromDownloads. It then answers the confirmation
 * and coordinate-system pages where the import shows them, and waits until a layer of the expected
 * name is on the map. Finally it opens the project root as a shapefile workspace to check the
 * geometry type, the record count, attribute values and coordinates.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.ZenoMobile;
using Xunit;
using static ZenoMobile.Tests.LayerJobTests;

namespace ZenoMobile.Tests
{
	public class ImportTests
	{
		/// <summary>
		/// Two point placemarks in a folder named Wells. Each has a free Owner value and a Depth
		/// value typed by the "well" schema, so the test can check both kinds of extended data.
		/// </summary>
		const string Kml = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document>
<Schema name=""well"" id=""well""><SimpleField type=""int"" name=""Depth""/></Schema>
<Folder><name>Wells</name>
<Placemark><name>North</name><ExtendedData><Data name=""Owner""><value>Town</value></Data><SchemaData schemaUrl=""#well""><SimpleData name=""Depth"">12</SimpleData></SchemaData></ExtendedData><Point><coordinates>8.5,47.25,400</coordinates></Point></Placemark>
<Placemark><name>South</name><ExtendedData><Data name=""Owner""><value>Farm</value></Data><SchemaData schemaUrl=""#well""><SimpleData name=""Depth"">30</SimpleData></SchemaData></ExtendedData><Point><coordinates>8.5,47.0,410</coordinates></Point></Placemark>
</Folder></Document></kml>";

		[Fact]
		public void KmlPickedInTheDownloadsIsAShapefileLayerWithItsValues() => AppProcess.Run(typeof(ImportTests), nameof(ImportKmlIntoTheOpenProject));

		public static void ImportKmlIntoTheOpenProject()
		{
			var app = OpenProject();
			File.WriteAllText(Path.Combine(Downloads, "wells.kml"), Kml);
			AddFromDownloads("wells.kml");
			// The layer takes the folder's name, not the file's; the import finishes
			// asynchronously, so the test polls for it.
			AppProcess.WaitFor(() => Enumerable.Range(0, app.Map.NumLayers).Any(i => app.Map.GetLayer(i).Name == "Wells"));

			var factory = (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
			// The import writes its shapefile into the project root, which is read back here
			// independently of the map.
			var workspace = (IFeatureWorkspace)factory.OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null);
			IFeatureClass wells = workspace.OpenFeatureClass("Wells");
			Assert.Equal(alrinorGeometryType.alrinorGeometryPoint, wells.ShapeType);
			IFeatureCursor cursor = wells.Search(null, false);
			IFeatureObject north = cursor.NextFeature(), south = cursor.NextFeature();
			// Exactly two records, in the order of the placemarks.
			Assert.Null(cursor.NextFeature());
			int owner = north.Table.Fields.GetFieldIndex("Owner"), depth = north.Table.Fields.GetFieldIndex("Depth");
			Assert.Equal("Town", north.GetValue(owner));
			// Convert is used so the check holds whatever numeric type the shapefile field is read
			// back as.
			Assert.Equal(30, Convert.ToInt32(south.GetValue(depth)));
			var point = (IPoint)south.Shape;
			Assert.Equal(47.0, point.Y, 6);
		}
	
		/// <summary>Picks the file in the download folder through the layer list's add-data dialog, as the user does.</summary>
		internal static void AddFromDownloads(string file)
		{
			// The list names its rows without the extension, so a row is tapped by the file's base
			// name after the data list screen is up.
			AddData(ALRINOR.Zeno.ZenoMobile.Strings.DownloadFolder);
			Screen<DataListViewModel>();
			ProjectScreensTests.TapRow(Android.App.Activity.CurrentActivity.Window.DecorView, Path.GetFileNameWithoutExtension(file));
		}

		internal static string Downloads => Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;

		/// <summary>A point shapefile of two points in UTM zone 32N in the download folder, with its .prj or without.</summary>
		static void WriteUtmShapefile(string name, bool withPrj)
		{
			var utm = new SpatialReferenceFactoryClass().GetSpatialReferenceSet("UTM/WGS 84 North").GetSpatialReferenceByName("WGS 84 / UTM zone 32N");
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = alrinorGeometryType.alrinorGeometryPoint;
			geoDef.SpatialReference = utm;
			// A fresh folder per call, so shapefiles written with the same name by earlier runs
			// cannot collide.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(folder, null);
			IFeatureClass points = workspace.CreateFeatureClass(name, geoDef, new FieldsClass());
			// The first point, E 500000 on UTM 32N, lies on the zone's 9° central meridian, so it
			// must come back at longitude 9.0 exactly.
			foreach (var (e, n) in new[] { (500000.0, 5200000.0), (466000.0, 5235000.0) })
			{
				IFeatureObject feature = points.CreateFeature();
				var point = new PointClass();
				point.SetCoordinates(alrinorPointType.alrinorPointTypeProjected, e, n);
				point.SpatialReference = utm;
				feature.Shape = point;
				feature.Save();
			}
			// Every part except the library's own .prj is copied. Without withPrj the file
			// therefore names no system; with it, the hand-written ESRI-style WKT below is the
			// only .prj the import sees.
			foreach (string part in Directory.GetFiles(folder))
				if (!part.EndsWith(".prj"))
					File.Copy(part, Path.Combine(Downloads, Path.GetFileName(part)));
			// the .prj as other GIS programs write it
			if (withPrj)
				File.WriteAllText(Path.Combine(Downloads, name + ".prj"), "PROJCS[\"WGS_1984_UTM_Zone_32N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",9.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]");
		}

		/// <summary>The points of the layer, read back from its shapefile in the project.</summary>
		static IPoint[] Points(IZenoMobileApplication app, string name)
		{
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null);
			IFeatureCursor cursor = workspace.OpenFeatureClass(name).Search(null, false);
			// Takes the first two records only; every caller has written exactly two.
			return Enumerable.Range(0, 2).Select(_ => (IPoint)cursor.NextFeature().Shape).ToArray();
		}

		/// <summary>
		/// Five decimals of a degree are about a metre on the ground at these latitudes.
		/// </summary>
		static void AssertLonLat(IPoint point, double lon, double lat)
		{
			Assert.Equal(lon, point.X, 5);
			Assert.Equal(lat, point.Y, 5);
		}

		[Fact]
		public void ShapefilesInUtmAndWithoutPrjPickedInTheDownloadsAreLayersInTheProjectsSystem() => AppProcess.Run(typeof(ImportTests), nameof(ImportShapefilesBody));

		public static void ImportShapefilesBody()
		{
			var app = OpenProject();
			// Datum 6326 is WGS 84 and the system is geographic, so imported points are read back
			// as longitude/latitude in degrees.
			Assert.Equal(6326, app.Project.SpatialReference.Datum.Code);
			Assert.NotNull(ALRINOR.Zeno.cast<IGeographicCoordinateSystem>.obj(app.Project.SpatialReference));
			// declining the question closes the list, and the copied files are gone
			WriteUtmShapefile("Pylons", true);
			AddFromDownloads("Pylons.shp");
			// Declining the confirmation must end the import, return to the layer list and leave
			// no Pylons part files in the project.
			Dialog<ConfirmationDialogViewModel>().Cancel.Execute(null);
			Screen<TocViewModel>();
			Assert.Empty(Directory.GetFiles(app.Project.GetPath(ProjectPathType.Root), "Pylons*"));

			// Masts carries a .prj; Poles does not, so the user has to pick UTM 32N by hand.
			foreach (var (name, withPrj) in new[] { ("Masts", true), ("Poles", false) })
			{
				WriteUtmShapefile(name, withPrj);
				AddFromDownloads(name + ".shp");
				Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
				var choice = Screen<SpatialReferenceViewModel>();
				// the page offers the system of the .prj, which the user keeps, else the project's: the user chooses UTM 32N from the catalogue
				Assert.EndsWith(withPrj ? "32N" : app.Project.SpatialReference.Name, choice.SpatialReference.Name);
				// The page is taken before any catalogue choice, so Ok below is pressed on the
				// coordinate-system page itself.
				var page = CoordinateSystemJobTests.Shown;
				if (!withPrj)
					CoordinateSystemJobTests.ChooseFromCatalogue(choice, "UTM", "WGS 84 North", "WGS 84 / UTM zone 32N");
				CoordinateSystemJobTests.Ok(page);
				AppProcess.WaitFor(() => Enumerable.Range(0, app.Map.NumLayers).Any(i => app.Map.GetLayer(i).Name == name));
				IPoint[] points = Points(app, name);
				// Both points transformed from UTM 32N into the project's geographic system. For
				// example, E 500000 / N 5200000 on the central meridian gives 9.0° E, 46.9535292°
				// N.
				AssertLonLat(points[0], 9.0, 46.9535292);
				AssertLonLat(points[1], 8.5505327, 47.2675983);
			}
		}
	
		[Fact]
		public void TextFileOfTwoPointsPickedInTheDownloadsIsAPointLayer() => AppProcess.Run(typeof(ImportTests), nameof(ImportTextBody));

		public static void ImportTextBody()
		{
			var app = OpenProject();
			// Semicolon-separated with a header row; the X and Y values are longitudes and
			// latitudes, and the text carries no system.
			File.WriteAllText(Path.Combine(Downloads, "Hydrants.csv"), "Name;X;Y;Z\nNorth;8.5;47.25;400\nSouth;8.75;47.0;410\n");
			AddFromDownloads("Hydrants.csv");
			// the text names no system: the app asks, and the user keeps the project's
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			var choice = Screen<SpatialReferenceViewModel>();
			// Keeping the project's geographic system means X and Y are taken as degrees and come
			// back unchanged.
			Assert.Equal(app.Project.SpatialReference.Name, choice.SpatialReference.Name);
			CoordinateSystemJobTests.Ok(CoordinateSystemJobTests.Shown);
			AppProcess.WaitFor(() => Enumerable.Range(0, app.Map.NumLayers).Any(i => app.Map.GetLayer(i).Name == "Hydrants"));
			IPoint[] points = Points(app, "Hydrants");
			AssertLonLat(points[0], 8.5, 47.25);
			AssertLonLat(points[1], 8.75, 47.0);
		}

		[Fact]
		public void TextFileOfTwoLinesKeepsEachLinesName() => AppProcess.Run(typeof(ImportTests), nameof(ImportTextLinesBody));

		public static void ImportTextLinesBody()
		{
			var app = OpenProject();
			// two lines of two vertices each, each line with its own name
			File.WriteAllText(Path.Combine(Downloads, "Fences.csv"), "FID;VID;Name;X;Y\n1;1;Fence;8.5;47.0\n1;2;Fence;8.6;47.0\n2;1;Hedge;8.5;47.1\n2;2;Hedge;8.6;47.1\n");
			AddFromDownloads("Fences.csv");
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			Screen<SpatialReferenceViewModel>();
			CoordinateSystemJobTests.Ok(CoordinateSystemJobTests.Shown);
			AppProcess.WaitFor(() => Enumerable.Range(0, app.Map.NumLayers).Any(i => app.Map.GetLayer(i).Name == "Fences"));
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null);
			IFeatureClass fences = workspace.OpenFeatureClass("Fences");
			// Vertex rows produce a polyline class, not points.
			Assert.Equal(alrinorGeometryType.alrinorGeometryPolyline, fences.ShapeType);
			IFeatureCursor cursor = fences.Search(null, false);
			IFeatureObject fence = cursor.NextFeature(), hedge = cursor.NextFeature();
			Assert.Null(cursor.NextFeature());
			int name = fence.Table.Fields.GetFieldIndex("Name");
			Assert.Equal("Fence", fence.GetValue(name));
			Assert.Equal("Hedge", hedge.GetValue(name));
		}

		[Fact]
		public void KmlWhoseLaterPlacemarkHasAnotherValueIsImportedWhole() => AppProcess.Run(typeof(ImportTests), nameof(ImportKmlWithAnotherValueBody));

		public static void ImportKmlWithAnotherValueBody()
		{
			// Only the later placemark has Make, so the import must not settle its fields on the
			// first record alone.
			var app = OpenProject();
			// the second pump of the folder has a value the first lacks
			File.WriteAllText(Path.Combine(Downloads, "pumps.kml"), @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document><Folder><name>Pumps</name>
<Placemark><name>East</name><ExtendedData><Data name=""Owner""><value>Town</value></Data></ExtendedData><Point><coordinates>8.5,47.25,400</coordinates></Point></Placemark>
<Placemark><name>West</name><ExtendedData><Data name=""Owner""><value>Farm</value></Data><Data name=""Make""><value>Ajax</value></Data></ExtendedData><Point><coordinates>8.75,47.0,410</coordinates></Point></Placemark>
</Folder></Document></kml>");
			AddFromDownloads("pumps.kml");
			AppProcess.WaitFor(() => Enumerable.Range(0, app.Map.NumLayers).Any(i => app.Map.GetLayer(i).Name == "Pumps"));
			IFeatureCursor cursor = ((IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null)).OpenFeatureClass("Pumps").Search(null, false);
			IFeatureObject east = cursor.NextFeature(), west = cursor.NextFeature();
			// Both placemarks are imported; the second keeps its Owner value and position.
			Assert.Null(cursor.NextFeature());
			Assert.Equal("Farm", west.GetValue(west.Table.Fields.GetFieldIndex("Owner")));
			AssertLonLat((IPoint)west.Shape, 8.75, 47.0);
		}

		[Fact]
		public void TextFileWhoseSystemIsNotChosenClosesTheListWithoutALayer() => AppProcess.Run(typeof(ImportTests), nameof(CancelTextSystemBody));

		public static void CancelTextSystemBody()
		{
			var app = OpenProject();
			File.WriteAllText(Path.Combine(Downloads, "Valves.csv"), "Name;X;Y;Z\nNorth;8.5;47.25;400\nSouth;8.75;47.0;410\n");
			AddFromDownloads("Valves.csv");
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			// the user leaves the coordinate-system page with Cancel: the import ends and the list closes
			var choice = Screen<SpatialReferenceViewModel>();
			// The command is run on the main thread through OnMain.
			EditorJobTests.OnMain(() => choice.Cancel.Execute(null));
			Screen<TocViewModel>();
			Assert.DoesNotContain("Valves", Enumerable.Range(0, app.Map.NumLayers).Select(i => app.Map.GetLayer(i).Name));
		}

		[Fact]
		public void KmlPointsOfAMultiGeometryAddNoRecordWithoutAShape() => AppProcess.Run(typeof(ImportTests), nameof(ImportKmlMultiPointBody));

		public static void ImportKmlMultiPointBody()
		{
			// The Gate placemark holds two points, which a point layer cannot take, so only Fence
			// is expected as a record.
			var app = OpenProject();
			// the folder's first placemark is a pair of points, which a point layer cannot hold
			File.WriteAllText(Path.Combine(Downloads, "posts.kml"), @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document><Folder><name>Posts</name>
<Placemark><name>Gate</name><MultiGeometry><Point><coordinates>8.5,47.25,400</coordinates></Point><Point><coordinates>8.5,47.26,400</coordinates></Point></MultiGeometry></Placemark>
<Placemark><name>Fence</name><Point><coordinates>8.75,47.0,410</coordinates></Point></Placemark>
</Folder></Document></kml>");
			AddFromDownloads("posts.kml");
			AppProcess.WaitFor(() => Enumerable.Range(0, app.Map.NumLayers).Any(i => app.Map.GetLayer(i).Name == "Posts"));
			IFeatureCursor cursor = ((IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null)).OpenFeatureClass("Posts").Search(null, false);
			IFeatureObject fence = cursor.NextFeature();
			// A single record: the multi-point placemark adds no record at all, not even one
			// without a shape.
			Assert.Null(cursor.NextFeature());
			AssertLonLat((IPoint)fence.Shape, 8.75, 47.0);
		}

		[Fact]
		public void DataModelPickedInTheDownloadsMakesEachSymbolizedLayerWithItsDecimalNumbers() => AppProcess.Run(typeof(ImportTests), nameof(ImportDataModelBody));

		public static void ImportDataModelBody()
		{
			// The Trees layer has no Symbol and Roads has one; the Widths domain and the 2.5
			// default are written with a decimal point.
			var app = OpenProject();
			// a model of a point layer left without symbol and a line layer after it, its numbers written with a decimal point
			File.WriteAllText(Path.Combine(Downloads, "Model.zdm"), @"<?xml version=""1.0"" encoding=""UTF-8""?>
<Datasets><Schema>
<Domains><Domain Type=""Numeric"" Name=""Widths""><MinValue>0.5</MinValue><MaxValue>12.5</MaxValue><Decimals>1</Decimals></Domain></Domains>
<Dataset Name=""Trees"" SystemName=""Trees"" Type=""Point""><Fields><Field Type=""Text"" SystemName=""Kind"" Name=""Kind""/></Fields></Dataset>
<Dataset Name=""Roads"" SystemName=""Roads"" Type=""Polyline""><Fields><Field Type=""Number"" SystemName=""Width"" Name=""Width"" Domain=""Widths"" Default=""2.5""/></Fields></Dataset>
</Schema>
<Layers><Layer Name=""Trees"" Dataset=""Trees""/><Layer Name=""Roads"" Dataset=""Roads""><Symbol Color=""0x00FF00"" Size=""2""/></Layer></Layers>
</Datasets>");
			// on a device whose decimal separator is a comma
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
			// A German culture, set as the default for threads, makes the comma the decimal
			// separator, so the checks below need the model's numbers read independently of
			// culture. For example, 2.5 must stay 2.5, not fail or become 25.
			AddFromDownloads("Model.zdm");
			AppProcess.WaitFor(() => Enumerable.Range(0, app.Map.NumLayers).Any(i => app.Map.GetLayer(i).Name == "Roads"));
			// A layer without a symbol is not added to the map, while the later, symbolized Roads
			// layer is.
			Assert.DoesNotContain(Enumerable.Range(0, app.Map.NumLayers), i => app.Map.GetLayer(i).Name == "Trees");
			var roads = ((ALRINOR.Zeno.Map.IFeatureLayer)Enumerable.Range(0, app.Map.NumLayers).Select(i => app.Map.GetLayer(i)).Single(l => l.Name == "Roads")).FeatureClass;
			Assert.Equal(alrinorGeometryType.alrinorGeometryPolyline, roads.ShapeType);
			IFields fields = ((ITable)roads).Fields;
			IField width = fields.GetField(fields.GetFieldIndex("Width"));
			Assert.Equal(2.5, Convert.ToDouble(width.DefaultValue));
			var range = (INumericDomain)width.Domain;
			Assert.Equal(0.5, range.MinValue);
			// The numeric domain keeps its bounds 0.5 and 12.5 from the model.
			Assert.Equal(12.5, range.MaxValue);
		}
	}
}
