using System;
using System.Linq;
using System.Threading;
using Android.Widget;
using ALRINOR.Zeno;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.ZenoMobile;
using Xunit;

namespace ZenoMobile.Tests
{
	public class EditorJobTests
	{
		// past the licence gate: open the default project as the project list does
		static IZenoMobileApplication OpenProject()
		{
			var app = (IZenoMobileApplication)ZenoApp.GetInstance();
			app.Project = ((IProjectManagement)app).Projects.First();
			return app;
		}

		// a shapefile layer in the project, as FeatureClassCreationViewModel makes it
		static IFeatureLayer AddLayer(IZenoMobileApplication app, string name, alrinorGeometryType type, params IField[] fields)
		{
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = type;
			geoDef.HasZ = true;
			geoDef.SpatialReference = app.Project.SpatialReference;
			IFields flds = new FieldsClass();
			foreach (IField field in fields)
				flds.AddField(field);
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null);
			var layer = (ILayer)new ShapefileLayerClass();
			((IFeatureLayer)layer).FeatureClass = workspace.CreateFeatureClass(name, geoDef, flds);
			layer.Name = name;
			app.Map.AddLayer(layer);
			return (IFeatureLayer)layer;
		}

		static IPoint Point(IZenoMobileApplication app, double x, double y)
		{
			IPoint pt = new PointClass();
			pt.SpatialReference = app.Map.SpatialReference;
			pt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, x, y);
			return pt;
		}

		static void Until(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
				Thread.Sleep(50);
			Assert.True(condition());
		}

		[Fact]
		public void DigitizingAddsVerticesBehindTheLicenceGate() => AppProcess.Run(typeof(EditorJobTests), nameof(Digitize));

		public static void Digitize()
		{
			var app = OpenProject();
			var editor = (Editor)app.Editor;
			IFeatureLayer road = AddLayer(app, "Road", alrinorGeometryType.alrinorGeometryPolyline);

			// without a ZenoMobile licence every position is refused with a message
			editor.AddPosition(Point(app, 8.5, 47.0));
			string refused = string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
			Until(() => Toast.Shown.Contains(refused));
			Assert.Null(road.FeatureClass.Search(null, false).NextFeature());

			// past the gate a node adds each position as a new vertex of the line and saves it
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)road));
			node.AddPosition(Point(app, 8.5, 47.0), 0);
			node.AddPosition(Point(app, 8.6, 47.1), 0);
			IFeatureObject line = road.FeatureClass.Search(null, false).NextFeature();
			var points = (IPointCollection)line.Shape;
			Assert.Equal(2, points.NumPoints);
			Assert.Equal(47.1, points.get_Point(1).Y, 9);

			// the toolbar button switches to the digitizer system and back to the one before
			ITool tool = app.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.DigitizePoints.GUID)).First(t => t != null);
			ISurveySystem before = app.SurveySystem;
			tool.Execute();
			Assert.Equal(ToolState.Pressed, tool.State);
			Assert.Same(((ISurveySystemContainer)app).GetSurveySystemByClsid(DigitizerSystem.Clsid), app.SurveySystem);
			tool.Execute();
			Assert.Same(before, app.SurveySystem);
		}
	}
}
