/*
 * Adapts Android's ActionMode callback to C# events. Creating the mode, clicking an action item
 * and destroying the mode each raise their event when a handler is attached. A flag records
 * whether the last of creation or an item click was creation.
 */
using System;
using Android.Content;
using Android.Views;

namespace ALRINOR.Zeno.AppCore
{
	public class ActionModeCallback : Java.Lang.Object, ActionMode.ICallback
	{
		public delegate void OnCreateActionModeEventHandler(ActionMode mode, IMenu menu) ;
		public event OnCreateActionModeEventHandler OnCreateActionModeEvent;

		public delegate void OnActionItemClickedEventHandler(ActionMode mode, IMenuItem item) ;
		public event OnActionItemClickedEventHandler OnActionItemClickedEvent;

		public delegate void OnDestroyActionModeEventHandler(ActionMode mode);
		public event OnDestroyActionModeEventHandler OnDestroyActionModeEvent;

		/// <summary>
		/// Set to true by OnCreateActionMode and to false by OnActionItemClicked.
		/// OnDestroyActionMode leaves it as it was.
		/// </summary>
		private bool m_bClearSelection;

		public bool IsSelectionCleared { get { return m_bClearSelection;} }

		public bool OnActionItemClicked (ActionMode mode, IMenuItem item)
		{
			m_bClearSelection = false;
			if (OnActionItemClickedEvent != null) 
			{
				OnActionItemClickedEvent.Invoke (mode, item);
			}
			// Returning false reports the click as not consumed here, whatever the handler did.
			return false;
		}

		public bool OnCreateActionMode (ActionMode mode, IMenu menu)
		{
			m_bClearSelection = true;
			if (OnCreateActionModeEvent != null) 
			{
				OnCreateActionModeEvent.Invoke (mode, menu);
			}
			// Returning true lets Android go on and start the action mode.
			return true;
		}

		public void OnDestroyActionMode (ActionMode mode)
		{
			if (OnDestroyActionModeEvent != null) 
			{
				OnDestroyActionModeEvent.Invoke (mode);
			}
		}

		public bool OnPrepareActionMode (ActionMode mode, IMenu menu)
		{
			// The menu is never changed here, so preparation always succeeds.
			return true;
		}
	}
}
