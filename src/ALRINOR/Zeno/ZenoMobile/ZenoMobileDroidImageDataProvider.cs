/*
 * Turns image names into bitmaps by prefix and falls back to the base provider. The prefixes are
 * checked in order: "text:" renders the rest of the name as text, "#" followed by hexadecimal
 * digits makes a colour image, and "symbol:" uses the GetImage extension. A prefix whose helper
 * returns null falls through to the later checks and finally to base.GetImageData.
 */
using Android.App;
using Android.Graphics;
using ALRINOR.Zeno.AppCore;
using System.Reflection;


namespace ALRINOR.Zeno.ZenoMobile
{
	public class ZenoMobileDroidImageDataProvider : DroidImageDataProvider
	{
        public ZenoMobileDroidImageDataProvider(params Assembly[] assemblies)
            : base(assemblies)
        {
        }

        public override object GetImageData(string name)
        {
            int color = 0;
            Bitmap b = null;

            if (name.StartsWith("text:"))
            {
                // Substring(5) drops the "text:" prefix, so "text:AB" renders "AB".
                b = AppUtilities.GetBitmapFromText(name.Substring(5));
                if (b != null)
                {
                    return b;
                }
            }

            // "#FF0000" parses as hex to 16711680, while a value like "#red" fails TryParse and
            // moves on to the remaining checks.
            if (name.StartsWith("#") && int.TryParse(name.Substring(1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out color))
            {
                b = AppUtilities.GetColorImage(color);
                if (b != null)
                {
                    return b;
                }
            }

            if (name.StartsWith("symbol:"))
            {
                // The whole name, including the "symbol:" prefix, is passed to GetImage.
                b = name.GetImage();
                if (b != null)
                {
                    return b;
                }
            }

            return base.GetImageData(name);
        }
    }
}
