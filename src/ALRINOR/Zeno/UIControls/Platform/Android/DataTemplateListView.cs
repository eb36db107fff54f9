/*
 * MvvmCross list view whose adapter is a DataTemplateSelector, so each row is inflated from the
 * template registered for its item's runtime type; the constructor only passes the context and XML
 * attributes through.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Runtime;
using Android.Graphics;
using Android.Animation;

using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;

using Android.App;
using MvvmCross.Platform.Platform;
using Android.Widget;

using log4net;


namespace ALRINOR.Zeno.UIControls.Platform.Android
{
    public class DataTemplateListView : MvxListView
    {
        public DataTemplateListView(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs, new DataTemplateSelector(context))
        {
            
        }
       
    }
}
