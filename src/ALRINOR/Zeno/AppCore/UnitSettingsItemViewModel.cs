/*
 * Settings entry for the length unit: its subtitle shows the current unit, and selecting it opens
 * a list dialog of three unit codes resolved through a scalar reference factory. When the dialog
 * closes with OK, the chosen code is turned back into a unit, stored in UnitSettings, saved with
 * the system settings and shown in the subtitle.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.AppCore
{
    public class UnitSettingsItemViewModel : SettingsItemViewModel
    {
        /// <summary>
        /// Hides the inherited log so errors are logged under this type.
        /// </summary>
        private static readonly new ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private UnitSettings m_unitSettings;
        private IScalarReferenceFactory m_scalarRefFactory;
        private SelectionListDialogViewModel m_dlgUnitSettings;
        private SortedList<int, SelectableListViewItem> m_slstCode2UnitItems;

        public UnitSettingsItemViewModel(): base()
        {
            try
            {
                Title = Strings.SetUnitTitle;
                m_unitSettings = (UnitSettings)ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name);
                Subtitle = GetUnitSubtitle();
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void Selected()
        {
            try
            {
                // The dialog, factory and code lookup are built once, on the first selection, and
                // reused afterwards, so the close handler is attached only once.
                if (m_dlgUnitSettings == null)
                {
                    m_dlgUnitSettings = new SelectionListDialogViewModel();
                    m_dlgUnitSettings.Title = Strings.SelectUnit;
                    m_dlgUnitSettings.OnClosed += UnitSettingsDialog_OnClosed;
                    m_scalarRefFactory = new ScalarReferenceFactoryClass();
                    // Keyed by code, so Values come out in ascending code order (101, 102, 103)
                    // rather than in array order.
                    m_slstCode2UnitItems = new SortedList<int, SelectableListViewItem>();
                    foreach (int code in new int[] { 101, 103, 102 })
                    {
                        
                        var itemUnit = m_scalarRefFactory.GetScalarReferenceByType(code);
                        var viewItem = new SelectableListViewItem
                        {
                            Name = itemUnit.Name,
                            Value = code
                        };
                        m_slstCode2UnitItems.Add(code, viewItem);
                    }
                    m_dlgUnitSettings.Items = new List<SelectableListViewItem>(m_slstCode2UnitItems.Values);
                }
                // Preselects the stored unit each time the dialog opens, so an earlier cancelled
                // choice does not carry over. A stored code outside the three throws
                // KeyNotFoundException, which is logged, and the dialog is not shown.
                m_dlgUnitSettings.SelectedItem = (SelectableListViewItem)m_slstCode2UnitItems[m_unitSettings.UnitOfLength.Code];
                MvxExtensions.ShowDialogViewModel(null, m_dlgUnitSettings);
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
        }

        private string GetUnitSubtitle()
        {
            // Gives the name, then the abbreviation in brackets; for example, a unit named Foot
            // with abbreviation ft becomes Foot (ft).
            return string.Format("{0} ({1})", m_unitSettings.UnitOfLength.Name, m_unitSettings.UnitOfLength.Abbreviation);
        }

        private void UnitSettingsDialog_OnClosed(DialogViewResult result)
        {
            try
            {
                // Cancel changes nothing here. The item's Value holds the int code set when the
                // list was built, which is cast back and resolved again.
                if (result == DialogViewResult.OK)
                {
                    //Save into system settings
                    m_unitSettings.UnitOfLength = m_scalarRefFactory.GetScalarReferenceByType((int)m_dlgUnitSettings.SelectedItem.Value);
                    ZenoApp.GetInstance().SystemSettings.Save();
                    //Display current unit name
                    Subtitle = GetUnitSubtitle();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
