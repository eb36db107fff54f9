/*
 * Draws map symbols as Android bitmaps and caches each result twice, keyed by the symbol object
 * and by a composed string ID. GetImage chooses a route from the interfaces the symbol implements.
 * Image symbols are decoded from their file; monochrome ones are redrawn from an embedded resource
 * in their colour. Fill, line, point and graphic symbols are painted by SkiaSharp through
 * DrawingHelper straight into the pixels of a new Android bitmap. GetImageName and InvalidateImage
 * work back from a bitmap to its string key, GetImage(string) reads that key, and Clear recycles
 * bitmaps and empties both caches.
 */
using Android.Content.Res;
using Android.Graphics;
using log4net;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Geometry;
using Android.Widget;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// This class holds symbol extensions (convert Zeno symbol to Android). 
    /// </summary>
    public static class SymbolExtensions
    {
        #region Member
        /// <summary>
        /// Bitmap cache keyed by symbol. GetImage returns an entry from it directly unless redraw
        /// is requested, and Clear recycles its values.
        /// </summary>
        private static Dictionary<ISymbol, Android.Graphics.Bitmap> m_dictSymbol2Bmp = new Dictionary<ISymbol, Android.Graphics.Bitmap>();
        /// <summary>
        /// Second view of the same bitmaps keyed by a composed string ID, so a bitmap can be found
        /// by name. Clear() empties it together with the symbol-keyed cache.
        /// </summary>
        private static Dictionary<string, Android.Graphics.Bitmap> m_dictString2Bmp = new Dictionary<string, Android.Graphics.Bitmap>();
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Maps a point-symbol PNG file name to its Android drawable resource ID.
        /// </summary>
        public static Dictionary<string, int> PointSymbolResourceList = new Dictionary<string, int>()
        {
            {"PointSymTarget.png", Resource.Drawable.PointSymTarget },
            {"PointSymRombo.png", Resource.Drawable.PointSymRombo },
            {"PointSymSquare.png", Resource.Drawable.PointSymSquare },
            {"PointSymTriangle.png", Resource.Drawable.PointSymTriangle },
            {"PointSymPlus.png", Resource.Drawable.PointSymPlus },
            {"PointSymCross.png", Resource.Drawable.PointSymCross }
        };
        #endregion
        #region Method
        /// <summary>
        /// Get the image name
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="redraw"></param>
        /// <returns></returns>
        public static string GetImageName(this ISymbol symbol, bool redraw = false)
        {
            try
            {
                // Gets or builds the symbol's bitmap, then scans the string cache for the first
                // key holding that same bitmap. The result is null when no key holds it and empty
                // when an exception occurs. For a plain image symbol the key is "symbol:" followed
                // by its image path, stored before GetImage returns early.
                var img = symbol.GetImage(redraw);
                var key = m_dictString2Bmp.Keys.FirstOrDefault(k => m_dictString2Bmp[k] == img);
                return key;
            }
            catch (Exception exc)
            {
                log.Error(null, exc);
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds and caches the bitmap first if the symbol has none. It removes only the first
        /// string key holding that bitmap; the symbol-keyed entry stays, so GetImage keeps
        /// returning the same bitmap, which is not recycled.
        /// </summary>
        public static void InvalidateImage(this ISymbol symbol)
        {
            var img = symbol.GetImage(false);
            var key = m_dictString2Bmp.Keys.FirstOrDefault(k => m_dictString2Bmp[k] == img);
            if (key != null)
            {
                m_dictString2Bmp.Remove(key);
            }
        }

        /// <summary>
        /// Generates Bitmap from ISymbol.
        /// </summary>
        /// <param name="symbol"></param> 
        /// <param name="redraw">if image should be redraw (no cache)</param>
        /// <returns></returns>
        public static Android.Graphics.Bitmap GetImage(this ISymbol symbol, bool redraw = false)
        {
            // Holds the cached bitmap so the redraw paths below can reuse it instead of
            // allocating.
            Android.Graphics.Bitmap bmp = null;

            // On a hit without redraw the cached bitmap is returned at once. With redraw it stays
            // in bmp and the drawing continues.
            if (m_dictSymbol2Bmp.ContainsKey(symbol))
            {
                bmp = m_dictSymbol2Bmp[symbol];

                if (!redraw)
                    return bmp;
            }

            // Forty units scaled by screen density and truncated; density 2.0 gives an 80 x 80
            // pixel bitmap. Used for the blank canvas and for circle points.
            int w = (int)(40 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
            int h = (int)(40 * Android.Content.Res.Resources.System.DisplayMetrics.Density);

            // Each matching symbol interface appends a segment, e.g. "symbol:point:<ARGB>:<outline
            // ARGB>:<size>:<outline size>". A symbol matching several interfaces gets a joined ID,
            // and the last match's bitmap wins.
            string strCacheID = "symbol";

            try
            {
                // A null result sends the symbol to the canvas-drawn branches below.
                IImageSymbol imgSymbol = cast<IImageSymbol>.obj(symbol);

                if (imgSymbol != null)
                {
                    // image symbols are expensive (scaling to original size), so we always reuse them
                    if (bmp == null)
                    {
                        // Runs only when nothing is cached, so a redraw of an image symbol reuses
                        // the bitmap decoded earlier.
                        bmp = Android.Graphics.BitmapFactory.DecodeFile(imgSymbol.Image);
                        m_dictSymbol2Bmp[symbol] = bmp;
                        m_dictString2Bmp[$"symbol:{imgSymbol.Image}"] = bmp;
                    }

                    var monoImgSymbol = cast<IMonochromeImageSymbol>.obj(symbol);
                    if (monoImgSymbol != null)
                    {
                        // The monochrome rendering replaces the decoded bitmap in the symbol
                        // cache. The "symbol:path" key still points at the decoded one.
                        strCacheID += $":point:{monoImgSymbol.Color.ARGB}:{monoImgSymbol.Image}:{monoImgSymbol.Scale}";
                        // The resource name is the image path cut at its first underscore, plus
                        // ".png", reduced to a file name. For example, "icons/PointSymRombo_a"
                        // gives "PointSymRombo.png". With no underscore IndexOf returns -1 and
                        // Remove throws. The catch below then stores the decoded bitmap under the
                        // plain ID "symbol".
                        var removeIndex = monoImgSymbol.Image.IndexOf("_");
                        var resrourceImage = System.IO.Path.GetFileName(monoImgSymbol.Image.Remove(removeIndex, monoImgSymbol.Image.Length - removeIndex) + ".png");
                        bmp = GetPointBitmapFromResource(resrourceImage, monoImgSymbol.Color);
                        m_dictSymbol2Bmp[symbol] = bmp;
                        m_dictString2Bmp[strCacheID] = bmp;
                    }
                    // Image symbols return here and skip the shared store at the end.
                    return bmp;
                }

                // all other symbols are a canvas, which we need to clear before we reuse it.
                if (bmp == null)
                {
                    // On redraw the cached bitmap is reused and cleared to transparent. If no
                    // interface below matches, this blank bitmap is what gets cached and returned.
                    bmp = Android.Graphics.Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
                }
                global::Android.Graphics.Canvas canvas = new global::Android.Graphics.Canvas(bmp);
                canvas.DrawColor(global::Android.Graphics.Color.Transparent, global::Android.Graphics.PorterDuff.Mode.Clear);

                ISimpleFillSymbol simpleFillSymbol = cast<ISimpleFillSymbol>.obj(symbol);

                if (simpleFillSymbol != null)
                {
                    // Each branch below replaces bmp with a newly drawn bitmap rather than drawing
                    // on the cleared canvas.
                    strCacheID += $":fill:{simpleFillSymbol.Color.ARGB}:{simpleFillSymbol.OutlineColor.ARGB}:{simpleFillSymbol.OutlineWidth}";
                    bmp = GetBitmapFromRectangleResource(simpleFillSymbol.Style, simpleFillSymbol.Color, simpleFillSymbol.OutlineColor, (int)simpleFillSymbol.OutlineWidth);
                }

                ISimpleLineSymbol simpleLineSymbol = cast<ISimpleLineSymbol>.obj(symbol);
                if (simpleLineSymbol != null)
                {
                    // Line symbols get a wider 64-unit image so the pattern has room.
                    strCacheID += $":line:{simpleLineSymbol.Color.ARGB}:{simpleLineSymbol.OutlineColor.ARGB}:{simpleLineSymbol.Width}:{simpleLineSymbol.OutlineWidth}";
                    bmp = GetBitmapFromLinePattern(simpleLineSymbol.Pattern, simpleLineSymbol.Color, simpleLineSymbol.OutlineColor, simpleLineSymbol.Width, simpleLineSymbol.OutlineWidth);
                }

                ISimplePointSymbol simplePointSymbol = cast<ISimplePointSymbol>.obj(symbol);
                if (simplePointSymbol != null)
                {
                    // Circles use the same density-scaled w x h as the blank canvas.
                    strCacheID += $":point:{simplePointSymbol.Color.ARGB}:{simplePointSymbol.OutlineColor.ARGB}:{simplePointSymbol.Size}:{simplePointSymbol.OutlineSize}";
                    bmp = GetCircleBitmap(w, h, simplePointSymbol.Color, simplePointSymbol.OutlineColor, (float)simplePointSymbol.Size, (float)simplePointSymbol.OutlineSize);
                }

                IGraphicSymbol grpSymbol = cast<IGraphicSymbol>.obj(symbol);
                if (grpSymbol != null)
                {
                    // Keyed by name only, so graphic symbols sharing a name share a string entry.
                    strCacheID += $":grpSym:{grpSymbol.Name}";
                    bmp = GetBitmapFromGraphicObject(grpSymbol);
                }
            }
            catch (Exception exc)
            {
                // After an error, whatever bmp holds at that point is cached under the ID built so
                // far. It may be null, blank or an earlier branch's result.
                log.Error(exc);
            }
            // Stores in both caches. Two symbols with equal colours and sizes build the same ID,
            // so the later bitmap replaces the earlier under that key while each keeps its own
            // symbol entry.
            m_dictSymbol2Bmp[symbol] = bmp;
            m_dictString2Bmp[strCacheID] = bmp;
            return bmp;
        }

        /// <summary>
        /// Draws a filled and outlined circle centred in a new transparent bitmap of the given
        /// size.
        /// </summary>
        public static Android.Graphics.Bitmap GetCircleBitmap(int nWidth, int nHeight, _IColor color, _IColor strokeColor, float size, float outlineSize)
        {
            Android.Graphics.Bitmap circleBitmap = Android.Graphics.Bitmap.CreateBitmap(nWidth, nHeight, Bitmap.Config.Argb8888);

            // SkiaSharp draws directly into the bitmap's locked pixel buffer. The row stride
            // nWidth * 4 matches 4-byte ARGB_8888 pixels, which Android stores in R, G, B, A byte
            // order, hence Rgba8888. The surface is disposed before UnlockPixels returns the
            // pixels to Android.
            using (var surface = SKSurface.Create(nWidth, nHeight, SKColorType.Rgba8888, SKAlphaType.Premul, circleBitmap.LockPixels(), nWidth * 4))
            {
                DrawingHelper.DrawCircle(surface.Canvas, new SKSizeI(nWidth, nHeight), size, outlineSize, new SKColor(color.Red, color.Green, color.Blue, color.Alpha), new SKColor(strokeColor.Red, strokeColor.Green, strokeColor.Blue, strokeColor.Alpha));
            }

            circleBitmap.UnlockPixels();
            return circleBitmap;
        }

        public static Android.Graphics.Bitmap GetPointBitmapFromResource(string embedderResourceFileName, IColor color)
        {
            Android.Graphics.Bitmap circleBitmap;

            int nWidth = 0, nHeight = 0;
            // Square bitmap whose side is PxToDp(75).
            nWidth = nHeight = AppUtilities.PxToDp(75);

            circleBitmap = Android.Graphics.Bitmap.CreateBitmap(nWidth, nHeight, Bitmap.Config.Argb8888);

            using (var surface = SKSurface.Create(nWidth, nHeight, SKColorType.Rgba8888, SKAlphaType.Premul, circleBitmap.LockPixels(), nWidth * 4))
            {
                SKCanvas canvas = surface.Canvas;

                // The embedded image is loaded by file name and drawn tinted with the given
                // colour.
                DrawingHelper.DrawImage(canvas, new SKSizeI(nWidth, nHeight), EmbeddedResource.Load(embedderResourceFileName), new SKColor(color.Red, color.Green, color.Blue, color.Alpha), 0);
            }

            circleBitmap.UnlockPixels();
            return circleBitmap;
        }

        public static Android.Graphics.Bitmap GetBitmapFromLinePattern(this int pattern, IColor color, IColor strokeColor, double size, double strokeSize)
        {
            // 64 x 40 units scaled by density; density 3 gives 192 x 120 pixels.
            int nWidth = (int)(64 * Resources.System.DisplayMetrics.Density);
            int nHeight = (int)(40 * Resources.System.DisplayMetrics.Density);

            Android.Graphics.Bitmap bitmap = Android.Graphics.Bitmap.CreateBitmap(nWidth, nHeight, Bitmap.Config.Argb8888);

            using (var surface = SKSurface.Create(nWidth, nHeight, SKColorType.Rgba8888, SKAlphaType.Premul, bitmap.LockPixels(), nWidth * 4))
            {
                SKCanvas canvas = surface.Canvas;

                // When the outline is exactly one wider than the line, it is widened by one more.
                // For example, size 2 and outline 3 draw with outline 4.
                if (strokeSize - size == 1)
                {
                    strokeSize += 1;
                }

                DrawingHelper.DrawLinePattern(canvas, pattern, new SKSizeI(nWidth, nHeight), (float)size, (float)strokeSize, new SKColor(color.Red, color.Green, color.Blue, color.Alpha), new SKColor(strokeColor.Red, strokeColor.Green, strokeColor.Blue, strokeColor.Alpha));
            }

            bitmap.UnlockPixels();
            return bitmap;
        }

        public static Android.Graphics.Bitmap GetBitmapFromRectangleResource(this alrinorFillSymbolStyle style, IColor color, IColor strokeColor, int borderSize)
        {
            // 80 x 60 dp converted to pixels. Styles missing from the switch leave the new bitmap
            // fully transparent.
            int nWidth = AppUtilities.DpToPx(80);
            int nHeight = AppUtilities.DpToPx(60);

            Android.Graphics.Bitmap bitmap = Android.Graphics.Bitmap.CreateBitmap(nWidth, nHeight, Bitmap.Config.Argb8888);

            using (var surface = SKSurface.Create(nWidth, nHeight, SKColorType.Rgba8888, SKAlphaType.Premul, bitmap.LockPixels(), nWidth * 4))
            {
                SKCanvas canvas = surface.Canvas;

                SKColor fillColor = new SKColor(color.Red, color.Green, color.Blue, color.Alpha);
                SKColor outlineColor = new SKColor(strokeColor.Red, strokeColor.Green, strokeColor.Blue, strokeColor.Alpha);

                switch (style)
                {
                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleSolid:
                        DrawingHelper.DrawPolygon(canvas, new SKSizeI(nWidth, nHeight), borderSize, fillColor, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleChess:
                        DrawingHelper.DrawPathEffectChess(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleGridInverted:
                        DrawingHelper.DrawPathEffectGridInverted(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleGrid:
                        DrawingHelper.DrawPathEffectGrid(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleCircles:
                        DrawingHelper.DrawPathEffectCircles(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleTriangles:
                        DrawingHelper.DrawPathEffectTriangles(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleDiamonds:
                        DrawingHelper.DrawPathEffectDiamonds(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleHorizontalLines:
                        DrawingHelper.DrawPathEffectHorizontalLines(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleHorizontalLinesDashed:
                        DrawingHelper.DrawPathEffectHorizontalLinesDashed(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleVerticalLines:
                        DrawingHelper.DrawPathEffectVerticalLines(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleVerticalLinesDashed:
                        DrawingHelper.DrawPathEffectVerticalLinesDashed(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleLinesUp:
                        DrawingHelper.DrawPathEffectLinesUp(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleLinesUpDashed:
                        DrawingHelper.DrawPathEffectLinesUpDashed(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleLinesDown:
                        DrawingHelper.DrawPathEffectLinesDown(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;

                    case alrinorFillSymbolStyle.alrinorFillSymbolStyleLinesDownDashed:
                        DrawingHelper.DrawPathEffectLinesDownDashed(canvas, new SKSizeI(nWidth, nHeight), fillColor, borderSize, outlineColor);
                        break;
                }
            }

            bitmap.UnlockPixels();
            return bitmap;
        }
        /// <summary>
        /// Fixed 100 x 100 pixels, not scaled by density; shape coordinates are scaled by 100
        /// around the centre when drawn. Any failure is logged and returns null, which GetImage
        /// then caches.
        /// </summary>
        public static Android.Graphics.Bitmap GetBitmapFromGraphicObject(IGraphicSymbol gObject)
        {
            try
            {
                int nWidth = 100;
                int nHeight = 100;

                Android.Graphics.Bitmap bitmap = Android.Graphics.Bitmap.CreateBitmap(nWidth, nHeight, Bitmap.Config.Argb8888);
                using (var surface = SKSurface.Create(nWidth, nHeight, SKColorType.Rgba8888, SKAlphaType.Premul, bitmap.LockPixels(), nWidth * 4))
                {
                    var canvas = surface.Canvas;
                    canvas.Clear(SKColors.Transparent);
                    DrawGraphicObject(gObject.Object, ref canvas);
                }
                bitmap.UnlockPixels();
                return bitmap;
            }
            catch (Exception exc)
            {
                log.Error(exc);
                return null;
            }
        }

        /// <summary>
        /// Recurses through composites, drawing each child in index order. Simple objects are
        /// drawn, and any other kind of object draws nothing.
        /// </summary>
        private static void DrawGraphicObject(IGraphicObject gObject, ref SKCanvas pcanvas)
        {
            if (((ComObjectRoot)gObject).TryCast<ISimpleGraphicObject>())
            {
                DrawSimpleGraphicObject(cast<ISimpleGraphicObject>.obj(gObject), ref pcanvas);
            }
            else
            {
                if (((ComObjectRoot)gObject).TryCast<ICompositeGraphicObject>())
                {
                    var cGObj = cast<ICompositeGraphicObject>.obj(gObject);
                    for (int i = 0; i < cGObj.NumObjects; i++)
                    {
                        DrawGraphicObject(cGObj.GetObject(i), ref pcanvas);
                    }
                }
            }
        }

        /// <summary>
        /// The symbol is cast to the type that fits the geometry. A mismatched symbol throws
        /// InvalidCastException, which reaches the catch in GetBitmapFromGraphicObject. Other
        /// geometry types draw nothing. Polylines pass their pattern and no outline; polygons pass
        /// an outline colour that the line drawing path does not use.
        /// </summary>
        private static void DrawSimpleGraphicObject(ISimpleGraphicObject sObject, ref SKCanvas canvasToAddTo)
        {
            switch (sObject.Shape.GeometryType)
            {
                case alrinorGeometryType.alrinorGeometryPoint:
                case alrinorGeometryType.alrinorGeometryMultipoint:

                    var pSymbol = (ISimplePointSymbol)sObject.Symbol;
                    var pPoints = (IPointCollection)sObject.Shape;

                    DrawSimpleGraphicObjectPointCollectionForMode(canvasToAddTo, new SKColor(pSymbol.Color.Red, pSymbol.Color.Green, pSymbol.Color.Blue, pSymbol.Color.Alpha), pPoints, SKPointMode.Points, new SKColor(pSymbol.OutlineColor.Red, pSymbol.OutlineColor.Green, pSymbol.OutlineColor.Blue, pSymbol.OutlineColor.Alpha));
                    
                    break;

                case alrinorGeometryType.alrinorGeometryPolyline:
                    var lSymbol = (ISimpleLineSymbol)sObject.Symbol;
                    var lPoints = (IPointCollection)sObject.Shape;

                    DrawSimpleGraphicObjectPointCollectionForMode(canvasToAddTo, new SKColor(lSymbol.Color.Red, lSymbol.Color.Green, lSymbol.Color.Blue, lSymbol.Color.Alpha), lPoints, SKPointMode.Lines, null, lSymbol.Pattern);
                    break;

                case alrinorGeometryType.alrinorGeometryPolygon:
                    var fSymbol = (ISimpleFillSymbol)sObject.Symbol;
                    var fPoints = (IPointCollection)sObject.Shape;

                    DrawSimpleGraphicObjectPointCollectionForMode(canvasToAddTo, new SKColor(fSymbol.Color.Red, fSymbol.Color.Green, fSymbol.Color.Blue, fSymbol.Color.Alpha), fPoints, SKPointMode.Polygon, new SKColor(fSymbol.OutlineColor.Red, fSymbol.OutlineColor.Green, fSymbol.OutlineColor.Blue, fSymbol.OutlineColor.Alpha));

                    break;
            }
        }

        /// <summary>
        /// Each point is mapped to (midX + x*100, midY + y*100) with no flip of y, so positive y
        /// moves down. On a 100 x 100 canvas with centre (50, 50), the point (0.2, -0.1) lands at
        /// (70, 40). Only Points mode uses strokeColor; Lines and Polygon are drawn as a line with
        /// the given pattern, where -1 is the default.
        /// </summary>
        private static void DrawSimpleGraphicObjectPointCollectionForMode(SKCanvas canvasToAddTo, SKColor color, IPointCollection pointsToDraw, SKPointMode mode, SKColor? strokeColor = null, int pattern = -1)
        {
            var screenXMidPos = canvasToAddTo.ClipBounds.MidX;
            var screenYMidPos = canvasToAddTo.ClipBounds.MidY;

            List<SKPoint> scaledPoints = new List<SKPoint>();
            for (int i = 0; i < pointsToDraw.NumPoints; i++)
            {
                IPoint point = pointsToDraw.get_Point(i);
                scaledPoints.Add(new SKPoint(screenXMidPos + ((float)point.X) * 100, screenYMidPos + ((float)point.Y) * 100));
            }

            if (mode == SKPointMode.Points)
            {
                DrawingHelper.DrawGraphicSymbol(canvasToAddTo, color, scaledPoints.ToArray(), mode, strokeColor);
            }
            else
            {
                DrawingHelper.DrawGraphicSymbolLine(canvasToAddTo, color, scaledPoints.ToArray(), pattern);
            }
        }

        /// <summary>
        /// Get the image from string
        /// </summary>
        /// <param name="symbolName"></param>
        /// <returns></returns>
        public static Android.Graphics.Bitmap GetImage(this string symbolName)
        {
            Android.Graphics.Bitmap res;
            // Lookup only; returns null for an unknown ID and never builds a bitmap.
            m_dictString2Bmp.TryGetValue(symbolName, out res);
            return res;
        }

        /// <summary>
        /// Clear all cache
        /// </summary>
        public static void Clear()
        {
            try
            {
                // Recycles the symbol-keyed bitmaps and empties both caches.
                foreach (var bmp in m_dictSymbol2Bmp.Values)
                {
                    // The IsRecycled check skips a bitmap shared by several symbols once it has
                    // been recycled. Bitmaps held only in the string cache are dropped without
                    // Recycle.
                    if (bmp != null && !bmp.IsRecycled)
                        bmp.Recycle();
                }

                m_dictSymbol2Bmp.Clear();
                m_dictString2Bmp.Clear();
            }
            catch { }
        }

        #endregion
    }

}
