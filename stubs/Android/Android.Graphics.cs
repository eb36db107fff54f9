// Stand-in for the Android platform (Mono.Android): Android.Graphics. Bitmaps hold real pixel memory
// in Android's RGBA byte order (LockPixels hands it to SkiaSharp); Canvas keeps its size and draws nothing.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;

		public Color(int argb) { this.argb = argb; }
		public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }
		public Color(byte r, byte g, byte b, byte a) { argb = a << 24 | r << 16 | g << 8 | b; }
		public Color(int r, int g, int b) : this((byte)r, (byte)g, (byte)b, (byte)255) { }
		public Color(int r, int g, int b, int a) : this((byte)r, (byte)g, (byte)b, (byte)a) { }

		public byte A { get { return (byte)(argb >> 24); } }
		public byte R { get { return (byte)(argb >> 16); } }
		public byte G { get { return (byte)(argb >> 8); } }
		public byte B { get { return (byte)argb; } }

		public int ToArgb() { return argb; }
		public static implicit operator int(Color c) { return c.argb; }

		public static Color Argb(int alpha, int red, int green, int blue) { return new Color(red, green, blue, alpha); }
		public static Color Rgb(int red, int green, int blue) { return new Color(red, green, blue); }
		public static int GetAlphaComponent(int color) { return (color >> 24) & 0xff; }
		public static int GetRedComponent(int color) { return (color >> 16) & 0xff; }
		public static int GetGreenComponent(int color) { return (color >> 8) & 0xff; }
		public static int GetBlueComponent(int color) { return color & 0xff; }

		public static Color ParseColor(string colorString)
		{
			// Only "#RRGGBB" and "#AARRGGBB" are accepted in this stub; Android's ParseColor also
			// takes colour names such as "red" or "gray", which this stub rejects with
			// IllegalArgumentException.
			if (colorString == null || !colorString.StartsWith("#") || colorString.Length != 7 && colorString.Length != 9)
				throw new Java.Lang.IllegalArgumentException("Unknown color");
			uint v = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
			if (colorString.Length == 7)
				v |= 0xff000000;
			return new Color(unchecked((int)v));
		}

		public static Color Black { get { return new Color(unchecked((int)0xff000000)); } }
		public static Color White { get { return new Color(unchecked((int)0xffffffff)); } }
		public static Color Transparent { get { return new Color(0); } }
		public static Color Red { get { return new Color(unchecked((int)0xffff0000)); } }
		public static Color Green { get { return new Color(unchecked((int)0xff008000)); } }
		public static Color Blue { get { return new Color(unchecked((int)0xff0000ff)); } }
		public static Color Yellow { get { return new Color(unchecked((int)0xffffff00)); } }
		public static Color Gray { get { return new Color(unchecked((int)0xff808080)); } }
		public static Color DarkGray { get { return new Color(unchecked((int)0xffa9a9a9)); } }
		public static Color LightGray { get { return new Color(unchecked((int)0xffd3d3d3)); } }
		public static Color Turquoise { get { return new Color(unchecked((int)0xff40e0d0)); } }

		public override string ToString() { return "#" + argb.ToString("x8"); }
	}

	public sealed class Bitmap : Java.Lang.Object
	{
		IntPtr pixels;

		Bitmap(int width, int height, Config config)
		{
			Width = width;
			Height = height;
			BitmapConfig = config;
			// A width or height of zero or less still gives a bitmap in this stub (at least one
			// byte), unlike Android, which throws IllegalArgumentException.
			int size = Math.Max(1, width * height * 4);
			pixels = Marshal.AllocHGlobal(size);
			unsafe { new Span<byte>((void*)pixels, size).Clear(); }
		}

		~Bitmap() { Free(); }

		public int Width { get; }
		public int Height { get; }
		public Config BitmapConfig { get; }
		public bool IsRecycled { get; private set; }
		/// <summary>
		/// Every config takes 4 bytes per pixel here, so RGB_565 and ALPHA_8 report the same
		/// RowBytes and ByteCount as ARGB_8888, unlike Android, which uses 2 and 1 bytes.
		/// </summary>
		public int RowBytes { get { return Width * 4; } }
		public int ByteCount { get { return Width * Height * 4; } }

		public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap(width, height, config); }

		public static Bitmap CreateBitmap(Bitmap src)
		{
			var copy = new Bitmap(src.Width, src.Height, src.BitmapConfig);
			unsafe { new Span<byte>((void*)src.pixels, src.ByteCount).CopyTo(new Span<byte>((void*)copy.pixels, copy.ByteCount)); }
			return copy;
		}

		/// <summary>
		/// A region that runs past the source is clipped here and left transparent, unlike Android,
		/// which throws IllegalArgumentException.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
		{
			var copy = new Bitmap(width, height, source.BitmapConfig);
			for (int row = 0; row < height && y + row < source.Height; row++)
				for (int col = 0; col < width && x + col < source.Width; col++)
					copy.SetPixel(col, row, source.GetPixel(x + col, y + row));
			return copy;
		}

		/// <summary>Nearest-neighbour scaling.</summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			// The filter argument is ignored, unlike Android, which filters when it is true.
			var scaled = new Bitmap(dstWidth, dstHeight, src.BitmapConfig);
			for (int y = 0; y < dstHeight; y++)
				for (int x = 0; x < dstWidth; x++)
					scaled.SetPixel(x, y, src.GetPixel(x * src.Width / Math.Max(1, dstWidth), y * src.Height / Math.Max(1, dstHeight)));
			return scaled;
		}

		// ARGB_8888 memory holds the bytes R, G, B, A: an ARGB colour and a pixel differ by red and blue swapped
		static int Swap(int c) { return (int)((uint)c & 0xff00ff00 | (uint)c >> 16 & 0xff | ((uint)c & 0xff) << 16); }

		/// <summary>
		/// No bounds or recycled check is made in this stub, unlike Android, which throws
		/// IllegalArgumentException for coordinates outside the bitmap and IllegalStateException on
		/// a recycled bitmap.
		/// </summary>
		public int GetPixel(int x, int y)
		{
			unsafe { return Swap(((int*)pixels)[y * Width + x]); }
		}

		public void SetPixel(int x, int y, int color)
		{
			unsafe { ((int*)pixels)[y * Width + x] = Swap(color); }
		}

		public void EraseColor(int color)
		{
			unsafe { new Span<int>((void*)pixels, Width * Height).Fill(Swap(color)); }
		}

		public IntPtr LockPixels() { return pixels; }
		public void UnlockPixels() { }

		/// <summary>
		/// Only the flag is set in this stub; the pixels stay readable and are freed by Dispose or
		/// the finalizer, unlike Android, where the pixel memory is released and later pixel access
		/// throws.
		/// </summary>
		public void Recycle()
		{
			IsRecycled = true;
		}

		void Free()
		{
			if (pixels != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(pixels);
				pixels = IntPtr.Zero;
			}
		}

		protected override void Dispose(bool disposing) { Free(); GC.SuppressFinalize(this); }

		/// <summary>
		/// Nothing is written and false is always returned, unlike Android, which encodes the image
		/// into the stream and returns true on success.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, System.IO.Stream stream) { return false; }

		public sealed class Config : Java.Lang.Object
		{
			Config(string name) { Name = name; }
			public string Name { get; }
			public static Config Argb8888 { get; } = new Config("ARGB_8888");
			public static Config Rgb565 { get; } = new Config("RGB_565");
			public static Config Alpha8 { get; } = new Config("ALPHA_8");
			public override string ToString() { return Name; }
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			CompressFormat() { }
			public static CompressFormat Png { get; } = new CompressFormat();
			public static CompressFormat Jpeg { get; } = new CompressFormat();
		}
	}

	/// <summary>Decoding gives a blank bitmap of the image's size (PNG sizes are read from the file;
	/// a drawable resource is Resources/drawable*/NAME.png next to the program; other images and
	/// missing art are 48 x 48).</summary>
	public class BitmapFactory : Java.Lang.Object
	{
		const int PlaceholderSize = 48;

		static Bitmap Blank(byte[] header)
		{
			// PNG: signature, then the IHDR chunk with width and height (big-endian) at 16 and 20
			if (header != null && header.Length >= 24 && header[0] == 0x89 && header[1] == (byte)'P' && header[2] == (byte)'N' && header[3] == (byte)'G')
			{
				int w = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
				int h = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
				if (w > 0 && h > 0 && (long)w * h <= 64L * 1024 * 1024)
					return Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
			}
			return Bitmap.CreateBitmap(PlaceholderSize, PlaceholderSize, Bitmap.Config.Argb8888);
		}

		static byte[] Header(string path)
		{
			using (var f = System.IO.File.OpenRead(path))
			{
				var b = new byte[24];
				int n = f.Read(b, 0, b.Length);
				return n == b.Length ? b : null;
			}
		}

		public static Bitmap DecodeResource(Resources res, int id)
		{
			var name = Android.Views.ResourceNames.NameOf("Drawable", id);
			var root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			if (name != null && System.IO.Directory.Exists(root))
				foreach (var dir in System.IO.Directory.GetDirectories(root, "drawable*").OrderBy(d => d.Length))
				{
					var path = System.IO.Path.Combine(dir, name + ".png");
					if (System.IO.File.Exists(path))
						return Blank(Header(path));
				}
			return Blank(null);
		}

		/// <summary>
		/// The options are ignored in this stub: InJustDecodeBounds still returns a full bitmap and
		/// OutWidth and OutHeight stay unset, unlike Android, which then returns null and fills in
		/// the size.
		/// </summary>
		public static Bitmap DecodeResource(Resources res, int id, Options opts) { return DecodeResource(res, id); }
		public static Bitmap DecodeFile(string pathName) { return System.IO.File.Exists(pathName) ? Blank(Header(pathName)) : null; }
		/// <summary>
		/// Data that is not an image still gives a blank 48 x 48 bitmap in this stub, unlike
		/// Android, which returns null when it cannot decode.
		/// </summary>
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) { return data == null || length == 0 ? null : Blank(data.Skip(offset).Take(Math.Min(length, 24)).ToArray()); }

		public static Bitmap DecodeStream(System.IO.Stream stream)
		{
			if (stream == null)
				return null;
			var b = new byte[24];
			int n = stream.Read(b, 0, b.Length);
			return Blank(n == b.Length ? b : null);
		}

		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas() { }
		public Canvas(Bitmap bitmap) { Width = bitmap.Width; Height = bitmap.Height; }

		public int Width { get; }
		public int Height { get; }

		public void DrawText(string text, float x, float y, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
		public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
		public void DrawColor(Color color) { }
		public void DrawColor(Color color, PorterDuff.Mode mode) { }
		public void DrawPath(Path path, Paint paint) { }
		public void DrawRect(Rect r, Paint paint) { }
		public void DrawRect(RectF rect, Paint paint) { }
		public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
		public void DrawOval(RectF oval, Paint paint) { }
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
		public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
		/// <summary>
		/// The save count is always 1 here, unlike Android, which returns the count before the save
		/// and so grows with nested saves.
		/// </summary>
		public int Save() { return 1; }
		public void Restore() { }
		public void Translate(float dx, float dy) { }
		public void Rotate(float degrees) { }
		public void Rotate(float degrees, float px, float py) { }
		public void Scale(float sx, float sy) { }
	}

	[Flags]
	public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public class Paint : Java.Lang.Object
	{
		public Paint() { }
		public Paint(PaintFlags flags) { Flags = flags; }
		/// <summary>
		/// Only colour, text size, stroke width, flags and style are copied in this stub, unlike
		/// Android, which copies every setting, including alpha, cap and typeface.
		/// </summary>
		public Paint(Paint paint) { Color = paint.Color; TextSize = paint.TextSize; StrokeWidth = paint.StrokeWidth; Flags = paint.Flags; style = paint.style; }

		Style style = Style.Fill;

		public Color Color { get; set; } = Color.Black;
		public float TextSize { get; set; } = 12;
		public float StrokeWidth { get; set; }
		public bool AntiAlias { get; set; }
		/// <summary>
		/// Alpha is kept apart from Color in this stub, so setting it leaves the colour's alpha
		/// unchanged, unlike Android, where both are the same value.
		/// </summary>
		public int Alpha { get; set; } = 255;
		public PaintFlags Flags { get; set; }
		public Cap StrokeCap { get; set; } = Cap.Butt;
		public Typeface Typeface { get; private set; }

		public void SetStyle(Style style) { this.style = style; }
		public Style GetStyle() { return style; }
		public Typeface SetTypeface(Typeface typeface) { Typeface = typeface; return typeface; }
		public ColorFilter SetColorFilter(ColorFilter filter) { return filter; }
		public PathEffect SetPathEffect(PathEffect effect) { return effect; }
		public Shader SetShader(Shader shader) { return shader; }
		public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor) { }
		public void SetARGB(int a, int r, int g, int b) { Color = new Color(r, g, b, a); }

		/// <summary>Text width: 0.55 em per character.</summary>
		public float MeasureText(string text) { return (text?.Length ?? 0) * TextSize * 0.55f; }

		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			bounds.Set(0, -(int)Math.Round(TextSize * 0.75f), (int)Math.Round(Math.Max(0, end - start) * TextSize * 0.55f), (int)Math.Round(TextSize * 0.2f));
		}

		public sealed class Style : Java.Lang.Object
		{
			Style(string name) { Name = name; }
			public string Name { get; }
			public static Style Fill { get; } = new Style("FILL");
			public static Style Stroke { get; } = new Style("STROKE");
			public static Style FillAndStroke { get; } = new Style("FILL_AND_STROKE");
		}

		public sealed class Cap : Java.Lang.Object
		{
			Cap(string name) { Name = name; }
			public string Name { get; }
			public static Cap Butt { get; } = new Cap("BUTT");
			public static Cap Round { get; } = new Cap("ROUND");
			public static Cap Square { get; } = new Cap("SQUARE");
		}
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface(TypefaceStyle style) { Style = style; }
		public TypefaceStyle Style { get; }
		public static Typeface Default { get; } = new Typeface(TypefaceStyle.Normal);
		public static Typeface DefaultBold { get; } = new Typeface(TypefaceStyle.Bold);
		public static Typeface Create(Typeface family, TypefaceStyle style) { return new Typeface(style); }
		public static Typeface Create(string familyName, TypefaceStyle style) { return new Typeface(style); }
	}

	public class ColorFilter : Java.Lang.Object { }

	public class ColorMatrix : Java.Lang.Object
	{
		/// <summary>
		/// A new matrix is all zeros in this stub, unlike Android, which starts it as the identity.
		/// </summary>
		public ColorMatrix() { Array = new float[20]; }
		public ColorMatrix(float[] src) { Array = (float[])src.Clone(); }
		public float[] Array { get; }
	}

	public class ColorMatrixColorFilter : ColorFilter
	{
		public ColorMatrixColorFilter(ColorMatrix matrix) { }
		public ColorMatrixColorFilter(float[] array) { }
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { }
	}

	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object
		{
			Mode() { }
			public static Mode Clear { get; } = new Mode();
			public static Mode Src { get; } = new Mode();
			public static Mode SrcOver { get; } = new Mode();
			public static Mode SrcIn { get; } = new Mode();
			public static Mode SrcAtop { get; } = new Mode();
			public static Mode Multiply { get; } = new Mode();
		}
	}

	public class PathEffect : Java.Lang.Object { }

	public class DashPathEffect : PathEffect
	{
		public DashPathEffect(float[] intervals, float phase) { }
	}

	public class Shader : Java.Lang.Object
	{
		public sealed class TileMode : Java.Lang.Object
		{
			TileMode() { }
			public static TileMode Clamp { get; } = new TileMode();
			public static TileMode Mirror { get; } = new TileMode();
			public static TileMode Repeat { get; } = new TileMode();
		}
	}

	public class LinearGradient : Shader
	{
		public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile) { }
		public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile) { }
	}

	public class Path : Java.Lang.Object
	{
		public void MoveTo(float x, float y) { }
		public void LineTo(float x, float y) { }
		public void Close() { }
		public void Reset() { }
	}

	/// <summary>A 3 x 3 affine matrix.</summary>
	public class Matrix : Java.Lang.Object
	{
		// a b c / d e f (x' = a x + b y + c; y' = d x + e y + f)
		double a = 1, b, c, d, e = 1, f;

		public void Reset() { a = 1; b = 0; c = 0; d = 0; e = 1; f = 0; }

		public void SetRotate(float degrees, float px, float py)
		{
			double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
			a = cos; b = -sin; d = sin; e = cos;
			c = px - cos * px + sin * py;
			f = py - sin * px - cos * py;
		}

		public bool PostTranslate(float dx, float dy) { c += dx; f += dy; return true; }

		public bool PostScale(float sx, float sy) { a *= sx; b *= sx; c *= sx; d *= sy; e *= sy; f *= sy; return true; }

		/// <summary>
		/// An empty source rectangle divides by zero here, unlike Android, which resets the matrix
		/// and returns false.
		/// </summary>
		public bool SetRectToRect(RectF src, RectF dst, ScaleToFit stf)
		{
			double sx = dst.Width() / src.Width(), sy = dst.Height() / src.Height();
			if (stf != ScaleToFit.Fill)
				sx = sy = Math.Min(sx, sy);
			double tx = dst.Left - src.Left * sx, ty = dst.Top - src.Top * sy;
			if (stf == ScaleToFit.Center || stf == ScaleToFit.End)
			{
				double fx = dst.Width() - src.Width() * sx, fy = dst.Height() - src.Height() * sy;
				if (stf == ScaleToFit.Center) { fx /= 2; fy /= 2; }
				tx += fx; ty += fy;
			}
			a = sx; b = 0; c = tx; d = 0; e = sy; f = ty;
			return true;
		}

		public void MapPoints(float[] pts)
		{
			for (int i = 0; i + 1 < pts.Length; i += 2)
			{
				double x = pts[i], y = pts[i + 1];
				pts[i] = (float)(a * x + b * y + c);
				pts[i + 1] = (float)(d * x + e * y + f);
			}
		}

		public float MapRadius(float radius)
		{
			double dx1 = a * radius, dy1 = d * radius, dx2 = b * radius, dy2 = e * radius;
			return (float)Math.Sqrt(Math.Sqrt(dx1 * dx1 + dy1 * dy1) * Math.Sqrt(dx2 * dx2 + dy2 * dy2));
		}

		public sealed class ScaleToFit : Java.Lang.Object
		{
			ScaleToFit() { }
			public static ScaleToFit Fill { get; } = new ScaleToFit();
			public static ScaleToFit Start { get; } = new ScaleToFit();
			public static ScaleToFit Center { get; } = new ScaleToFit();
			public static ScaleToFit End { get; } = new ScaleToFit();
		}
	}

	public class Point : Java.Lang.Object
	{
		public Point() { }
		public Point(int x, int y) { X = x; Y = y; }
		public int X { get; set; }
		public int Y { get; set; }
		public void Set(int x, int y) { X = x; Y = y; }
	}

	public class PointF : Java.Lang.Object
	{
		public PointF() { }
		public PointF(float x, float y) { X = x; Y = y; }
		public float X { get; set; }
		public float Y { get; set; }
		public void Set(float x, float y) { X = x; Y = y; }
	}

	public sealed class Rect : Java.Lang.Object
	{
		public Rect() { }
		public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
		public Rect(Rect r) { Set(r.Left, r.Top, r.Right, r.Bottom); }

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }

		public int Width() { return Right - Left; }
		public int Height() { return Bottom - Top; }
		public int CenterX() { return (Left + Right) >> 1; }
		public int CenterY() { return (Top + Bottom) >> 1; }
		public bool Contains(int x, int y) { return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom; }
		public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public void Offset(int dx, int dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
		public void OffsetTo(int newLeft, int newTop) { Right += newLeft - Left; Bottom += newTop - Top; Left = newLeft; Top = newTop; }
		public override string ToString() { return "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")"; }
	}

	public class RectF : Java.Lang.Object
	{
		public RectF() { }
		public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }

		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }

		public float Width() { return Right - Left; }
		public float Height() { return Bottom - Top; }
		public float CenterX() { return (Left + Right) / 2; }
		public float CenterY() { return (Top + Bottom) / 2; }
		public bool Contains(float x, float y) { return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom; }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public Rect Bounds { get; set; } = new Rect();
		public void SetBounds(int left, int top, int right, int bottom) { Bounds = new Rect(left, top, right, bottom); }
		public virtual void Draw(Canvas canvas) { }
		public virtual int IntrinsicWidth { get { return -1; } }
		public virtual int IntrinsicHeight { get { return -1; } }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
		public override int IntrinsicWidth { get { return Bitmap?.Width ?? -1; } }
		public override int IntrinsicHeight { get { return Bitmap?.Height ?? -1; } }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; set; }
	}
}
