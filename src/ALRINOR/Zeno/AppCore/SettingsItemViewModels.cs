/*
 * Provides entries for a settings list. Each item has a title, a subtitle and an enabled state,
 * and every set of these raises a change notification. By default its SelectedCommand calls the
 * overridable Selected hook. The activatable variant adds an IsActive flag that notifies only when
 * its value really changes.
 */
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using System.Windows.Input;

namespace ALRINOR.Zeno.AppCore
{
	public class SettingsItemViewModel : BaseViewModel
	{
		private string m_strTitle;
		public string Title {
			get { 
				return m_strTitle;
			}
			set { 
				m_strTitle = value;
				this.RaisePropertyChanged (() => Title);
			}
		}

		private string m_strSubtitle;
		public string Subtitle {
			get { 
				return m_strSubtitle;
			}
			set { 
				m_strSubtitle = value;
				this.RaisePropertyChanged (() => Subtitle);
			}
		}

		/// <summary>
		/// Items start enabled unless a caller sets this to false.
		/// </summary>
		private bool m_bIsEnabled = true;
		public bool IsEnabled {
			get { 
				return m_bIsEnabled;
			}
			set { 
				m_bIsEnabled = value;
				this.RaisePropertyChanged (() => this.IsEnabled);
			}
		}

		/// <summary>
		/// The constructor always assigns a command, so this is false only if SelectedCommand is
		/// later set to null. Replacing the command raises no notification for this property.
		/// </summary>
		public bool HasCommand
		{
			get
			{
				return this.SelectedCommand != null;
			}
		}

		public ICommand SelectedCommand { get; set; }

		public SettingsItemViewModel()
		{
			// Binding Selected here lets subclasses react to selection by overriding one method
			// instead of replacing the command.
			this.SelectedCommand = new MvxCommand (this.Selected);
		}

	    /// <summary>
	    /// Empty by default, so selecting a plain item has no effect.
	    /// </summary>
	    protected virtual void Selected()
	    {
	    }
	}

	public class ActivatableSettingsItemViewModel : SettingsItemViewModel
	{
		protected bool m_bIsActive;
		public virtual bool IsActive
		{
			get {
				return m_bIsActive;
			}
			set {
				// Setting the same value returns early, so no notification is raised.
				if (m_bIsActive == value)
				{
					return;
				}
				m_bIsActive = value;
				this.RaisePropertyChanged (() => this.IsActive);
			}
		}
	}
}
