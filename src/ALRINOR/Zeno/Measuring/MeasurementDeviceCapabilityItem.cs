/*
 * One row type covers three kinds of rows. A category header has the view model as Parent and
 * ReadingCategory set. A reading inside a category has its header row as Parent. A top-level
 * reading has the view model as Parent. The row kind decides what the button does, how far the row
 * is indented and whether a subtitle shows. Reading rows write IsActive through to their
 * definition and save the owning system, found by walking up Parent.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Measuring
{
	public class MeasurementDeviceCapabilityItem : SelectableListViewItem
	{
		/// <summary>
		/// Initial image; the header constructor replaces it with "Open" so ShowHideCategoryItems
		/// can toggle it.
		/// </summary>
		string m_strImage = "Menu_Points_Light";
	
		/// <summary>
		/// Header row: it has no radio button, and Definition is left unset.
		/// </summary>
		public MeasurementDeviceCapabilityItem (MeasurementDeviceCapabilitiesViewModel parent, IReadingCategory cat) : base ()
		{
			this.Parent = parent;
			this.Name = cat.Name;
			this.RadioButtonVisibility = ZenoVisibility.Invisible;
			this.ReadingCategory = cat;
			this.Image = "Open";
			this.ButtonClickCommand = new MvxCommand(() => {
				var vm = this.Parent as MeasurementDeviceCapabilitiesViewModel;
				vm?.ShowHideCategoryItems(cat);
			});
		}

		public MeasurementDeviceCapabilityItem (MeasurementDeviceCapabilityItem parent, IReadingDefinition def) : base ()
		{
			this.Parent = parent;
			this.Definition = def;
			this.Name = def.Name;
			this.Description = def.AliasName;
			// Writing base.IsActive sets the starting state without running the override, so
			// building rows triggers no saves.
			base.IsActive = def.UsedAsAttribute;
			this.IsButtonVisible = true;
			this.IsButtonClickable = true;
			this.ButtonClickCommand = new MvxCommand (() => {
				// Two steps up: first the header row, then the view model that owns it. The
				// header's name goes along so DetailChanged can find this row again.
				var vm = (this.Parent as MeasurementDeviceCapabilityItem).Parent as MeasurementDeviceCapabilitiesViewModel;
				vm?.ShowDetail (this.Definition, parent.Name);
			});
		}

		public MeasurementDeviceCapabilityItem (MeasurementDeviceCapabilitiesViewModel parent, IReadingDefinition def) : base ()
		{
			this.Parent = parent;
			this.Definition = def;
			this.Name = def.Name;
			this.Description = def.AliasName;
			base.IsActive = def.UsedAsAttribute;
			this.IsButtonVisible = true;
			this.IsButtonClickable = true;
			this.ButtonClickCommand = new MvxCommand (() => {
				var vm = this.Parent as MeasurementDeviceCapabilitiesViewModel;
				vm?.ShowDetail (this.Definition);
			});
		}

		public IReadingCategory ReadingCategory { get; set; }

		public override bool IsActive {
			get {
				return base.IsActive;
			}
			// Stores the flag, copies it to the definition, then saves through the view model one
			// Parent step away for top-level readings and two for category readings.
			set {
				base.IsActive = value;
				Definition.UsedAsAttribute = value;
				if (this.Parent is MeasurementDeviceCapabilityItem) {
					var vm = (this.Parent as MeasurementDeviceCapabilityItem).Parent as MeasurementDeviceCapabilitiesViewModel;
					vm?.Save ();
				} else {
					var vm = this.Parent as MeasurementDeviceCapabilitiesViewModel;
					vm?.Save ();
				}
				RaisePropertyChanged (() => IsActive);
			}
		}
	
		public override string Image {
			get {
				return m_strImage;
			}
			set {
				m_strImage = value;
				RaisePropertyChanged (() => Image);
			}
		}

		/// <summary>
		/// Indent is 5 times a level. For example, category readings get 4 × 5 = 20, headers 0 and
		/// top-level readings 5.
		/// </summary>
		public int Padding {
			get {
				var i = 1;
				if (this.Parent is MeasurementDeviceCapabilityItem)
					i = 4;
				else if (this.ReadingCategory != null)
					i = 0;
				return (i * 5);
			}
		}

		/// <summary>
		/// Only category headers hide the subtitle, since they have no alias to show.
		/// </summary>
		public bool IsSubtitleVisible {
			get {
				if (this.ReadingCategory != null)
					return false;
				return true;
			}
		}

		public IReadingDefinition Definition { get; internal set; }

		/// <summary>
		/// Typed as object because it holds either the view model or a header row.
		/// </summary>
		public object Parent { get; internal set; }
}
}
