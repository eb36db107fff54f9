/*
 * Builds the rows of a list that shows what a measurement system's device can read. Top-level
 * readings are shown directly, and each category becomes a header row followed by its readings,
 * which stay hidden until the header is toggled. InitFromBundle finds the system by the Guid in
 * the "MeasurementSystem" bundle entry, fills AllItems, and exposes the visible subset as Items.
 * Tapping a reading calls ShowDetail, which stores it in m_CurrentReading and opens the definition
 * view. The edited values come back as a messenger notification handled by DetailChanged, which
 * depends on that stored reading, updates the row and saves the system.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using log4net;
using System.Reflection;
using System.Windows.Input;
using ALRINOR.Zeno.SurveyDevices;

namespace ALRINOR.Zeno.Measuring
{
	public class MeasurementDeviceCapabilitiesViewModel : MvxViewModel
	{
		private static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		/// <summary>
		/// Stays null when no supported system has the requested Id; in that case AllItems and
		/// Items are never created.
		/// </summary>
		private IMeasurementSystem m_CurrentSystem;
		/// <summary>
		/// Set by ShowDetail before the detail view opens and read by DetailChanged when its reply
		/// arrives.
		/// </summary>
		private IReadingDefinition m_CurrentReading;

		/// <summary>
		/// Always replaced by a new list, never changed in place, so each rebuild raises
		/// PropertyChanged for bindings.
		/// </summary>
		public List<SelectableListViewItem> Items { get; set; }

		#region Constructor

		public MeasurementDeviceCapabilitiesViewModel (IMvxMessenger messenger)
		{
			// The token is stored because the MvvmCross messenger drops a subscription once its
			// token is garbage collected.
			this.m_Token = messenger.Subscribe<ChangeNotification<IDictionary<string, string>> > (DetailChanged);
		}

		protected override void InitFromBundle (IMvxBundle parameters)
		{
			try {
				// A missing key or a malformed Guid throws, lands in the catch below and leaves
				// both lists unset.
				var systemId = Guid.Parse (parameters.Data ["MeasurementSystem"]);
				// SingleOrDefault returns null when no system matches and throws if two systems
				// share the Id.
				m_CurrentSystem = MeasurementSystems.Instance.SupportedSystems.SingleOrDefault (s => s.Id == systemId);
				if (m_CurrentSystem != null) {
					AllItems = new List<SelectableListViewItem> ();
					var items = m_CurrentSystem.Device.Model.Capabilities.SupportedValues;
					if (items != null && items.Count () > 0) {
						AllItems.AddRange (items.Select (d => new MeasurementDeviceCapabilityItem (this, d)).ToList ());
					}
					var cats = m_CurrentSystem.Device.Model.Capabilities.SupportedCategories;
					if (cats != null && cats.Count () > 0) {
						// Each header is added just before its own hidden readings, so the list
						// order is header, then its children. For example, category "A" with
						// readings a1 and a2 gives the rows A, a1, a2, with a1 and a2 hidden.
						foreach (var item in cats) {
							MeasurementDeviceCapabilityItem newCat;
							AllItems.Add (newCat = new MeasurementDeviceCapabilityItem (this, item));
							AllItems.AddRange (item.SupportedValues.Select (d => new MeasurementDeviceCapabilityItem (newCat, d) { IsVisible = false }).ToList ());
						}
					}
					Items = new List<SelectableListViewItem> (AllItems.Where (x => x.IsVisible));
					this.RaisePropertyChanged (() => Items);
				}
			} catch (Exception ex) {
				log.Error (ex);
			}
		}

		#endregion

		#region Properties

		public List<SelectableListViewItem> AllItems { get; set; }

		#endregion

		#region Commands

		private IMvxCommand _itemClickedCommand;
		private MvxSubscriptionToken m_Token;

		public ICommand ItemClickedCommand {
			get {
				// Only rows whose Parent is the view model act: the row's ReadingCategory is
				// passed on to toggle that category.
				_itemClickedCommand = _itemClickedCommand ?? new MvxCommand<MeasurementDeviceCapabilityItem>((MeasurementDeviceCapabilityItem item) => {
					var vm = item.Parent as MeasurementDeviceCapabilitiesViewModel;
					vm?.ShowHideCategoryItems (item.ReadingCategory);
				});
				return _itemClickedCommand;
			}
		}

		private void DetailChanged (ChangeNotification<IDictionary<string, string>> message)
		{
			try {
				// Any notification with another cookie is ignored, because other screens can
				// publish the same message type.
				if (!message.Cookie.Equals ("ReadingDetailUpdate"))
					return;
				SelectableListViewItem it = null;
				// The payload is keyed by the reading's Name, and its value becomes the new alias.
				m_CurrentReading.AliasName = message.Payload [m_CurrentReading.Name];
				if (message.Payload.ContainsKey ("CategoryName")) {
					string cat = message.Payload ["CategoryName"];
					if (cat != null && cat.Length > 0) {
						// Reading names can repeat across categories, so the search first keeps
						// rows under a header with the given category name. It searches Items, so
						// the row is found only while its category is expanded.
						it = Items.Where (x => (x as MeasurementDeviceCapabilityItem).Parent is MeasurementDeviceCapabilityItem).ToList ().
							 Where (x => ((x as MeasurementDeviceCapabilityItem).Parent as MeasurementDeviceCapabilityItem).Name.Equals (cat)).
								FirstOrDefault (x => x.Name.Equals (m_CurrentReading.Name));
						it.Description = m_CurrentReading.AliasName;
					}
				} else {
					it = Items.Where (x => x.Name.Equals (m_CurrentReading.Name)).SingleOrDefault ();
					it.Description = m_CurrentReading.AliasName;
				}
				// bool.Parse accepts only "True" or "False" (case-insensitive) and throws for
				// anything else. Setting IsActive on the row also writes
				// Definition.UsedAsAttribute and saves.
				it.IsActive = bool.Parse (message.Payload ["UsedAsAttribute"]);
				Save ();
			} catch (Exception ex) {
				log.Error (ex);
			}
		}

		#endregion

		#region Helper

		internal void ShowDetail (IReadingDefinition definition, string categoryName = null)
		{
			try {
				m_CurrentReading = definition;
				// "Name" carries the alias and "SystemName" carries the reading's fixed Name.
				// CategoryName is null for top-level readings.
				ShowViewModel<MeasurementValueDefinitionViewModel> (
					new MvxBundle (new Dictionary<string, string> () {
					{ "Name", definition.AliasName },
					{ "SystemName", definition.Name },
					{ "MeasurementSystem", m_CurrentSystem.Id.ToString () },
					{ "CategoryName", categoryName },
				}));
			} catch (Exception ex) {
				log.Error (ex);
			}
		}

		internal void ShowHideCategoryItems (IReadingCategory cat)
		{
			try {
				// Flips visibility of every row whose parent header has the category's name.
				// Select with ToList forces the assignments to run; the projected values are
				// discarded.
				AllItems.
					Where (x => (x as MeasurementDeviceCapabilityItem).Parent is MeasurementDeviceCapabilityItem).ToList ().
					Where (x => ((x as MeasurementDeviceCapabilityItem).Parent as MeasurementDeviceCapabilityItem).Name.Equals (cat.Name)).
					Select (x => x.IsVisible = !x.IsVisible).ToList ();
				// Swaps the matching header's Image: "Open" becomes "Close" and anything else
				// becomes "Open".
				AllItems.
					Where (x => x.Name.Equals (cat.Name)).
					Select (x => x.Image = (x.Image == "Open" ? "Close" : "Open")).ToList ();
				Items = new List<SelectableListViewItem> (AllItems.Where (x => x.IsVisible));
				this.RaisePropertyChanged (() => Items);
			} catch (Exception ex) {
				log.Error (ex);
			}
		}

		/// <summary>
		/// Persists the whole system, including every definition's alias and attribute flag.
		/// </summary>
		internal void Save ()
		{
			m_CurrentSystem?.Save ();
		}

		#endregion
}
}
