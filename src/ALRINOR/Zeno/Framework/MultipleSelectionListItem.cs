/*
 * Holds one selectable list row: display text, a separate value and a selected flag, each setter
 * storing the value and raising a change notification for that property so bound views refresh.
 */
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
	public class MultipleSelectionListItem : MvxNotifyPropertyChanged
	{
		#region Fields

		private string m_value;
		private string m_text;

		private bool m_isSelected;
		#endregion  // Fields
		#region Properties

		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				m_text = value;
				RaisePropertyChanged(() => Text);
			}
		}

		public string Value
		{
			get
			{
				return m_value;
			}
			set
			{
				m_value = value;
				RaisePropertyChanged(() => Value);
			}
		}

		public bool IsSelected
		{
			get
			{
				return m_isSelected;
			}
			set
			{
				// Notifies even when the new value equals the old one.
				m_isSelected = value;
				RaisePropertyChanged(() => IsSelected);
			}
		}
		#endregion Properties
	}
}
