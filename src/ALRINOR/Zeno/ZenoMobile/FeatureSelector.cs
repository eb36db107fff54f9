using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// The selector shown over the map when a tap hits several features: one of them is the selected one.
	/// </summary>
	public class FeatureSelector : View, IFeatureSelector, IFeatureSelectorEvents
	{
		private ViewGroup m_viewParent;
		private readonly List<IFeatureTagItem> m_lstItems = new List<IFeatureTagItem>();
		private int m_nIndex = -1;

		public FeatureSelector(ViewGroup viewParent) : base(viewParent.Context)
		{
			m_viewParent = viewParent;
			Visibility = ViewStates.Invisible;
		}

		public RelativeLayout ParentView
		{
			set { m_viewParent = value; }
		}

		public IFeatureTagItem this[int index] { get { return m_lstItems[index]; } }

		public int Count { get { return m_lstItems.Count; } }

		public bool Endless { get; set; }

		public bool IsVisible()
		{
			return Visibility == ViewStates.Visible;
		}

		public void AddItem(IFeatureTagItem item)
		{
			m_lstItems.Add(item);
		}

		public void AddItems(List<IFeatureTagItem> items)
		{
			m_lstItems.AddRange(items);
		}

		public void RemoveItem(IFeatureTagItem item)
		{
			m_lstItems.Remove(item);
		}

		public void RemoveItem(int index)
		{
			m_lstItems.RemoveAt(index);
		}

		public void Clear()
		{
			m_lstItems.Clear();
			m_nIndex = -1;
		}

		/// <summary>
		/// Shows the selector at the given point of the parent view, with the item at index selected.
		/// </summary>
		public void Show(Point point, int index)
		{
			TranslationX = point.X;
			TranslationY = point.Y;
			m_nIndex = index;
			if (Parent == null)
				m_viewParent.AddView(this);
			Visibility = ViewStates.Visible;
		}

		public void Hide()
		{
			if (!IsVisible())
				return;
			Visibility = ViewStates.Invisible;
			if (Parent != null)
				m_viewParent.RemoveView(this);
			if (OnClosed != null)
				OnClosed();
		}

		/// <summary>
		/// A tap on the selector: a row of 48 dp per item; the tapped item becomes the selected one and is clicked.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.ActionMasked != MotionEventActions.Up)
				return true;
			int iRow = (int)e.GetY() / (int)(48 * Resources.DisplayMetrics.Density);
			if (iRow < m_lstItems.Count)
			{
				if (iRow != m_nIndex && OnItemChanged != null)
					OnItemChanged(m_nIndex < 0 ? null : m_lstItems[m_nIndex], m_lstItems[iRow]);
				m_nIndex = iRow;
				if (OnItemClicked != null)
					OnItemClicked(m_lstItems[iRow]);
			}
			return true;
		}

		public event FeatureSelectorEvent.OnClosed OnClosed;
		public event FeatureSelectorEvent.OnItemClicked OnItemClicked;
		public event FeatureSelectorEvent.OnItemChanged OnItemChanged;
	}
}
