using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// A header row is shown as a title; ImageId is used only for icon rows.
    /// </summary>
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

        /// <summary>
        /// Indexer exposes the row text only.
        /// </summary>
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

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = m_lstItems[position];
            View view = convertView;

            // A recycled convertView is returned unchanged, so its text, icon and header layout
            // come from the row it was first built for.
            if (view == null)
            {
                if (item.IsHeader)
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.DrawerListHeader, null);
                    view.FindViewById<TextView>(Resource.Id.txtItem).Text = item.Text;
                    // Headers are made non-clickable.
                    view.Clickable = false;
                }
                else
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.DrawerListRow, null);
                    view.FindViewById<TextView>(Resource.Id.txtDescription).Text = item.Text;
                    view.FindViewById<ImageView>(Resource.Id.imgLogo).SetImageResource(item.ImageId);
                }
            }

            return view;
        }
    }
}
