/*
 * Lets one list show a different row layout for each kind of attribute view model. GetBindableView
 * asks GetTemplateIdForModel for the layout that matches the row's data context and binds the row
 * with it. The type tests run in order and the first match wins. An unknown type yields -1.
 */
using Android.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureEditAttributesListAdapter : MvxAdapter
    {
        public FeatureEditAttributesListAdapter(Context context) : base(context)
        {
        }

        public FeatureEditAttributesListAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        /// <summary>
        /// The layout is chosen per row, so rows of different attribute types can share one
        /// adapter.
        /// </summary>
        protected override global::Android.Views.View GetBindableView(global::Android.Views.View convertView, object dataContext)
        {
           return base.GetBindableView(convertView, dataContext, GetTemplateIdForModel(dataContext));
        }    
        
        public int GetTemplateIdForModel(object dataContext)
        {
            // -1 is returned when the data context matches none of the listed view model types,
            // including when it is null.
            int res = -1;
            if (dataContext is TextAttributeViewModel)
                res = Resource.Layout.rowFeatureEditAttributesTextEditor;
            else if (dataContext is NumberAttributeViewModel)
                res = Resource.Layout.rowFeatureEditAttributesNumberEditor;
            else if (dataContext is ImageAttributeViewModel)
                res = Resource.Layout.rowFeatureEditAttributesImage;
             else if (dataContext is ListAttributeViewModel)
                res = Resource.Layout.rowFeatureEditAttributesList;
            else if (dataContext is DateTimeAttributeViewModel)
                res = Resource.Layout.rowFeatureEditAttributesDateTime;
            else if(dataContext is SymbolAttributeViewModel)
                res = Resource.Layout.rowFeatureEditAttributesSymbol;
            else if (dataContext is ColorAttributeViewModel)
                res = Resource.Layout.rowFeatureEditAttributesColor;
            return res;
        }
    }
}
