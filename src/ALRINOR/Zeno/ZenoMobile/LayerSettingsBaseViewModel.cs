/*
 * Base view model for a layer settings list. Initialize runs from InitFromBundle, fetches the
 * application object and fills Items with a single Info entry, which subclasses extend by
 * inserting entries before it. ShowSetting lazily builds a command bound to a ShowLayerSetting
 * that does nothing, so subclasses assign their own command after calling base.Initialize.
 */
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class LayerSettingsBaseViewModel : MvxViewModel
    {
        /// <summary>
        /// This is the bundle key under which callers pass the layer index string.
        /// </summary>
        public const string PARAMETER_INDEX = "Index";
        protected IZenoMobileApplication m_zenoApp;
        private static log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These values are stored as ints in SelectableListViewItem.ID, and the handlers cast them
        /// back to choose the page to open.
        /// </summary>
        public enum SettingItemIDs
        {
            Symbology,
            Attributes,
            Info,
            Layers,
            CoordinateSystem,
            ShapeType
        }
          
        private MvxCommand<SelectableListViewItem> m_cmdShowSetting;

        private ObservableCollection<SelectableListViewItem> m_lstSettingsItems;
        public ObservableCollection<SelectableListViewItem> Items
        {
            get { return m_lstSettingsItems; }
            // Initialize writes the field directly, so filling the list there raises no change
            // notification.
            set { m_lstSettingsItems = value; RaisePropertyChanged(() => Items); }
        }

        public MvxCommand<SelectableListViewItem> ShowSetting
        {
            get
            {
                // The command is built on first read only, and the setter lets subclasses replace
                // it with their own handler.
                m_cmdShowSetting = m_cmdShowSetting ?? new MvxCommand<SelectableListViewItem>(ShowLayerSetting);
                return m_cmdShowSetting;
            }
            set { m_cmdShowSetting = value; }
        }

        public LayerSettingsBaseViewModel() 
            : base()
        {

        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
            // Initialize runs after the framework's own bundle handling and receives the same
            // parameters.
            Initialize(parameters);
        }

        public virtual void Initialize(IMvxBundle parameters)
        {
            try
            {
                // common items
                m_zenoApp = ZenoApp.GetInstance() as IZenoMobileApplication;
                m_lstSettingsItems = new ObservableCollection<SelectableListViewItem>();
                m_lstSettingsItems.Add(new SelectableListViewItem() { ID = (int)SettingItemIDs.Info, Image = "About", Name = Strings.Info, Description = Strings.LayerInfo });
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void ShowLayerSetting(SelectableListViewItem itemSetting)
        {
        }
    }
}
