/*
 * List adapter that picks a row layout for each attribute by the exact runtime type of its view
 * model, using a static table of five types. A null item or an unmapped type gets template 0.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Content;

using MvvmCross.Binding.Droid.Views;

using AndroidView = Android.Views.View;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AttributesAdapter : MvxAdapterWithChangedEvent
    {
        /// <summary>
        /// Keyed by exact Type, so a subclass of a listed view model finds no entry.
        /// </summary>
        private static Dictionary<Type, int> s_Types =
        new Dictionary<Type, int>()
        {
            { typeof(TextAttributeViewModel), Resource.Layout.AttributesTexts },
            { typeof(ListAttributeViewModel), Resource.Layout.AttributesList },
            { typeof(ImageAttributeViewModel), Resource.Layout.AttributesImage },
            { typeof(DateTimeAttributeViewModel), Resource.Layout.AttributesDateTime },
            { typeof(NumberAttributeViewModel), Resource.Layout.AttributesNumbers },
        };

        public override int ViewTypeCount
        {
            get
            {
                // The table has five entries, so this gives five view types.
                return s_Types.Count;
            }
        }

        /// <summary>
        /// Returns the layout id mapped to the item's type, e.g. a NumberAttributeViewModel gives
        /// Resource.Layout.AttributesNumbers. TryGetValue leaves 0 when no entry matches.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            Object item = this.GetRawItem(position);

            int templateId = 0;

            if (item != null)
                s_Types.TryGetValue(item.GetType(), out templateId);

            return templateId;
        }

        public AttributesAdapter(Context context) : base(context) { }

        /// <summary>
        /// The incoming templateId is replaced by one looked up from the dataContext type, so the
        /// layout matches the bound item.
        /// </summary>
        protected override AndroidView GetBindableView(AndroidView convertView, object dataContext, int templateId)
        {
            if (dataContext == null)
                templateId = 0;
            else
                s_Types.TryGetValue(dataContext.GetType(), out templateId);

            return base.GetBindableView(convertView, dataContext, templateId);
        }
    }
}
