/*
 * Holds the state shared by the layer symbology screens: it reads the layer index from the
 * navigation bundle, owns the typed symbol editor, and forwards item taps to it through
 * ShowSetting. Subclasses find their layer and symbol in Initialize and write the edited symbol
 * back in UpdateSymbolOnLayer, which the editor calls through its static LayerViewModel.
 */
using System;
using System.Collections.ObjectModel;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Windows.Input;
using log4net;

namespace ALRINOR.Zeno.ZenoMobile
{
	public abstract class EditSymbologyBaseViewModel : MvxViewModel, IDisposable
	{
		/// <summary>
		/// The numeric values are the list item IDs that editors store and switch on.
		/// </summary>
		public enum SymbolSettingItemIDs {
			Symbol = 0,
			Color = 1,
			Size = 2,
			Width = 3,
			OuterColor = 4,
			OuterWidth = 5,
			OuterSize = 6
		};

		public const string PARAMETER_INDEX = "Index";

		private ILayer m_layer;
		ISymbol m_symbol;
		private int m_layerIndex;
		private IZenoMobileApplication m_zenoApp;
		private IMvxMessenger m_messenger;
		private EditSymbolBase m_typedSymbol;
		private MvxCommand<SelectableListViewItem> m_cmdShowSetting;
		private ObservableCollection<SelectableListViewItem> m_lstSettingsItems;
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public abstract void UpdateSymbolOnLayer(ISymbol symbol);

		/// <summary>
		/// Reads straight from the editor, so TypedSymbol must be set before a view binds Items.
		/// </summary>
		public ObservableCollection<SelectableListViewItem> Items
		{
			get
			{
				return m_typedSymbol.Items;
			}
		}

		public ICommand ShowSetting
		{
			get
			{
				// Built on first read and then reused.
				m_cmdShowSetting = m_cmdShowSetting ?? new MvxCommand<SelectableListViewItem>(ShowSymbolSetting);
				return m_cmdShowSetting;
			}
		}

		public ILayer Layer
		{
			get
			{
				return m_layer;
			}
			set
			{
				this.m_layer = value;
			}
		}

		public IZenoMobileApplication ZenoApp 
		{ 
			get 
			{
				return m_zenoApp;
			}
			set 
			{
				this.m_zenoApp = value;
			} 
		}

		public EditSymbolBase TypedSymbol
		{ 
			get 
			{
				return m_typedSymbol;
			}
			set 
			{
				this.m_typedSymbol = value;
			} 
		}

		public EditSymbologyBaseViewModel()
		{
			m_messenger = Mvx.Resolve<IMvxMessenger>();
		}

		~EditSymbologyBaseViewModel()
		{
			Dispose(false);
		}

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			base.InitFromBundle(parameters);
			try
			{
				// Errors during setup are logged here, so a failed Initialize leaves the view
				// model partly set.
				Initialize(parameters);
			}
			catch (Exception exc)
			{
				log.Error(exc);
			}
		}

		public virtual void Initialize(IMvxBundle parameters)
		{
			try
			{
				this.ZenoApp = ALRINOR.Zeno.Framework.ZenoApp.GetInstance() as IZenoMobileApplication;
				IMap map = this.ZenoApp.Map;

				// A value that is not a single integer, such as "2,5", leaves Layer unset here so
				// a subclass can parse it; a missing key throws and is logged.
				if (int.TryParse(parameters.Data[PARAMETER_INDEX], out m_layerIndex))
				{
					this.Layer = map.GetLayer(m_layerIndex);
				}
			}
			catch (Exception exc)
			{
				log.Error(exc);
			}
		}

		public virtual EditSymbolBase GetTypedSymbol(ISymbol symbol)
		{
			// Passing this makes the view model the target of the editor's layer updates.
			return EditSymbolBase.CreateAppropriateSymbolEditor(this, symbol, this.Layer);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
		
		public virtual void ShowSymbolSetting(SelectableListViewItem itemSetting)
		{
			try
			{
				TypedSymbol.ShowAttributePicker(itemSetting);
			}
			catch (Exception exc)
			{
				log.Error(exc);
			}
		}

        public void Dispose()
        {
            // Standard dispose pattern: the finalizer calls Dispose(false), and an explicit
            // Dispose stops the finalizer from running.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
