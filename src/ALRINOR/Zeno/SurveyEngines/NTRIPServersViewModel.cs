/*
 * Shows the realtime data servers held by the engine's server manager as a list on a profile
 * wizard page. When the wizard finishes, it writes the chosen server into the profile's internet
 * connection. The list has two modes that share m_lstSelectedItems. In normal mode a tap marks one
 * item active and sets m_serverSelected. In multi-selection mode, started by SelectItems, taps
 * toggle items for deletion. Add and edit open an NTRIPServerViewModel dialog with this page's
 * Parameters. Delete confirms first, then removes, saves and rebuilds. A realtime-server
 * notification replaces the selection and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.SurveyEngines
{
	using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
	class NTRIPServersViewModel : MvxViewModel, IWizardPage, IMultiSelectionViewModel, IPageValidationEvents
	{
		private static readonly ILog log = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);
		private string m_strTitle = Strings.SelectServer;
		private object[] m_arrParams = null; 
		private bool m_bSelectionStarted = false;
		private MvxCommand m_cmdAddServer;
		private MvxCommand m_cmdDelSelection;
		private IRealtimeProfile m_rtkProfile;
        private MvxCommand m_cmdClearSelection;
        private MvxCommand m_cmdShowProperties;
        private MvxCommand m_cmdShareSelection;
        /// <summary>
        /// Created on the first delete request and reused afterwards, so its OnClosed handler is
        /// attached only once.
        /// </summary>
        private IDialogViewModel m_dlgConfirmDelete = null;
		private RealtimeDataServer m_serverSelected = null;
		/// <summary>
		/// The one item shown as active; SelectDataServer clears its flags before it activates
		/// another item.
		/// </summary>
		private NTRIPServerItem m_activeItem = null;
		private RealtimeDataServerManager m_serverManager = null;
		/// <summary>
		/// Kept so the finalizer can unsubscribe; being readonly, it is set only in the
		/// constructor.
		/// </summary>
		private readonly MvxSubscriptionToken m_mvxSubToken = null;
        /// <summary>
        /// Items picked in multi-selection mode; OnSelectionChanged reports their count, and
        /// DlgConfirmDelete_OnClosed deletes exactly these servers.
        /// </summary>
        private List<NTRIPServerItem> m_lstSelectedItems;
        private MvxCommand<NTRIPServerItem> m_cmdSelectItems;
		private MvxCommand<NTRIPServerItem> m_selectServerCmd;
		private ObservableCollection<NTRIPServerItem> m_lstNTRIPServerItems;

		#region construction and finalization
		public NTRIPServersViewModel()
		{
			try 
			{
				IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
				m_mvxSubToken = messenger.Subscribe<MvxNotificationMessage>(
					OnNotificationMessage);

				// Must be created before AddListItems runs, because each list item copies this
				// command into its ShowProperties.
				m_cmdShowProperties = new MvxCommand(EditDataServer);
				
				m_serverManager = GNSSMeasurementEngine.RealtimeDataServerManager;
				AddListItems();

				m_lstSelectedItems = new List<NTRIPServerItem> ();

				// No server is selected yet, so AddListItems marked nothing active; the first
				// server becomes both the active item and the selected server. Index 0 of the list
				// and of the manager agree because AddListItems builds items in manager order.
				if (m_lstNTRIPServerItems.Count > 0) 
				{
					m_lstNTRIPServerItems [0].IsActive = true;
					m_activeItem = m_lstNTRIPServerItems [0];
					m_serverSelected = m_serverManager [0];
				}
			}
			catch (Exception ex) 
			{
				// Errors are logged and not rethrown, so construction completes with whatever
				// state was reached.
				log.Error (ex);
			}
		}	

		/// <summary>
		/// Unsubscribes from the messenger when the object is finalized; any failure there is
		/// swallowed.
		/// </summary>
		~NTRIPServersViewModel(){
			try {
				if(null != m_mvxSubToken) {
					Mvx.Resolve<IMvxMessenger>().Unsubscribe<MvxNotificationMessage>(m_mvxSubToken);
				}
			}
			catch(Exception){}    
		}
		#endregion

		#region Properties
		public ObservableCollection<NTRIPServerItem> Items
		{
			get { return m_lstNTRIPServerItems; }
			set
			{
				m_lstNTRIPServerItems = value;
				RaisePropertyChanged(()=>Items);
			}
		}

		public ICommand SelectServer
		{
			get 
			{ 
				// Created lazily on first read and then reused, so every binding gets the same
				// command instance.
				m_selectServerCmd = m_selectServerCmd ?? new MvxCommand<NTRIPServerItem>(SelectDataServer);
				return m_selectServerCmd; 
				 
			}
		}

		public ICommand AddServer
		{
			get 
			{ 
				m_cmdAddServer = m_cmdAddServer ?? new MvxCommand(AddDataServer);
				return m_cmdAddServer; 
			}
		}

		public RealtimeDataServer SelectedDataServer
		{
			get { return m_serverSelected; }
		}
		#endregion

		#region private interface implementation

        /// <summary>
        /// Reports the current count, for example 2 after two taps in multi-selection mode, or 0
        /// after a clear.
        /// </summary>
        private void FireOnSelectionChangedEvent()
		{
            if (OnSelectionChanged != null)
                OnSelectionChanged(m_lstSelectedItems.Count);
        }

        /// <summary>
        /// Leaves multi-selection mode, empties the selection, tells listeners the count is now 0,
        /// and then unmarks every item.
        /// </summary>
        private void ClearServerSelection()
		{
            try 
			{
				SelectionStarted = false;
                m_lstSelectedItems.Clear();
                FireOnSelectionChangedEvent();
				foreach (NTRIPServerItem item in m_lstNTRIPServerItems) 
				{
					item.IsSelected = false;
				}
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

		/// <summary>
		/// Rebuilds the list from scratch in manager order. An item is active only when
		/// m_serverSelected is non-null and has the same Name; that item becomes m_activeItem.
		/// Names are compared rather than references, so a server object that arrives by
		/// notification still matches. Assigning Items raises a property change so the view binds
		/// to the new collection.
		/// </summary>
		private void AddListItems()
		{
			try 
			{
                m_lstNTRIPServerItems = new ObservableCollection<NTRIPServerItem>();
				m_activeItem = null;
				for (int iPos = 0; iPos < m_serverManager.Count; iPos++) 
				{
					RealtimeDataServer server = m_serverManager [iPos];
					NTRIPServerItem item = new NTRIPServerItem () 
					{
						Name = server.Name,
						ShowProperties = m_cmdShowProperties,
						Description = server.UseNTRIP ? "NTRIP Server" : "Using GPUID",
                        Value = server, 
						Image = "Menu_Points_Light",
						NotifyIsActiveChangedProperty = true,
                        IsActive = false == (m_serverSelected == null) && m_serverSelected.Name == server.Name
					};
					if (item.IsActive)
						m_activeItem = item;
					m_lstNTRIPServerItems.Add (item);
				}

				this.Items = m_lstNTRIPServerItems;
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

		/// <summary>
		/// Opens the server dialog with no server loaded, passing on this page's Parameters, which
		/// carry the profile.
		/// </summary>
		private void AddDataServer()
		{
			try 
			{
				NTRIPServerViewModel viewModel = new NTRIPServerViewModel ();
				viewModel.Parameters = Parameters;
				this.ShowDialogViewModel(viewModel);
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

		/// <summary>
		/// Same dialog as AddDataServer, preloaded with SelectedDataServer rather than with the
		/// item whose command was invoked.
		/// </summary>
		protected virtual void EditDataServer()
		{
			try 
			{
				NTRIPServerViewModel viewModel = new NTRIPServerViewModel ();
				viewModel.Parameters = Parameters;
				viewModel.Server = this.SelectedDataServer;
				this.ShowDialogViewModel(viewModel);
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

		/// <summary>
		/// Only asks for confirmation; the deletion itself happens in DlgConfirmDelete_OnClosed.
		/// </summary>
		private void DeleteDataServers()
		{
			try 
			{
				if (m_dlgConfirmDelete == null) 
				{
					m_dlgConfirmDelete = new ConfirmationDialogViewModel ();
					m_dlgConfirmDelete.Title = Strings.DeleteDataServer;
					m_dlgConfirmDelete.Message = Strings.ConfirmDeleteServer;
					m_dlgConfirmDelete.OnClosed += new DialogEvents.OnClosedEventHandler (DlgConfirmDelete_OnClosed);
				}
				this.ShowDialogViewModel((IMvxViewModel)m_dlgConfirmDelete);
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

        private void ShareServers()
		{
			
		}

		/// <summary>
		/// Only OK deletes anything. Servers are removed by ID. If the selected server is among
		/// them, the selection is cleared, so after the rebuild no item is active and Deactivate
		/// refuses to finish until another server is picked. The manager is saved once after all
		/// removals, then selection mode is cleared before the list is rebuilt.
		/// </summary>
		void DlgConfirmDelete_OnClosed(DialogViewResult result)
		{
			try 
			{
				if (result == DialogViewResult.OK) 
				{
					foreach (NTRIPServerItem item in m_lstSelectedItems)
					{
						m_serverManager.RemoveServer ((item.Value as RealtimeDataServer).ID);
						if (ReferenceEquals (item.Value, m_serverSelected))
							m_serverSelected = null;
					}
					m_serverManager.Save ();

					ClearServerSelection ();
					AddListItems ();
				}
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

		/// <summary>
		/// In multi-selection mode a tap toggles the item in or out of m_lstSelectedItems and
		/// reports the new count. Otherwise the tap moves the active mark from the previous item to
		/// this one, makes only this item's image clickable, and records its server as the
		/// selection.
		/// </summary>
		protected virtual void SelectDataServer(NTRIPServerItem itemDataServer)
		{
			try 
			{
				if (m_bSelectionStarted) 
				{
					if (itemDataServer.IsSelected) 
					{
						itemDataServer.IsSelected = false;
						m_lstSelectedItems.Remove (itemDataServer);
					} 
					else 
					{
						itemDataServer.IsSelected = true;
						m_lstSelectedItems.Add (itemDataServer);
					}

					FireOnSelectionChangedEvent();
				} 
				else 
				{
					if (m_activeItem != null) 
					{
						m_activeItem.IsActive = false;
						m_activeItem.IsImageClickable = false;
					}
					itemDataServer.IsActive = true;
					m_activeItem = itemDataServer;
					m_activeItem.IsImageClickable = true;
					m_serverSelected = itemDataServer.Value as RealtimeDataServer;
				}
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

        /// <summary>
        /// Starts multi-selection, or restarts it, with this item as the only entry in
        /// m_lstSelectedItems. It then raises OnSelectionStarted, followed by OnSelectionChanged
        /// with a count of 1.
        /// </summary>
        private void SelectServers(NTRIPServerItem itemRTKServer)
		{
			try 
			{
                if (m_bSelectionStarted) 
                    m_lstSelectedItems.Clear();
                
                	this.SelectionStarted = true;
                itemRTKServer.IsSelected = true;
                m_lstSelectedItems.Add (itemRTKServer);
				if (OnSelectionStarted != null)
					OnSelectionStarted ();

                FireOnSelectionChangedEvent();
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
		}

		/// <summary>
		/// Raises a property change so bound views see the switch between normal and
		/// multi-selection mode.
		/// </summary>
		public bool SelectionStarted {
			get 
			{
				return m_bSelectionStarted;
			}
			set 
			{
				m_bSelectionStarted = value;
				RaisePropertyChanged (()=>SelectionStarted);
			}
		}

		private void ShowErrorMessage (string strMsg)
		{
			if (OnError != null) 
				OnError (strMsg);
		}

		#region observer pattern events

		/// <summary>
		/// Called when there is a notification message for all subscribers.
		/// On a network connection change the selected server is taken
		/// from the message parameters and the list is rebuilt.
		/// </summary>
		private void OnNotificationMessage(MvxNotificationMessage message)
		{
			if(message.Id == MvxNotificationMessage.MessageId.RealtimeDataServer)
			{
				// A parameter that is not a RealtimeDataServer gives null, and the rebuilt list
				// then has no active item.
				m_serverSelected = message.Parameters as RealtimeDataServer;
				AddListItems();
			}
		}

		#endregion

		#region IMultiSelectionViewModel implementation

		public event MultiSelectionViewModelEvents.OnSelectionStartedEventHandler OnSelectionStarted;

		public event MultiSelectionViewModelEvents.OnSelectionChangedEventHandler OnSelectionChanged;

		#endregion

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

		public event PageValidationEvents.OnErrorEventHandler OnError;

		public void Activate ()
		{
		}

		/// <summary>
		/// Only Finish is validated: at least one server must exist and one must be selected,
		/// otherwise OnError is raised and the page stays open. On success the chosen server is
		/// written into the profile's internet connection and the manager is saved. Other
		/// navigation types, and logged exceptions, fall through to closing.
		/// </summary>
		public bool Deactivate (PageNavigationType eType)
		{
			try 
			{
				if(eType == PageNavigationType.Finish)
				{
					if (m_serverManager.Count <= 0 || null == m_serverSelected) 
					{
						ShowErrorMessage (Strings.CreateServer);
						return false;
					}
					(m_rtkProfile.Device.SourceConnection as InternetConnection).Server = m_serverSelected;
					m_serverManager.Save ();
				}
			}
			catch (Exception ex) 
			{
				log.Error (ex);
			}
			return base.Close (this); 
		}

		public bool HasWizard ()
		{
			return false;
		}

		/// <summary>
		/// Stores the array and keeps the last IRealtimeProfile found in it; a null array throws
		/// inside the try and is only logged.
		/// </summary>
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
				}
				catch (Exception ex) 
				{
					log.Error (ex);
				}
			}
		}

		public IWizard Wizard 
		{
			get 
			{	
				return null;
			}
		}
		#endregion

        #region NTRIP Server Selection
        public ICommand SelectItems
        {
            get
            {
                m_cmdSelectItems = m_cmdSelectItems ?? new MvxCommand<NTRIPServerItem>(SelectServers);
                return m_cmdSelectItems;
            }
        }

        public ICommand ClearSelection
		{
			get 
			{ 
                m_cmdClearSelection = m_cmdClearSelection ?? new MvxCommand(ClearServerSelection);
				return m_cmdClearSelection; 
			}
		}

		public ICommand DeleteSelection
		{
			get 
			{ 
                m_cmdDelSelection = m_cmdDelSelection ?? new MvxCommand(DeleteDataServers);
				return m_cmdDelSelection; 
			}
		}

		public ICommand ShareSelection
		{
			get 
			{ 
                m_cmdShareSelection = m_cmdShareSelection ?? new MvxCommand(ShareServers);
				return m_cmdShareSelection; 
			}
		}
		#endregion
	}


	/// <summary>
	/// List item whose button is visible exactly when the item is active, so only the active server
	/// shows it.
	/// </summary>
	class NTRIPServerItem : SelectableListViewItem
	{
        public override bool IsActive
		{
			get
			{
				return base.IsActive;
			}
			set
			{
				base.IsActive = value;
				IsButtonVisible = base.IsActive;
			}
		}

        #region construction and finalization
        public NTRIPServerItem() : base () {}
		#endregion
	}
}
