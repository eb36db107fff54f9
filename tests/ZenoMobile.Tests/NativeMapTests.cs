using System;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.MapRenderEngine;
using ALRINOR.Zeno.SpatialReferences;
using Xunit;

namespace ZenoMobile.Tests
{
	public class NativeMapTests
	{
		[Fact]
		public void LayerWithItsSymbolReloadsThroughStmUtil()
		{
			IRgbColor color = new RgbColorClass();
			color.SetARGB(255, 200, 30, 10);
			var symbol = new SimplePointSymbolClass();
			symbol.Size = 12;
			symbol.Color = color;
			var layer = new ShapefileLayerClass();
			((ILayer)layer).Name = "Trees";
			((IFeatureLayer)layer).Symbol = (ISymbol)symbol;

			var stm = new StreamClass();
			StmUtil.SaveObject(stm, (IPersistStream)layer);
			ulong pos;
			stm.Seek(0, 0, out pos);
			object obj;
			StmUtil.LoadObject(stm, "ALRINOR.Zeno.MapRenderEngine.dll", out obj);

			var loaded = (ShapefileLayerClass)obj;
			Assert.Equal("Trees", ((ILayer)loaded).Name);
			var loadedSymbol = (ISimplePointSymbol)((IFeatureLayer)loaded).Symbol;
			Assert.Equal(12.0, loadedSymbol.Size);
			Assert.Equal(unchecked((int)0xFFC81E0A), loadedSymbol.Color.ARGB);
		}

		[Fact]
		public void MapPointUnderTheFingerStaysThereWhenZoomingAndRotating()
		{
			var display = (IMapDisplay)(IMapRenderEngine)new MapRenderEngineClass();
			display.SetDeviceFrame(new RECT(0, 0, 800, 600));
			var centre = new PointClass();
			centre.SetCoordinates(alrinorPointType.alrinorPointTypeProjected, 1000, 2000);
			display.SetPositionEx(centre, 10000, 0);

			var finger = new double[] { 100, 150 };
			var under = display.ToMapPoint(100, 150);
			display.Zoom(finger, 2);
			display.Rotate(finger, 0.5);
			Assert.Equal(5000.0, display.Scale, 9);
			int x, y;
			display.FromMapPoint(under, out x, out y);
			Assert.Equal(100, x);
			Assert.Equal(150, y);

			// the scroll distance (previous minus current finger position) moves the point under the finger with it
			display.Pan(new double[] { 30, -20 });
			display.FromMapPoint(under, out x, out y);
			Assert.Equal(70, x);
			Assert.Equal(170, y);
		}
	}
}
