using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// A feature shown in the feature tag or the feature selector: its name, its layer's symbol
    /// image (looked up by name through the app's image provider) and the feature itself.
    /// </summary>
    public class FeatureTag : IFeatureTagItem
    {
        private readonly string m_strImage;
        private Bitmap m_bitmap;

        public FeatureTag(string strName, string strImage, IObject feature)
        {
            Name = strName;
            m_strImage = strImage;
            Feature = feature;
        }

        public string Name { get; set; }

        public IObject Feature { get; set; }

        public Bitmap Bitmap
        {
            get
            {
                IImageDataProvider provider;
                if (m_bitmap == null && m_strImage != null && Mvx.TryResolve(out provider))
                    m_bitmap = provider.GetImageData(m_strImage) as Bitmap;
                return m_bitmap;
            }
        }
    }

    /// <summary>
    /// The list of features at a tapped position, shown over the map: a click on a row raises
    /// OnClicked, the add and remove buttons raise OnAddItem and OnRemoveItem for the row.
    /// </summary>
    public class FeatureTagView : IFeatureTag, IFeatureTagEvents
    {
        protected readonly ViewGroup m_parent;
        protected readonly LinearLayout m_layout;
        protected readonly List<IFeatureTagItem> m_items = new List<IFeatureTagItem>();
        private bool m_bAddVisible = true;
        private bool m_bRemoveVisible = true;

        public event FeatureTagEvents.OnClosed OnClosed;
        public event FeatureTagEvents.OnClicked OnClicked;
        public event FeatureTagEvents.OnAddItem OnAddItem;
        public event FeatureTagEvents.OnRemoveItem OnRemoveItem;

        public FeatureTagView(ViewGroup parent)
        {
            m_parent = parent;
            m_layout = new LinearLayout(parent.Context) { Orientation = Orientation.Vertical, Visibility = ViewStates.Gone };
            m_parent.AddView(m_layout);
        }

        public int Count { get { return m_items.Count; } }

        public IFeatureTagItem this[int index] { get { return m_items[index]; } }

        public bool IsVisible() { return m_layout.Visibility == ViewStates.Visible; }

        public void AddItem(IFeatureTagItem featureTag) { m_items.Add(featureTag); }

        public void AddItems(List<IFeatureTagItem> featureTags) { m_items.AddRange(featureTags); }

        public void RemoveItem(IFeatureTagItem featureTag)
        {
            m_items.Remove(featureTag);
            Refresh();
        }

        public void RemoveItem(int index)
        {
            m_items.RemoveAt(index);
            Refresh();
        }

        public void Clear()
        {
            m_items.Clear();
            m_layout.RemoveAllViews();
        }

        public void Show(Point point)
        {
            m_layout.TranslationX = point.X;
            m_layout.TranslationY = point.Y;
            Refresh();
            m_layout.Visibility = ViewStates.Visible;
        }

        public void Hide()
        {
            if (!IsVisible())
                return;
            m_layout.Visibility = ViewStates.Gone;
            OnClosed?.Invoke();
        }

        public bool IsAddButtonVisible() { return m_bAddVisible; }

        public bool IsRemoveButtonVisible() { return m_bRemoveVisible; }

        public void SetAddButtonVisible(bool bVisible) { m_bAddVisible = bVisible; }

        public void SetRemoveButtonVisible(bool bVisible) { m_bRemoveVisible = bVisible; }

        /// <summary>
        /// One row per item: the symbol image, the name, and the add and remove buttons when they
        /// are visible.
        /// </summary>
        protected virtual void Refresh()
        {
            Context context = m_layout.Context;
            m_layout.RemoveAllViews();
            foreach (IFeatureTagItem item in m_items.ToList())
            {
                var row = new LinearLayout(context) { Orientation = Orientation.Horizontal };
                var image = new ImageView(context);
                image.SetImageBitmap(item.Bitmap);
                row.AddView(image);
                var name = new TextView(context) { Text = item.Name };
                name.Click += delegate { OnClicked?.Invoke(item); };
                row.AddView(name);
                if (m_bAddVisible)
                {
                    var add = new Button(context) { Text = "+" };
                    add.Click += delegate { OnAddItem?.Invoke(item); };
                    row.AddView(add);
                }
                if (m_bRemoveVisible)
                {
                    var remove = new Button(context) { Text = "-" };
                    remove.Click += delegate { OnRemoveItem?.Invoke(item); };
                    row.AddView(remove);
                }
                m_layout.AddView(row);
            }
        }
    }

    /// <summary>
    /// Shows one feature of several at a position at a time; the arrows step through them
    /// (round, when Endless) and raise OnItemChanged, a click on the name raises OnItemClicked.
    /// </summary>
    public class FeatureSelector : IFeatureSelector, IFeatureSelectorEvents
    {
        private readonly LinearLayout m_layout;
        private readonly List<IFeatureTagItem> m_items = new List<IFeatureTagItem>();
        private ViewGroup m_parent;
        private int m_nIndex;

        public event FeatureSelectorEvent.OnClosed OnClosed;
        public event FeatureSelectorEvent.OnItemClicked OnItemClicked;
        public event FeatureSelectorEvent.OnItemChanged OnItemChanged;

        public FeatureSelector(ViewGroup parent)
        {
            m_layout = new LinearLayout(parent.Context) { Orientation = Orientation.Horizontal, Visibility = ViewStates.Gone };
            m_parent = parent;
            m_parent.AddView(m_layout);
        }

        public RelativeLayout ParentView
        {
            set
            {
                m_parent.RemoveView(m_layout);
                m_parent = value;
                m_parent.AddView(m_layout);
            }
        }

        public IFeatureTagItem this[int index] { get { return m_items[index]; } }

        public int Count { get { return m_items.Count; } }

        public bool Endless { get; set; }

        public bool IsVisible() { return m_layout.Visibility == ViewStates.Visible; }

        public void AddItem(IFeatureTagItem item) { m_items.Add(item); }

        public void AddItems(List<IFeatureTagItem> items) { m_items.AddRange(items); }

        public void RemoveItem(IFeatureTagItem item) { m_items.Remove(item); }

        public void RemoveItem(int index) { m_items.RemoveAt(index); }

        public void Clear()
        {
            m_items.Clear();
            m_layout.RemoveAllViews();
        }

        public void Show(Point point, int index)
        {
            m_layout.TranslationX = point.X;
            m_layout.TranslationY = point.Y;
            m_nIndex = index;
            Refresh();
            m_layout.Visibility = ViewStates.Visible;
        }

        public void Hide()
        {
            if (!IsVisible())
                return;
            m_layout.Visibility = ViewStates.Gone;
            OnClosed?.Invoke();
        }

        private void Step(int nStep)
        {
            int nNew = m_nIndex + nStep;
            if (Endless)
                nNew = (nNew + m_items.Count) % m_items.Count;
            if (nNew < 0 || nNew >= m_items.Count)
                return;
            IFeatureTagItem old = m_items[m_nIndex];
            m_nIndex = nNew;
            Refresh();
            OnItemChanged?.Invoke(old, m_items[m_nIndex]);
        }

        private void Refresh()
        {
            Context context = m_layout.Context;
            m_layout.RemoveAllViews();
            if (m_items.Count == 0)
                return;
            IFeatureTagItem item = m_items[m_nIndex];
            var previous = new Button(context) { Text = "<" };
            previous.Click += delegate { Step(-1); };
            m_layout.AddView(previous);
            var image = new ImageView(context);
            image.SetImageBitmap(item.Bitmap);
            m_layout.AddView(image);
            var name = new TextView(context) { Text = item.Name };
            name.Click += delegate { OnItemClicked?.Invoke(item); };
            m_layout.AddView(name);
            var next = new Button(context) { Text = ">" };
            next.Click += delegate { Step(1); };
            m_layout.AddView(next);
        }
    }
}
