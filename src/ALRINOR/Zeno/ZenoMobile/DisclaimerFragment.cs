using MvvmCross.Platform.IoC;
using MvvmCross.Platform;
using Android.Content;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Graphics;
using Android.Widget;
using Android.Views;

using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.ZenoMobile;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class DisclaimerFragment : DialogFragment
    {
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(ZenoMobile.Strings.Disclaimer);

            builder.SetMessage(string.Format(ZenoMobile.Strings.CopyRights, "\r\n"));

            return builder.Create();
        }
    }
}
