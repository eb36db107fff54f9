/*
 * Renders small symbol previews onto a SkiaSharp canvas of a given pixel size. The area fills
 * share one path. Inner shrinks the canvas by half the border width, and a fill routine draws
 * clipped to that rectangle: Hatch for line patterns, Tile for repeated shapes, or a checkerboard.
 * DrawOutline strokes the rectangle's edge last. Line styles turn a 32-bit pattern into dash
 * intervals through CreateDash, and all pattern spacing derives from PATTERN_SPACING.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Draws the symbol previews (points, line patterns, fill styles and graphic objects) into a
    /// SkiaSharp canvas.
    /// </summary>
    internal static class DrawingHelper
    {
        /// <summary>
        /// The pixel distance between hatch lines, checker cells and tiled shapes; the tile shapes
        /// are sized as fractions of it.
        /// </summary>
        private const float PATTERN_SPACING = 10f;

        public static void DrawCircle(SKCanvas canvas, SKSizeI size, float fSize, float fOutlineSize, SKColor color, SKColor strokeColor)
        {
            // The diameter is fSize but no more than the shorter side. For example, fSize 30 on a
            // 20x40 canvas gives radius 10. The outline is centred on the circle's edge, so half
            // of its width lies outside the radius.
            float radius = Math.Min(fSize, Math.Min(size.Width, size.Height)) / 2f;
            using (var fill = new SKPaint { Color = color, Style = SKPaintStyle.Fill, IsAntialias = true })
                canvas.DrawCircle(size.Width / 2f, size.Height / 2f, radius, fill);
            if (fOutlineSize > 0)
                using (var stroke = new SKPaint { Color = strokeColor, Style = SKPaintStyle.Stroke, StrokeWidth = fOutlineSize, IsAntialias = true })
                    canvas.DrawCircle(size.Width / 2f, size.Height / 2f, radius, stroke);
        }

        /// <summary>
        /// Draws the image scaled into the canvas, its pixels tinted with the color.
        /// </summary>
        public static void DrawImage(SKCanvas canvas, SKSizeI size, Stream image, SKColor color, int nPadding)
        {
            if (image == null)
                return;
            // The method takes ownership of the stream and disposes it. SrcIn with the color
            // replaces every pixel's color and keeps its alpha, so the image acts as a one-color
            // mask.
            using (image)
            using (SKBitmap bitmap = SKBitmap.Decode(image))
            using (var paint = new SKPaint { ColorFilter = SKColorFilter.CreateBlendMode(color, SKBlendMode.SrcIn), IsAntialias = true })
            {
                // An undecodable stream gives a null bitmap, and then nothing is drawn. Otherwise
                // the image is stretched into the canvas minus nPadding on each side, without
                // keeping its aspect ratio.
                if (bitmap != null)
                    canvas.DrawBitmap(bitmap, new SKRect(nPadding, nPadding, size.Width - nPadding, size.Height - nPadding), paint);
            }
        }

        /// <summary>
        /// A horizontal line through the middle: the outline first, then the line dashed by the
        /// 32-bit pattern (each bit one unit of the line width, set bits drawn).
        /// </summary>
        public static void DrawLinePattern(SKCanvas canvas, int nPattern, SKSizeI size, float fSize, float fStrokeSize, SKColor color, SKColor strokeColor)
        {
            float y = size.Height / 2f;
            // The dash unit is the line width, at least 1 pixel, so the pattern scales with
            // thicker lines.
            SKPathEffect dash = CreateDash(nPattern, Math.Max(fSize, 1f));
            // The outline is drawn first, under the line, and only when it is wider than the line.
            // Both use the same dash, so the outline follows the gaps.
            if (fStrokeSize > fSize)
                using (var stroke = new SKPaint { Color = strokeColor, Style = SKPaintStyle.Stroke, StrokeWidth = fStrokeSize, PathEffect = dash, IsAntialias = true })
                    canvas.DrawLine(0, y, size.Width, y, stroke);
            using (var line = new SKPaint { Color = color, Style = SKPaintStyle.Stroke, StrokeWidth = fSize, PathEffect = dash, IsAntialias = true })
                canvas.DrawLine(0, y, size.Width, y, line);
        }

        public static void DrawPolygon(SKCanvas canvas, SKSizeI size, int nBorderSize, SKColor fillColor, SKColor outlineColor)
        {
            SKRect rect = Inner(size, nBorderSize);
            using (var fill = new SKPaint { Color = fillColor, Style = SKPaintStyle.Fill })
                canvas.DrawRect(rect, fill);
            DrawOutline(canvas, rect, nBorderSize, outlineColor);
        }

        public static void DrawPathEffectChess(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            SKRect rect = Inner(size, nBorderSize);
            using (var fill = new SKPaint { Color = fillColor, Style = SKPaintStyle.Fill })
            {
                canvas.Save();
                canvas.ClipRect(rect);
                // Cells are PATTERN_SPACING wide, and i and j count columns and rows. A cell is
                // filled when i + j is even, so cells (0,0), (1,1) and (0,2) are filled and (1,0)
                // stays open.
                for (float x = rect.Left, i = 0; x < rect.Right; x += PATTERN_SPACING, i++)
                    for (float y = rect.Top, j = 0; y < rect.Bottom; y += PATTERN_SPACING, j++)
                        if ((i + j) % 2 == 0)
                            canvas.DrawRect(x, y, PATTERN_SPACING, PATTERN_SPACING, fill);
                canvas.Restore();
            }
            DrawOutline(canvas, rect, nBorderSize, outlineColor);
        }

        public static void DrawPathEffectGrid(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            SKRect rect = Inner(size, nBorderSize);
            Hatch(canvas, rect, fillColor, 0, false);
            Hatch(canvas, rect, fillColor, 90, false);
            DrawOutline(canvas, rect, nBorderSize, outlineColor);
        }

        /// <summary>
        /// The area filled, the grid lines left open.
        /// </summary>
        public static void DrawPathEffectGridInverted(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            SKRect rect = Inner(size, nBorderSize);
            using (var fill = new SKPaint { Color = fillColor, Style = SKPaintStyle.Fill })
                canvas.DrawRect(rect, fill);
            // BlendMode Clear erases the pixels under the grid lines, leaving them transparent
            // rather than painting a color.
            Hatch(canvas, rect, SKColors.Transparent, 0, false, SKBlendMode.Clear);
            Hatch(canvas, rect, SKColors.Transparent, 90, false, SKBlendMode.Clear);
            DrawOutline(canvas, rect, nBorderSize, outlineColor);
        }

        public static void DrawPathEffectCircles(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            var path = new SKPath();
            // Tile shapes are built around the origin because Tile translates to each cell centre.
            // This circle has a radius of PATTERN_SPACING / 4, that is 2.5.
            path.AddCircle(0, 0, PATTERN_SPACING / 4f);
            Tile(canvas, size, fillColor, nBorderSize, outlineColor, path);
        }

        public static void DrawPathEffectTriangles(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            var path = new SKPath();
            // The vertices lie a third of PATTERN_SPACING from the origin, so the triangle spans
            // about 6.7 px inside each 10 px cell.
            path.MoveTo(0, -PATTERN_SPACING / 3f);
            path.LineTo(PATTERN_SPACING / 3f, PATTERN_SPACING / 3f);
            path.LineTo(-PATTERN_SPACING / 3f, PATTERN_SPACING / 3f);
            path.Close();
            Tile(canvas, size, fillColor, nBorderSize, outlineColor, path);
        }

        public static void DrawPathEffectDiamonds(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            var path = new SKPath();
            path.MoveTo(0, -PATTERN_SPACING / 3f);
            path.LineTo(PATTERN_SPACING / 3f, 0);
            path.LineTo(0, PATTERN_SPACING / 3f);
            path.LineTo(-PATTERN_SPACING / 3f, 0);
            path.Close();
            Tile(canvas, size, fillColor, nBorderSize, outlineColor, path);
        }

        public static void DrawPathEffectHorizontalLines(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, 0, false);
        }

        public static void DrawPathEffectHorizontalLinesDashed(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, 0, true);
        }

        public static void DrawPathEffectVerticalLines(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, 90, false);
        }

        public static void DrawPathEffectVerticalLinesDashed(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, 90, true);
        }

        public static void DrawPathEffectLinesUp(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            // SkiaSharp rotates clockwise on screen, so -45 gives lines rising to the right and 45
            // gives lines falling to the right.
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, -45, false);
        }

        public static void DrawPathEffectLinesUpDashed(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, -45, true);
        }

        public static void DrawPathEffectLinesDown(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, 45, false);
        }

        public static void DrawPathEffectLinesDownDashed(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor)
        {
            HatchedArea(canvas, size, fillColor, nBorderSize, outlineColor, 45, true);
        }

        public static void DrawGraphicSymbol(SKCanvas canvas, SKColor color, SKPoint[] points, SKPointMode mode, SKColor? strokeColor)
        {
            // With round caps and a width of 8, each point is drawn as a dot 8 pixels across. In
            // Lines or Polygon mode, the same paint draws the connecting strokes.
            using (var paint = new SKPaint { Color = color, StrokeWidth = 8, StrokeCap = SKStrokeCap.Round, IsAntialias = true })
                canvas.DrawPoints(mode, points, paint);
            // When a stroke color is given, each point also gets a 1 px ring of radius 4, which
            // traces the edge of its dot.
            if (strokeColor.HasValue)
                using (var stroke = new SKPaint { Color = strokeColor.Value, Style = SKPaintStyle.Stroke, StrokeWidth = 1, IsAntialias = true })
                    foreach (SKPoint pt in points)
                        canvas.DrawCircle(pt, 4, stroke);
        }

        public static void DrawGraphicSymbolLine(SKCanvas canvas, SKColor color, SKPoint[] points, int nPattern)
        {
            // Polygon mode joins consecutive points into an open polyline. The dash unit 2 equals
            // the stroke width.
            using (var paint = new SKPaint { Color = color, Style = SKPaintStyle.Stroke, StrokeWidth = 2, PathEffect = CreateDash(nPattern, 2), IsAntialias = true })
                canvas.DrawPoints(SKPointMode.Polygon, points, paint);
        }

        private static SKRect Inner(SKSizeI size, int nBorderSize)
        {
            // The border stroke is centred on the rectangle's edge, so insetting by half its width
            // keeps it inside the canvas. For example, a border of 4 on a 40x40 canvas gives the
            // rectangle 2..38, and the stroke covers 0..40.
            float inset = nBorderSize / 2f;
            return new SKRect(inset, inset, size.Width - inset, size.Height - inset);
        }

        private static void DrawOutline(SKCanvas canvas, SKRect rect, int nBorderSize, SKColor outlineColor)
        {
            // A border of 0 or less draws no outline.
            if (nBorderSize <= 0)
                return;
            using (var stroke = new SKPaint { Color = outlineColor, Style = SKPaintStyle.Stroke, StrokeWidth = nBorderSize })
                canvas.DrawRect(rect, stroke);
        }

        private static void HatchedArea(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor, float fAngle, bool bDashed)
        {
            SKRect rect = Inner(size, nBorderSize);
            Hatch(canvas, rect, fillColor, fAngle, bDashed);
            DrawOutline(canvas, rect, nBorderSize, outlineColor);
        }

        /// <summary>
        /// Parallel lines PATTERN_SPACING apart at the angle (degrees from horizontal), clipped to
        /// the rectangle.
        /// </summary>
        private static void Hatch(SKCanvas canvas, SKRect rect, SKColor color, float fAngle, bool bDashed, SKBlendMode mode = SKBlendMode.SrcOver)
        {
            using (var paint = new SKPaint { Color = color, Style = SKPaintStyle.Stroke, StrokeWidth = 2, BlendMode = mode, IsAntialias = true,
                PathEffect = bDashed ? SKPathEffect.CreateDash(new float[] { 6, 4 }, 0) : null })
            {
                canvas.Save();
                canvas.ClipRect(rect);
                // The rotation happens after clipping and about the rectangle's centre, so the
                // clip stays axis-aligned while the lines turn.
                canvas.RotateDegrees(fAngle, rect.MidX, rect.MidY);
                // Width plus height is at least the diagonal, so lines reaching that far on each
                // side of the centre still cover the rectangle after any rotation. For example, a
                // 40x20 rectangle gives a reach of 60 and 13 lines at offsets -60 to 60.
                float reach = rect.Width + rect.Height;
                for (float d = -reach; d <= reach; d += PATTERN_SPACING)
                    canvas.DrawLine(rect.MidX - reach, rect.MidY + d, rect.MidX + reach, rect.MidY + d, paint);
                canvas.Restore();
            }
        }

        /// <summary>
        /// The path repeated every PATTERN_SPACING across the rectangle.
        /// </summary>
        private static void Tile(SKCanvas canvas, SKSizeI size, SKColor fillColor, int nBorderSize, SKColor outlineColor, SKPath path)
        {
            SKRect rect = Inner(size, nBorderSize);
            // Tile disposes the path it is given, so each caller passes a fresh one.
            using (path)
            using (var paint = new SKPaint { Color = fillColor, Style = SKPaintStyle.Fill, IsAntialias = true })
            {
                canvas.Save();
                canvas.ClipRect(rect);
                // Cell centres start half a spacing in, for example at left + 5, left + 15 and so
                // on for a spacing of 10. Save, Translate and Restore move the origin-centred path
                // to each centre.
                for (float x = rect.Left + PATTERN_SPACING / 2f; x < rect.Right; x += PATTERN_SPACING)
                    for (float y = rect.Top + PATTERN_SPACING / 2f; y < rect.Bottom; y += PATTERN_SPACING)
                    {
                        canvas.Save();
                        canvas.Translate(x, y);
                        canvas.DrawPath(path, paint);
                        canvas.Restore();
                    }
                canvas.Restore();
            }
            DrawOutline(canvas, rect, nBorderSize, outlineColor);
        }

        /// <summary>
        /// Dash intervals from a 32-bit pattern: runs of set bits are drawn, runs of clear bits
        /// left open, each bit one unit long; a pattern with every bit set (or none) is solid.
        /// </summary>
        private static SKPathEffect CreateDash(int nPattern, float fUnit)
        {
            uint bits = unchecked((uint)nPattern);
            // Both the all-clear and the all-set pattern return null, which leaves the paint
            // without a dash, so the line is solid.
            if (bits == 0 || bits == uint.MaxValue)
                return null;
            var intervals = new List<float>();
            bool bOn = (bits & 0x80000000) != 0;
            int nRun = 0;
            // Bits are read from the most significant down, and a run closes each time the bit
            // flips. For example, 0xFF00FF00 with a unit of 1 gives runs of 8, 8, 8 and 8.
            for (int i = 31; i >= 0; i--)
            {
                bool bit = ((bits >> i) & 1) != 0;
                if (bit != bOn)
                {
                    intervals.Add(nRun * fUnit);
                    bOn = bit;
                    nRun = 0;
                }
                nRun++;
            }
            intervals.Add(nRun * fUnit);
            // Dash arrays start with a drawn interval, so a pattern starting with clear bits gets
            // a leading zero-length dash. An odd count gets a trailing zero gap. For example,
            // 0x0000FFFF gives 0, 16, 16, 0.
            if ((bits & 0x80000000) == 0)
                intervals.Insert(0, 0);
            if (intervals.Count % 2 == 1)
                intervals.Add(0);
            return SKPathEffect.CreateDash(intervals.ToArray(), 0);
        }
    }
}
