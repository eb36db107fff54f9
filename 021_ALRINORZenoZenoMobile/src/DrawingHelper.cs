using System.IO;
using SkiaSharp;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// Draws the symbol previews (points, line patterns, fill styles and graphic symbols) onto a SkiaSharp canvas.
	/// </summary>
	public static class DrawingHelper
	{
		/// <summary>
		/// A filled circle of diameter size, with an outline of outlineSize, in the middle of the canvas.
		/// </summary>
		public static void DrawCircle(SKCanvas canvas, SKSizeI canvasSize, float size, float outlineSize, SKColor color, SKColor strokeColor)
		{
			float cx = canvasSize.Width / 2f, cy = canvasSize.Height / 2f;
			using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = color })
				canvas.DrawCircle(cx, cy, size / 2f, paint);
			if (outlineSize <= 0)
				return;
			using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = outlineSize, Color = strokeColor })
				canvas.DrawCircle(cx, cy, size / 2f, paint);
		}

		/// <summary>
		/// The image from the stream, scaled to the canvas and tinted with the color; margin leaves a border free.
		/// </summary>
		public static void DrawImage(SKCanvas canvas, SKSizeI canvasSize, Stream image, SKColor color, int margin)
		{
			if (image == null)
				return;
			using (image)
			using (var bitmap = SKBitmap.Decode(image))
			using (var paint = new SKPaint { IsAntialias = true, ColorFilter = SKColorFilter.CreateBlendMode(color, SKBlendMode.SrcIn) })
			{
				if (bitmap == null)
					return;
				canvas.DrawBitmap(bitmap, new SKRect(margin, margin, canvasSize.Width - margin, canvasSize.Height - margin), paint);
			}
		}

		/// <summary>
		/// A horizontal line across the canvas in the pattern, over an outline line of width strokeSize.
		/// </summary>
		public static void DrawLinePattern(SKCanvas canvas, int pattern, SKSizeI canvasSize, float size, float strokeSize, SKColor color, SKColor strokeColor)
		{
			float y = canvasSize.Height / 2f;
			if (strokeSize > size)
			{
				using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = strokeSize, Color = strokeColor, PathEffect = CreateDashEffect(pattern, strokeSize) })
					canvas.DrawLine(0, y, canvasSize.Width, y, paint);
			}
			using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = size, Color = color, PathEffect = CreateDashEffect(pattern, size) })
				canvas.DrawLine(0, y, canvasSize.Width, y, paint);
		}

		/// <summary>
		/// A filled rectangle over the canvas with an outline of borderSize.
		/// </summary>
		public static void DrawPolygon(SKCanvas canvas, SKSizeI canvasSize, int borderSize, SKColor fillColor, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, null);
		}

		public static void DrawPathEffectChess(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			var cell = SKPath.ParseSvgPathData("M0,0 L5,0 L5,5 L0,5 Z M5,5 L10,5 L10,10 L5,10 Z");
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, SKPathEffect.Create2DPath(SKMatrix.CreateScale(10, 10), cell));
		}

		public static void DrawPathEffectGridInverted(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			var cell = SKPath.ParseSvgPathData("M1,1 L9,1 L9,9 L1,9 Z");
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, SKPathEffect.Create2DPath(SKMatrix.CreateScale(10, 10), cell));
		}

		public static void DrawPathEffectGrid(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			var lines = SKPathEffect.Create2DLine(1, SKMatrix.CreateScale(10, 10));
			var columns = SKPathEffect.Create2DLine(1, SKMatrix.CreateScale(10, 10).PostConcat(SKMatrix.CreateRotationDegrees(90)));
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, SKPathEffect.CreateSum(lines, columns));
		}

		public static void DrawPathEffectCircles(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			var cell = new SKPath();
			cell.AddCircle(0, 0, 3);
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, SKPathEffect.Create2DPath(SKMatrix.CreateScale(10, 10), cell));
		}

		public static void DrawPathEffectTriangles(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			var cell = SKPath.ParseSvgPathData("M0,3 L3,-3 L-3,-3 Z");
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, SKPathEffect.Create2DPath(SKMatrix.CreateScale(10, 10), cell));
		}

		public static void DrawPathEffectDiamonds(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			var cell = SKPath.ParseSvgPathData("M0,-3 L3,0 L0,3 L-3,0 Z");
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, SKPathEffect.Create2DPath(SKMatrix.CreateScale(10, 10), cell));
		}

		public static void DrawPathEffectHorizontalLines(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(0, false));
		}

		public static void DrawPathEffectHorizontalLinesDashed(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(0, true));
		}

		public static void DrawPathEffectVerticalLines(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(90, false));
		}

		public static void DrawPathEffectVerticalLinesDashed(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(90, true));
		}

		public static void DrawPathEffectLinesUp(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(-45, false));
		}

		public static void DrawPathEffectLinesUpDashed(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(-45, true));
		}

		public static void DrawPathEffectLinesDown(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(45, false));
		}

		public static void DrawPathEffectLinesDownDashed(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor)
		{
			DrawPattern(canvas, canvasSize, fillColor, borderSize, outlineColor, Hatch(45, true));
		}

		/// <summary>
		/// The points of a graphic symbol in the given mode; an outline color draws a ring around each point.
		/// </summary>
		public static void DrawGraphicSymbol(SKCanvas canvas, SKColor color, SKPoint[] points, SKPointMode mode, SKColor? strokeColor)
		{
			using (var paint = new SKPaint { IsAntialias = true, Color = color, StrokeWidth = 6, StrokeCap = SKStrokeCap.Round })
				canvas.DrawPoints(mode, points, paint);
			if (strokeColor == null)
				return;
			using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, Color = strokeColor.Value, StrokeWidth = 1 })
				foreach (var pt in points)
					canvas.DrawCircle(pt, 3, paint);
		}

		/// <summary>
		/// The points of a graphic symbol joined by a line in the pattern.
		/// </summary>
		public static void DrawGraphicSymbolLine(SKCanvas canvas, SKColor color, SKPoint[] points, int pattern)
		{
			if (points.Length < 2)
				return;
			using (var path = new SKPath())
			using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, Color = color, StrokeWidth = 2, PathEffect = CreateDashEffect(pattern, 2) })
			{
				path.AddPoly(points, false);
				canvas.DrawPath(path, paint);
			}
		}

		/// <summary>
		/// 0 or less is solid; 1 dashed, 2 dotted, 3 dash-dot, 4 dash-dot-dot, scaled with the line width.
		/// </summary>
		private static SKPathEffect CreateDashEffect(int pattern, float width)
		{
			float w = width < 1 ? 1 : width;
			switch (pattern)
			{
				case 1:
					return SKPathEffect.CreateDash(new[] { 4 * w, 2 * w }, 0);
				case 2:
					return SKPathEffect.CreateDash(new[] { w, w }, 0);
				case 3:
					return SKPathEffect.CreateDash(new[] { 4 * w, w, w, w }, 0);
				case 4:
					return SKPathEffect.CreateDash(new[] { 4 * w, w, w, w, w, w }, 0);
				default:
					return null;
			}
		}

		private static SKPathEffect Hatch(float degrees, bool dashed)
		{
			var lines = SKPathEffect.Create2DLine(1, SKMatrix.CreateScale(8, 8).PostConcat(SKMatrix.CreateRotationDegrees(degrees)));
			return dashed ? SKPathEffect.CreateCompose(SKPathEffect.CreateDash(new[] { 4f, 3f }, 0), lines) : lines;
		}

		/// <summary>
		/// Fills the canvas with the color, through the pattern's path effect when there is one, and draws the outline.
		/// </summary>
		private static void DrawPattern(SKCanvas canvas, SKSizeI canvasSize, SKColor fillColor, int borderSize, SKColor outlineColor, SKPathEffect pattern)
		{
			var rect = new SKRect(borderSize / 2f, borderSize / 2f, canvasSize.Width - borderSize / 2f, canvasSize.Height - borderSize / 2f);
			using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = fillColor, PathEffect = pattern })
			{
				canvas.Save();
				canvas.ClipRect(rect);
				canvas.DrawRect(rect, paint);
				canvas.Restore();
			}
			if (borderSize <= 0)
				return;
			using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = borderSize, Color = outlineColor })
				canvas.DrawRect(rect, paint);
		}
	}
}
