using System;
using System.IO;
using System.Runtime.InteropServices;
using ALRINOR.Zeno;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using Xunit;

namespace ZenoMobile.Tests
{
	public class DataSourcesTests : IDisposable
	{
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "zds_" + Guid.NewGuid().ToString("N"));

		public DataSourcesTests() { Directory.CreateDirectory(m_dir); }
		public void Dispose() { Directory.Delete(m_dir, true); }

		static IPoint Pt(double x, double y)
		{
			var pt = new PointClass();
			pt.SetCoordinates(alrinorPointType.alrinorPointTypeProjected, x, y);
			return pt;
		}

		static IFeatureWorkspace Open(string folder)
		{
			var factory = (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
			return (IFeatureWorkspace)factory.OpenWorkspace(folder, null);
		}

		IFeatureClass CreateRoads(IFeatureWorkspace ws)
		{
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = alrinorGeometryType.alrinorGeometryPolyline;
			IFields fields = new FieldsClass();
			IField name = new FieldClass();
			name.Name = "Name";
			name.Type = alrinorFieldType.alrinorFieldTypeString;
			fields.AddField(name);
			IField length = (IField)new AutoShapeLengthFieldClass();
			length.Name = "Length";
			fields.AddField(length);
			IField number = (IField)new AutoNumberFieldClass();
			number.Name = "No";
			fields.AddField(number);
			return ws.CreateFeatureClass("Roads", geoDef, fields);
		}

		static IFeatureObject AddRoad(IFeatureClass fc, string name, params double[] xy)
		{
			var line = new PolylineClass();
			for (int i = 0; i < xy.Length; i += 2)
				((IPointCollection)line).AddPoint(Pt(xy[i], xy[i + 1]));
			IFeatureObject feature = fc.CreateFeature();
			feature.Shape = line;
			feature.SetValue(0, name);
			feature.Save();
			return feature;
		}

		[Fact]
		public void FeaturesWithTheirLengthsReadBackFromTheFilesWithASpatialFilter()
		{
			IFeatureClass fc = CreateRoads(Open(m_dir));
			AddRoad(fc, "Main", 0, 0, 3, 4, 3, 10);
			AddRoad(fc, "Side", 100, 100, 110, 100).Delete();
			AddRoad(fc, "Far", 500, 500, 500, 520);

			// the files alone, in another folder, give the same class back
			string copy = Path.Combine(m_dir, "copy");
			Directory.CreateDirectory(copy);
			foreach (var file in Directory.GetFiles(m_dir, "Roads.*"))
				File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
			IFeatureClass reopened = Open(copy).OpenFeatureClass("Roads");
			Assert.Equal(alrinorGeometryType.alrinorGeometryPolyline, reopened.ShapeType);
			Assert.Equal(2, reopened.GetNumberOfFeatures(null));

			var env = new EnvelopeClass();
			env.SetCoordinates(-1, -1, 5, 5);
			ISpatialQueryFilter filter = new SpatialQueryFilterClass();
			filter.Geometry = env;
			IFeatureCursor cursor = reopened.Search(filter, false);
			IFeatureObject found = cursor.NextFeature();
			Assert.Null(cursor.NextFeature());
			Assert.Equal("Main", found.GetValue(0));
			Assert.Equal(11.0, (double)found.GetValue(1), 6);
			Assert.Equal(1, found.GetValue(2));
			Assert.Equal(3, ((IPointCollection)(IPolyline)found.Shape).NumPoints);

			// beside the line but within its extent: only the envelope relation finds it
			env.SetCoordinates(0, 5, 1, 9);
			Assert.Equal(1, reopened.GetNumberOfFeatures(filter));
			filter.SpatialRelation = alrinorSpatialRelation.alrinorSpatialRelIntersects;
			Assert.Equal(0, reopened.GetNumberOfFeatures(filter));

			// object ids and the auto number go on past the deleted feature
			IFeatureObject far = AddRoad(reopened, "Next", 7, 7, 8, 8);
			Assert.Equal(4L, far.ObjId);
			Assert.Equal(4, far.GetValue(2));
		}

		[Fact]
		public void GeographicClassMeasuresOnTheEllipsoidAndProjectsInATransaction()
		{
			ISpatialReferenceFactory factory = new SpatialReferenceFactoryClass();
			var wgs = factory.CreateGeographicCoordinateSystem("WGS 1984", factory.GetDatumByType(6326));
			IProjection prj = factory.CreateProjection((int)alrinorProjectionType.alrinorUTMProjection);
			((IUTMProjection)prj).ZoneNumber = 33;
			((IUTMProjection)prj).Hemisphere = alrinorHemisphere.alrinorNorthernHemisphere;
			var utm = factory.CreateProjectedCoordinateSystem("UTM 33N", prj, (IGeographicCoordinateSystem)wgs);

			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = alrinorGeometryType.alrinorGeometryPolygon;
			geoDef.SpatialReference = wgs;
			IFields fields = new FieldsClass();
			IField area = (IField)new AutoShapeAreaFieldClass();
			area.Name = "Area";
			fields.AddField(area);
			IField perimeter = (IField)new AutoShapeLengthFieldClass();
			perimeter.Name = "Perimeter";
			fields.AddField(perimeter);
			IFeatureClass fc = Open(m_dir).CreateFeatureClass("Parcels", geoDef, fields);

			var square = new PolygonClass();
			foreach (var xy in new[] { (13.4, 52.5), (13.401, 52.5), (13.401, 52.501), (13.4, 52.501) })
			{
				var pt = new PointClass();
				pt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, xy.Item1, xy.Item2);
				((IPointCollection)square).AddPoint(pt);
			}
			IFeatureObject parcel = fc.CreateFeature();
			parcel.Shape = square;
			parcel.Save();
			Assert.Equal(7556.75, (double)parcel.GetValue(0), 0);
			Assert.Equal(358.373, (double)parcel.GetValue(1), 2);

			var dataset = (IGeoDataset)fc;
			var transaction = (ITransaction)fc;
			transaction.Start();
			dataset.Project(utm, null);
			transaction.Abort();
			Assert.Equal(13.4, dataset.Extent.LowerLeft.X, 9);
			transaction.Start();
			dataset.Project(utm, null);
			transaction.Commit();
			Assert.Equal(391390.731, dataset.Extent.LowerLeft.X, 2);
			Assert.Equal(391390.731, ((IPointCollection)(IPolygon)fc.GetFeature(1).Shape).get_Point(0).X, 2);
		}

