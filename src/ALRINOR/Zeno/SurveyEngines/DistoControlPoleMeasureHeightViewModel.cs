/*
 * View model for editing the instrument height held in the shared Disto settings, shown with the
 * abbreviation of the system's configured length unit. Height reads and writes the settings object
 * directly, so edits reach it before any save. Apply saves the settings and closes the view,
 * Cancel closes without saving, and exceptions in either command are logged, not rethrown.
 */
using System;
using System.Reflection;

using MvvmCross.Core.ViewModels;

using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.SurveyEngines
{
    class DistoControlPoleMeasureHeightViewModel : MvxViewModel
    {
        #region Private members

        /// <summary>
        /// Same instance as DistoMeasurementEngine.Settings, so Height edits are visible to the
        /// engine at once.
        /// </summary>
        private readonly Disto.DistoSettings  m_settings;
        
        private OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
        private string m_unit;

        #endregion Private members

        #region Constructor

        public DistoControlPoleMeasureHeightViewModel()
        {
            m_settings = DistoMeasurementEngine.Settings;
            
            AcceptCancelMenubarViewModel                   = new OkCancelMenubarViewModel();
            AcceptCancelMenubarViewModel.Apply             = new MvxCommand(() => {try { m_settings.Save(); Close(this); } catch (Exception ex) { log.Error(ex); } });
            AcceptCancelMenubarViewModel.Cancel            = new MvxCommand(() => { try { Close(this); } catch (Exception ex) { log.Error(ex); } });
            // Read once at construction, so later changes to the unit setting don't update this
            // label.
            Unit = (((IPropertySet)ZenoApp.GetInstance().SystemSettings).Get(UnitSettings.Name) as UnitSettings).UnitOfLength.Abbreviation;
            
        }
        #endregion #region Constructor

        #region Properties

        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel
        {
            get { return m_acceptCancelMenubarViewModel; }
            set { m_acceptCancelMenubarViewModel = value; this.RaisePropertyChanged(() => this.AcceptCancelMenubarViewModel); }
        }
        
        public double Height
        {
            get { return m_settings.General.InstrumentHeight; }
            set { m_settings.General.InstrumentHeight = value; this.RaisePropertyChanged(() => Height); }
        }

   
        public string Unit
        {
            get { return m_unit; }
            set { m_unit = value; this.RaisePropertyChanged(() => Unit); }
        }

        #endregion Properties

      

        #region Members

        /// <summary>
        /// Logger named after the declaring type, used by both command handlers' catch blocks.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Members
    }
}
