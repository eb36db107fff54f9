/*
 * Presents a wizard page where the user picks a tripod or a pole mount for the Disto device. Each
 * mount is a DistoSetupViewModel that carries its own sub-wizard. The choice starts as tripod, is
 * restored from the saved general settings in Activate, and changes through SelectSetupCommand. It
 * is written back to the settings and saved when the user moves Next. Both background colour
 * properties and the Wizard property are derived from SelectedDeviceSetup, so the hosting wizard
 * shows the orientation page only while tripod is chosen.
 */
using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace ALRINOR.Zeno.SurveyEngines
{
    using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
    internal class DistoControlChooseSetupViewModel : MvxViewModel, IWizardPage
    {
        #region Events
        public event PageValidationEvents.OnErrorEventHandler OnError;
        #endregion

        #region Display Properties

        string _title;

        Android.Graphics.Bitmap m_infoImage;
        int m_infoImageId;
        string m_infoText;
        DistoSetupViewModel m_poleSetup;
        DistoSetupViewModel m_selectedDeviceSetup;
        DistoSetupViewModel m_triSetup;
        ICommand m_selectSetupCommand;
        Color m_poleSelectedBgColor;
        Color m_triSelectedBgColor;

        #endregion

        #region Logger
        /// <summary>
        /// Logger for this class; the setup command writes its caught exceptions here.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Ctor
        public DistoControlChooseSetupViewModel()
        {
            Title = Strings.DistoChooseSetupTitle;

            // The pole setup gets an empty sub-wizard and the tripod setup gets a single
            // orientation page, so HasWizard is true only for tripod.
            Wizard poleWizard = new Wizard("", new List<IWizardPage>());
            Wizard triWizard = new Wizard("", new List<IWizardPage>());
            triWizard.Pages.Add(new DistoControlOrientationViewModel());

            TriSetup = new DistoSetupViewModel(DistoSetupType.Tripod,
                                               Strings.DistoChooseSetupTri100Name,
                                               Strings.DistoChooseSetupTri100Description,
                                               Resource.Drawable.disto_s910_ontri,
                                               true)
                                               {
                                                   Wizard = triWizard
                                               };

            PoleSetup = new DistoSetupViewModel(DistoSetupType.Pole,
                                                Strings.DistoChooseSetupPoleName,
                                                Strings.DistoChooseSetupPoleDescription,
                                                Resource.Drawable.disto_s910_onpole,
                                                true)
                                                {
                                                    Wizard = poleWizard
                                                };
            // Tripod is the choice until Activate reads a saved setting.
            SelectedDeviceSetup = TriSetup;

            // The command parameter is the setup type's name as a string, for example "Pole"
            // selects the pole setup.
            SelectSetupCommand = new MvxCommand<string>(enumString =>
            {
                try
                {
                    DistoSetupType oDistoSetupType;
                    
                    // The TryParse result is not checked. Only a value equal to Pole switches to
                    // the pole setup, and any other string, including one that fails to parse,
                    // selects tripod.
                    Enum.TryParse(enumString, out oDistoSetupType);
                    if (oDistoSetupType == DistoSetupType.Pole)
                        SelectedDeviceSetup = PoleSetup;
                    else
                        SelectedDeviceSetup = TriSetup;

                    // The colour properties are computed, not stored, so the view must be told to
                    // re-read both after every change of selection.
                    RaisePropertyChanged(() => PoleSelectedBgColor);
                    RaisePropertyChanged(() => TriSelectedBgColor);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
            );

        }

        #endregion

        #region Properties

        /// <summary>
        /// The selected tile is LightGray and the other is Transparent; with no selection both are
        /// Transparent.
        /// </summary>
        public Color PoleSelectedBgColor
        {
            get { return SelectedDeviceSetup != null && SelectedDeviceSetup.SetupType == DistoSetupType.Pole ? Color.LightGray : Color.Transparent; }
        }
        public Color TriSelectedBgColor
        {
            get { return SelectedDeviceSetup != null && SelectedDeviceSetup.SetupType == DistoSetupType.Tripod ? Color.LightGray : Color.Transparent; }
        }

        public ICommand SelectSetupCommand
        {
            get { return m_selectSetupCommand; }
            set
            {
                m_selectSetupCommand = value;
                RaisePropertyChanged(() => SelectedDeviceSetup);
            }
        }

        public DistoSetupViewModel PoleSetup
        {
            get { return m_poleSetup; }
            set
            {
                m_poleSetup = value;
                RaisePropertyChanged(() => SelectedDeviceSetup);
            }
        }

        public DistoSetupViewModel SelectedDeviceSetup
        {
            get { return m_selectedDeviceSetup; }
            set
            {
                m_selectedDeviceSetup = value;
                RaisePropertyChanged(() => SelectedDeviceSetup);
            }
        }

        public DistoSetupViewModel TriSetup
        {
            get { return m_triSetup; }
            set
            {
                m_triSetup = value;
                RaisePropertyChanged(() => TriSetup);
            }
        }

        #endregion

        #region IWizardPage Members

        public object[] Parameters
        {
            get { return null; }
            set { }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                this.RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Returns the sub-wizard of whichever setup is selected, so the pages that follow this one
        /// depend on the current choice.
        /// </summary>
        public IWizard Wizard
        {
            get { return SelectedDeviceSetup.Wizard; }
        }

        /// <summary>
        /// Restores the choice saved by an earlier Deactivate. With no general settings tripod is
        /// used, and a stored type other than Pole or Tripod keeps the current selection.
        /// </summary>
        public void Activate()
        {
            if (null == DistoMeasurementEngine.Settings.General)
            {
                SelectedDeviceSetup = TriSetup;
                return;
            }
            switch (DistoMeasurementEngine.Settings.General.SetupType)
            {
                case DistoSetupType.Pole: SelectedDeviceSetup = PoleSetup; break;
                case DistoSetupType.Tripod: SelectedDeviceSetup = TriSetup; break;
                default: break;
            }
            RaisePropertyChanged(() => PoleSelectedBgColor);
            RaisePropertyChanged(() => TriSelectedBgColor);
        }

        /// <summary>
        /// Blocks navigation in either direction while the selected setup is not selectable.
        /// </summary>
        public bool Deactivate(PageNavigationType eType)
        {
            if (m_selectedDeviceSetup.Selectable == false)
                return false;

            // Only forward navigation stores the choice; going back leaves the saved setup type
            // unchanged.
            if (eType == PageNavigationType.Next)
            {
                if (SelectedDeviceSetup == null)
                    return false;

                Disto.DistoSettings settings = DistoMeasurementEngine.Settings;
                settings.General.SetupType = SelectedDeviceSetup.SetupType;
                // Saving at once lets the next Activate read this setup back from the shared
                // settings.
                settings.Save();
            }
            return true;
        }

        /// <summary>
        /// True only when the selected setup has a sub-wizard with at least one page; with the
        /// pages built in the constructor, that means tripod.
        /// </summary>
        public bool HasWizard()
        {
            return this.Wizard != null && this.Wizard.Pages.Any();
        }

        #endregion
    }
}