		[Fact]
		public void TransactionAbortDropsWhatWasSavedInIt()
		{
			IFeatureClass fc = CreateRoads(Open(m_dir));
			var transaction = (ITransaction)fc;
			transaction.Start();
			AddRoad(fc, "Temp", 0, 0, 1, 1);
			Assert.Equal(1, fc.GetNumberOfFeatures(null));
			transaction.Abort();
			Assert.Equal(0, fc.GetNumberOfFeatures(null));
			Assert.Throws<COMException>(() => Open(m_dir).CreateFeatureClass("Roads", new GeometryDefinitionClass(), new FieldsClass()));
		}

		[Fact]
		public void ListDomainAcceptsItsItemsOnly()
		{
			IListDomain list = new ListDomainClass();
			list.AddItem("A", "Alpha");
			list.AddItem("B", "Beta");
			var domain = (IDomain)list;
			Assert.True(domain.Validate("A"));
			Assert.False(domain.Validate("C"));
			list.Type = alrinorListDomainType.alrinorListDomainMultiSelect;
			Assert.True(domain.Validate("A;B"));
			Assert.False(domain.Validate("A;C"));
		}

		[Fact]
		public void CadWorkspaceReadsDxfEntitiesAndRefusesDwg()
		{
			File.WriteAllText(Path.Combine(m_dir, "site.dxf"),
				"0\nSECTION\n2\nENTITIES\n0\nLINE\n8\nWalls\n10\n0\n20\n0\n11\n3\n21\n4\n0\nPOINT\n8\nPegs\n10\n5\n20\n6\n0\nENDSEC\n0\nEOF\n");
			File.WriteAllText(Path.Combine(m_dir, "site.dwg"), "AC1032");
			var factory = (IWorkspaceFactory)new AutoCADWorkspaceFactoryClass();
			var cad = (ICadWorkspace)factory.OpenWorkspace(m_dir, "site.dxf");
			ICadObjectCursor cursor = cad.Search(null, false);
			var wall = cursor.NextObject();
			Assert.Equal(5.0, ((ICurve)(IPolyline)wall.Shape).Length, 9);
			Assert.NotNull(cursor.NextObject());
			Assert.Null(cursor.NextObject());
			Assert.Throws<COMException>(() => factory.OpenWorkspace(m_dir, "site.dwg"));

			// a drawing layer saved with the project reads its drawing again
			var layer = new CadDrawingLayerClass();
			((ICadDrawingLayer)layer).Workspace = cad;
			var stm = new StreamClass();
			StmUtil.SaveObject(stm, (IPersistStream)layer);
			ulong pos;
			stm.Seek(0, 0, out pos);
			object obj;
			StmUtil.LoadObject(stm, "ALRINOR.Zeno.MapRenderEngine.dll", out obj);
			cursor = ((ICadDrawingLayer)(CadDrawingLayerClass)obj).Workspace.Search(null, false);
			Assert.NotNull(cursor.NextObject());
		}
	}
}
