/*
 * Bindable linear layout that renders its items through an AttributesAdapter created in its
 * constructor.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

using MvvmCross.Binding.Droid.Views;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AttributesLayout : MvxLinearLayout
    {
        public AttributesLayout(Context context, IAttributeSet attrs) : base(context, attrs, new AttributesAdapter(context)) { }
    }
}
