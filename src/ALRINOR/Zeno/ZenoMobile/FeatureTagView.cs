using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// The tag shown over the map at a tapped pin: the features the pin holds, with add and remove buttons.
	/// </summary>
	public class FeatureTagView : View, IFeatureTag, IFeatureTagEvents
	{
		private readonly ViewGroup m_viewParent;
		private readonly List<IFeatureTagItem> m_lstItems = new List<IFeatureTagItem>();
		private bool m_bAddButtonVisible = true;
		private bool m_bRemoveButtonVisible = true;

		public FeatureTagView(ViewGroup viewParent) : base(viewParent.Context)
		{
			m_viewParent = viewParent;
			Visibility = ViewStates.Invisible;
		}

		public int Count { get { return m_lstItems.Count; } }

		public IFeatureTagItem this[int index] { get { return m_lstItems[index]; } }

		public bool IsVisible()
		{
			return Visibility == ViewStates.Visible;
		}

		public void AddItem(IFeatureTagItem featureTag)
		{
			m_lstItems.Add(featureTag);
		}

		public void AddItems(List<IFeatureTagItem> featureTags)
		{
			m_lstItems.AddRange(featureTags);
		}

		public void RemoveItem(IFeatureTagItem featureTag)
		{
			m_lstItems.Remove(featureTag);
		}

		public void RemoveItem(int index)
		{
			m_lstItems.RemoveAt(index);
		}

		public void Clear()
		{
			m_lstItems.Clear();
		}

		/// <summary>
		/// Shows the tag at the given point of the parent view.
		/// </summary>
		public void Show(Point point)
		{
			TranslationX = point.X;
			TranslationY = point.Y;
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

		public bool IsAddButtonVisible()
		{
			return m_bAddButtonVisible;
		}

		public bool IsRemoveButtonVisible()
		{
			return m_bRemoveButtonVisible;
		}

		public void SetAddButtonVisible(bool bVisible)
		{
			m_bAddButtonVisible = bVisible;
		}

		public void SetRemoveButtonVisible(bool bVisible)
		{
			m_bRemoveButtonVisible = bVisible;
		}

		/// <summary>
		/// A tap on the tag: a row of 48 dp per item, its remove button at the row's start, then the add button's row.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.ActionMasked != MotionEventActions.Up)
				return true;
			int iRowHeight = (int)(48 * Resources.DisplayMetrics.Density);
			int iRow = (int)e.GetY() / iRowHeight;
			if (iRow < m_lstItems.Count)
			{
				if (m_bRemoveButtonVisible && e.GetX() < iRowHeight)
				{
					if (OnRemoveItem != null)
						OnRemoveItem(m_lstItems[iRow]);
				}
				else if (OnClicked != null)
					OnClicked(m_lstItems[iRow]);
			}
			else if (iRow == m_lstItems.Count && m_bAddButtonVisible && OnAddItem != null)
				OnAddItem(null);
			return true;
		}

		public event FeatureTagEvents.OnClosed OnClosed;
		public event FeatureTagEvents.OnClicked OnClicked;
		public event FeatureTagEvents.OnAddItem OnAddItem;
		public event FeatureTagEvents.OnRemoveItem OnRemoveItem;
	}
}
