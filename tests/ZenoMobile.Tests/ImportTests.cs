using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.ZenoMobile;
using Xunit;

namespace ZenoMobile.Tests
{
	public class ImportTests
	{
		const string Kml = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document>
<Schema name=""well"" id=""well""><SimpleField type=""int"" name=""Depth""/></Schema>
<Folder><name>Wells</name>
<Placemark><name>North</name><ExtendedData><Data name=""Owner""><value>Town</value></Data><SchemaData schemaUrl=""#well""><SimpleData name=""Depth"">12</SimpleData></SchemaData></ExtendedData><Point><coordinates>8.5,47.25,400</coordinates></Point></Placemark>
<Placemark><name>South</name><ExtendedData><Data name=""Owner""><value>Farm</value></Data><SchemaData schemaUrl=""#well""><SimpleData name=""Depth"">30</SimpleData></SchemaData></ExtendedData><Point><coordinates>8.5,47.0,410</coordinates></Point></Placemark>
</Folder></Document></kml>";

		[Fact]
		public void KmlImportWritesAShapefileTheWorkspaceOpens() => AppProcess.Run(typeof(ImportTests), nameof(ImportKmlIntoTheOpenProject));

		public static void ImportKmlIntoTheOpenProject()
		{
			// past the licence gate: open the default project as the project list does
			var app = (IZenoMobileApplication)ZenoApp.GetInstance();
			app.Project = ((IProjectManagement)app).Projects.First();
			string kml = Path.Combine(Android.Content.DataRoot.Path, "wells.kml");
			File.WriteAllText(kml, Kml);

			var controller = new LayerFileController();
			var finished = new ManualResetEventSlim();
			controller.OnFilesSelectionFinished += () => finished.Set();
			controller.OnFilesSelected(new[] { kml });
			Assert.True(finished.Wait(60000));
			Assert.Contains(Enumerable.Range(0, app.Map.NumLayers), i => app.Map.GetLayer(i).Name == "Wells");

			var factory = (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
			var workspace = (IFeatureWorkspace)factory.OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null);
			IFeatureClass wells = workspace.OpenFeatureClass("Wells");
			Assert.Equal(alrinorGeometryType.alrinorGeometryPoint, wells.ShapeType);
			IFeatureCursor cursor = wells.Search(null, false);
			IFeatureObject north = cursor.NextFeature(), south = cursor.NextFeature();
			Assert.Null(cursor.NextFeature());
			int owner = north.Table.Fields.GetFieldIndex("Owner"), depth = north.Table.Fields.GetFieldIndex("Depth");
			Assert.Equal("Town", north.GetValue(owner));
			Assert.Equal(30, Convert.ToInt32(south.GetValue(depth)));
			var point = (IPoint)south.Shape;
			Assert.Equal(47.0, point.Y, 6);
		}
	}
}
