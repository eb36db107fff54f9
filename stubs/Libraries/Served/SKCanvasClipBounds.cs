// Stands in for SKCanvas.ClipBounds of SkiaSharp 1.5x, which the served SkiaSharp 2.88 calls LocalClipBounds.
namespace SkiaSharp
{
	public static class SKCanvasClipBounds
	{
		extension(SKCanvas canvas)
		{
			public SKRect ClipBounds
			{
				get { return canvas.LocalClipBounds; }
			}
		}
	}
}
