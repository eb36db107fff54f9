/*
 * Feeds a navigation drawer list from DrawerListItem entries, which carry text, an icon resource
 * and a header flag. DrawerListAdapter holds the caller's list by reference and reads it on every
 * call. It reports two view types, so the list only recycles header rows into header rows and
 * ordinary rows into ordinary rows. GetView inflates a layout only when no view is recycled, then
 * fills in the text and, for ordinary rows, the icon.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace ALRINOR.Zeno.ZenoMobile
{
    struct DrawerListItem
    {
        public int Menu { get; set; }
        public string Text { get; set; }
        public int ImageId { get; set; }
        public bool IsHeader { get; set; }
    }
    class DrawerListAdapter : BaseAdapter<string>
    {
        Activity m_context;
        List<DrawerListItem> m_lstItems;

        public DrawerListAdapter(Activity context, List<DrawerListItem> items)
        {
            m_context = context;
            m_lstItems = items;
        }

        public override string this[int position]
        {
            get
            {
                return m_lstItems[position].Text;
            }
        }

        public override int Count
        {
            get
            {
                return m_lstItems.Count;
            }
        }

        /// <summary>
        /// The ID is the row position, so an ID names a different item once the list is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Must agree with GetItemViewType, which returns only 0 and 1.
        /// </summary>
        public override int ViewTypeCount
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Headers are type 1 and ordinary rows are type 0. This keeps a recycled convertView's
        /// layout matching its row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return m_lstItems[position].IsHeader ? 1 : 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = m_lstItems[position];
            View view = convertView;

            // A recycled convertView has the same layout type as this row; its text and icon
            // are refreshed for the current item.
            if (item.IsHeader)
            {
                if (view == null)
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.DrawerListHeader, null);
                    // Set only on a fresh inflation; a recycled header view keeps the setting from
                    // its first use.
                    view.Clickable = false;
                }
                view.FindViewById<TextView>(Resource.Id.txtItem).Text = item.Text;
            }
            else
            {
                if (view == null)
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.DrawerListRow, null);
                view.FindViewById<TextView>(Resource.Id.txtDescription).Text = item.Text;
                view.FindViewById<ImageView>(Resource.Id.imgLogo).SetImageResource(item.ImageId);
            }

            return view;
        }
    }
}
