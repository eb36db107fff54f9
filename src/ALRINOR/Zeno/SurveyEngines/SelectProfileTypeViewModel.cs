/*
 * Wizard page for choosing whether a realtime profile uses an internet, radio or beacon source. It
 * keeps one of the three items active and replaces the profile's device and connection to match
 * the choice. A type is picked either through the SelectProfileType command or by an item's
 * IsActive changing, which ActiveChanged forwards to SetProfileType. Setting Parameters activates
 * the item matching the profile's current type. Wizard then returns the follow-on wizard for the
 * resulting connection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS.Realtime;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
	using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
	/// <summary>
	/// View model class for selecting a realtime profile type.
	/// </summary>
	class SelectProfileTypeViewModel : MvxViewModel, IWizardPage
	{
		private static readonly ILog log = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);
		private string m_strName;
		private object[] m_arrParams = null; 
		private string m_strDescription;
		private IRealtimeProfile m_rtkProfile;
		private string m_strTitle = Strings.SelectProfType;
		private ObservableCollection<SelectableListViewItem> m_lstProfileTypeItems = new ObservableCollection<SelectableListViewItem>();
		private SelectableListViewItem m_itemRadioProfile;
		private SelectableListViewItem m_itemBeaconProfile;
		private SelectableListViewItem m_itemInternetProfile;
		private MvxCommand<SelectableListViewItem> m_showSettingsCmd;
		private MvxCommand<SelectableListViewItem> m_cmdSelProfileType;
		/// <summary>
		/// Set while ActiveChanged runs SetProfileType. SetProfileType itself changes IsActive on
		/// items, so without this flag it would re-enter through the same handler.
		/// </summary>
		private bool m_IsActiveChanging;

		#region construction and finalization
		public SelectProfileTypeViewModel()
		{
			try 
			{
				// create profile items
				m_itemInternetProfile = new SelectableListViewItem () 
				{ 
					Name = Strings.InternetProfName, 
					Description = Strings.InternetProfileDesc, 
					NotifyIsActiveChangedProperty = true
				};

				m_itemRadioProfile = new SelectableListViewItem () 
				{ 
					Name = Strings.RadioProfName, 
					Description = Strings.RadioProfileDesc,
					NotifyIsActiveChangedProperty = true
				};

				m_itemBeaconProfile = new SelectableListViewItem () 
				{ 
					Name = Strings.BeaconProfName,
					Description = Strings.BeaconProfileDesc, 
					NotifyIsActiveChangedProperty = true
				};

				m_itemInternetProfile.Image = "Rtk_Internet";
				m_itemRadioProfile.Image = "Rtk_Radio";
				m_itemBeaconProfile.Image = "Rtk_Beacon";

				SelectableListViewItem[] profiles = 
				{
					m_itemInternetProfile,
					m_itemRadioProfile,
					m_itemBeaconProfile
				};

				// Each item is watched so that an IsActive change made from the view also updates
				// the profile.
				foreach(SelectableListViewItem profile in profiles)
				{
					m_lstProfileTypeItems.Add(profile);
					profile.PropertyChanged += ActiveChanged;
				}
					
				Items = m_lstProfileTypeItems;
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}
		#endregion

		/// <summary>
		/// Reacts only to an item becoming active. Deactivations are ignored, such as the ones
		/// SetProfileType makes when it clears the other items.
		/// </summary>
		private void ActiveChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			SelectableListViewItem itemProfile = sender as SelectableListViewItem;
			if(null == itemProfile)
				return;
			
			if (e.PropertyName == "IsActive" && itemProfile.IsActive && !this.m_IsActiveChanging) 
			{
                m_IsActiveChanging = true;
                SetProfileType(itemProfile);
				m_IsActiveChanging = false;
			}
		}

		#region Properties

		public ObservableCollection<SelectableListViewItem> Items
		{
			get { return m_lstProfileTypeItems; }
			set
			{
				m_lstProfileTypeItems = value;
				RaisePropertyChanged(()=>Items);
			}
		}

		public ICommand SelectProfileType
		{
			get 
			{ 
				m_cmdSelProfileType = m_cmdSelProfileType ?? new MvxCommand<SelectableListViewItem>(SetProfileType);
				return m_cmdSelProfileType; 
			}
		}

		/// <summary>
		/// Clears every active item first, so after the call only the chosen item is active. If the
		/// name matches none of the three items, the profile is left unchanged.
		/// </summary>
		private void SetProfileType(SelectableListViewItem item)
		{
			try 
			{
				foreach(SelectableListViewItem profileItem in m_lstProfileTypeItems) 
				{
					if (profileItem.IsActive)
						profileItem.IsActive = false;
				}

				item.IsActive = true;

                // Items are matched by display name. A type whose device and connection do not
                // already match replaces both on the shared profile, discarding earlier settings.
                IRealtimeDevice device = this.m_rtkProfile.Device;
                if (item.Name == m_itemInternetProfile.Name) 
				{
					if (device != null && device.SourceConnection is InternetConnection)
						return;
					this.m_rtkProfile.Device = new MobilePhone ();
					this.m_rtkProfile.Device.SourceConnection = new InternetConnectionActive();
				}
				else if (item.Name == m_itemRadioProfile.Name)
				{
					// The BeaconRadio test keeps a beacon device from being accepted as a plain
					// radio; otherwise switching from beacon to radio would keep the beacon
					// device.
					if (device is Radio && !(device is BeaconRadio) && device.SourceConnection is RadioConnection)
						return;
					this.m_rtkProfile.Device = new Radio ();
					this.m_rtkProfile.Device.SourceConnection = new RadioConnection ();
				} 
				else if (item.Name == m_itemBeaconProfile.Name) 
				{
					if (device is BeaconRadio && device.SourceConnection is RadioConnection)
						return;
					this.m_rtkProfile.Device = new BeaconRadio ();
					this.m_rtkProfile.Device.SourceConnection = new RadioConnection ();
				}
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}
		#endregion

		#region IWizardPage implementation

		public string Title
		{
			get 
			{
				return m_strTitle;
			}
			set
			{
				m_strTitle = value;
				RaisePropertyChanged(()=>Title);
			}
		}

		public void Activate ()
		{
		}

		public bool Deactivate (PageNavigationType eType)
		{
			return base.Close (this);
		}

		/// <summary>
		/// Unlike the other pages here, this page reports a follow-on wizard, which Wizard
		/// supplies.
		/// </summary>
		public bool HasWizard ()
		{
			return true;
		}

		public object[] Parameters 
		{
			get 
			{ 
				return m_arrParams; 
			}
			set 
			{ 
				m_arrParams = value; 

                try
                {
					foreach(object param in m_arrParams) 
					{
						if(param is IRealtimeProfile)
						{
							m_rtkProfile = param as IRealtimeProfile;
						}
					}

					// select profile item
					SelectableListViewItem itemProfile = m_itemInternetProfile;
					if (m_rtkProfile.Type == RealtimeProfileType.Internet || m_rtkProfile.Type == RealtimeProfileType.IBSS)
					{
						itemProfile = m_itemInternetProfile;
					} 
					else if (m_rtkProfile.Type == RealtimeProfileType.Radio) 
					{
						if (m_rtkProfile.Device is BeaconRadio) 
						{
							itemProfile = m_itemBeaconProfile;
						} 
						else 
						{
							itemProfile = m_itemRadioProfile;
						}
					}
					// Applies the type at once. A device and connection that already match the
					// type are kept, so reopening an existing profile keeps its settings.
					SetProfileType(itemProfile);
                }
                catch (Exception ex)
                {
                    log.Error (ex);
                }
			}
		}

		/// <summary>
		/// Chooses InternetWizard or RadioWizard from the connection that SetProfileType left on
		/// the profile, and hands it the same Parameters. Any other connection leaves page null;
		/// the exception from setting its Parameters is logged and null is returned.
		/// </summary>
		public IWizard Wizard 
		{
			get 
			{
				IWizard page = null;
				try 
				{
					IRealtimeSourceConnection source = m_rtkProfile.Device.SourceConnection;
					if (source is InternetConnection) 
					{
						page = new InternetWizard ();
					} 
					else if (source is RadioConnection) 
					{
						page = new RadioWizard ();
					}
					page.Parameters = this.Parameters;
				}
				catch (Exception ex) 
				{
					log.Error (ex);
				}
				return page;
			}
		}
		#endregion
	}
}
