/*
 * Wizard page that asks for the Disto instrument height and shows it in the unit of length from
 * the system settings. Activate loads the stored height into Height, and moving Next writes the
 * edited value back to the general settings and saves them.
 */
using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using System.Reflection;

namespace ALRINOR.Zeno.SurveyEngines
{
    using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
    internal class DistoControlMeasureHeightViewModel : MvxViewModel, IWizardPage
    {
        #region Logger
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Events
        public event PageValidationEvents.OnErrorEventHandler OnError;
        #endregion

        #region Title

        string _title;

        #endregion

        #region Ctor
        public DistoControlMeasureHeightViewModel()
        {
            Title = Strings.DistoMeasureHeightTitle;
            // The unit abbreviation is read once here, so a later change to the unit settings does
            // not reach a page that already exists.
            UnitSettings oUnitSettings = ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name) as UnitSettings;
            this.Unit = oUnitSettings.UnitOfLength.Abbreviation;
        }
        #endregion

        #region Properties

        double m_height;
        string m_unit;


        public double Height
        {
            get { return m_height; }
            set
            {
                m_height = value;
                RaisePropertyChanged(() => Height);
            }
        }

        public string Unit
        {
            get { return m_unit; }
            set
            {
                m_unit = value;
                RaisePropertyChanged(() => Unit);
            }
        }

        #endregion

        #region IWizardPage Members

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                this.RaisePropertyChanged(() => Title);
            }
        }

        public void Activate()
        {
            // Without general settings the field starts at zero instead of a stored value.
            if (null == DistoMeasurementEngine.Settings.General)
            {
                Height = 0;
                return;
            }
            Height = DistoMeasurementEngine.Settings.General.InstrumentHeight;
        }

        public bool Deactivate(PageNavigationType eType)
        {
            // Only forward navigation stores the height; going back discards any edit. This page
            // never blocks navigation.
            if (eType == PageNavigationType.Next)
            {
                Disto.DistoSettings settings = DistoMeasurementEngine.Settings;

                settings.General.InstrumentHeight = Height;
                settings.Save();
            }
            return true;
        }

        /// <summary>
        /// This page has no sub-wizard, which matches the null Wizard property.
        /// </summary>
        public bool HasWizard()
        {
            return false;
        }

        #endregion

        public object[] Parameters
        {
            get { return null; }
            set { }
        }
        public IWizard Wizard { get { return null; } }

    }
}
