/*
 * Adapter that maps item runtime types to layout template ids, taken from an
 * IDataTemplateDictionary when one is registered with Mvx. GetItemViewType turns an item's type
 * into an index into the dictionary's key order. GetBindableView swaps in the registered template
 * before the base adapter builds the view. With nothing registered, the map stays empty, so there
 * is one view type and the template id the base passes in is kept.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Runtime;
using Android.Graphics;
using Android.Animation;

using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;

using System.Linq;
using System;
using System.Collections;
using Android.App;
using MvvmCross.Platform.Platform;
using Android.Widget;

using log4net;

namespace ALRINOR.Zeno.UIControls.Platform.Android
{
    public class DataTemplateSelector : MvxAdapterWithChangedEvent
    {
        public DataTemplateSelector(global::Android.Content.Context context) : base(context)
        {
            m_Templates = new Dictionary<System.Type, int>();

            IDataTemplateDictionary templates;
            // If resolution fails, the empty dictionary set just above stays in place, so later
            // lookups never hit a null map.
            if (Mvx.TryResolve<IDataTemplateDictionary>(out templates))
            {
                m_Templates = templates;
            }
        }


        private IDictionary<System.Type, int> m_Templates;

        public override int GetItemViewType(int position)
        {
            try
            {
                var item = GetRawItem(position);
                var type = item?.GetType();
                // The view type is the key's position in key order, e.g. keys {A, B}: a B item
                // gives 1. Unregistered types and null items give -1, which Android treats as a
                // type that is not recycled.
                return m_Templates.Keys.ToList().IndexOf(type);
            }
            catch
            {
                return -1;
            }
        }

        public override int ViewTypeCount
        {
            // One view type per registered template, and at least one when none is registered.
            get { return Math.Max(1, m_Templates.Count); }
        }

        protected override View GetBindableView(View convertView, object source, int templateId)
        {
            var type = source.GetType();
            // Replaces the incoming templateId with the one registered for the item's type, if any.
            int registeredId;
            // This goes through TryGetValue of whichever dictionary was registered.
            // GetItemViewType matches exact key types only.
            if (m_Templates.TryGetValue(type, out registeredId))
                templateId = registeredId;

            return base.GetBindableView(convertView, source, templateId);
        }
    }
}
