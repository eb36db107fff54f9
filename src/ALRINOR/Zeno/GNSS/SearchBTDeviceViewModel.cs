namespace ALRINOR.Zeno.GNSS
{
    using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
    using Strings = ALRINOR.Zeno.SurveyEngines.Strings;
    using System;
    using System.Reflection;
    using Android.App;
    using Android.Bluetooth;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Android.OS;

    using ALRINOR.Zeno.Framework;
    using ALRINOR.Zeno.GNSS.Realtime;

    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.Messenger;
    using MvvmCross.Platform;
    using ALRINOR.Zeno.AppCore;
    using ALRINOR.Zeno.SurveyEngines;

    using log4net;

    /// <summary>
    /// Defines the data context for the page for selecting a bluetooth device for communication.
    /// This page appears when Bluetooth connection to a modem is selected.
    /// </summary>
    internal class SearchBTDeviceViewModel : BluetoothDevicesViewModel, IWizardPage, IMvxViewModel
    {
        /// <summary>
        /// The log used by log
        /// </summary> 
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Default title for this page. The Title below hides the base class's Title, so a
        /// reference typed as the base class reads the base value instead.
        /// </summary>
        private string m_strTitle = Strings.SelectRadio;

        #region IWizardPage members

        /// <summary>Title is shown as window title or in wizard as well </summary>
        public new string Title 
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }
        
        public void Activate()
        {
        }

        /// <summary>
        /// Returns true if the deactivation was approved
        /// </summary>
        /// <param name="eType"></param>
        /// <returns></returns>
        public bool Deactivate(PageNavigationType eType)
        {
            // Only forward navigation validates and applies the selection; any other navigation
            // type goes straight to Close.
            try
            {
                if (eType == PageNavigationType.Next)
                {
                    //Cancel scanning
                    StopScan();

                    // Returning false keeps the page open until a device is chosen.
                    if (m_activetItem == null)
                    {
                        ShowErrorMessage(Strings.MsgNoBTDeviceSelected);
                        return false;
                    }
                    this.SetDevice();
                }
            }
            catch (Exception e)
            {
                // After an exception has been logged, the page still proceeds to Close.
                log.Error(e);
            }
            return this.Close(this);
        }

        public Boolean HasWizard()
        {
            return false;
        }

        /// <summary>
        /// Sets or returns the parameters for the view.
        /// Parameters can be used if we use ViewModel without inheritance
        /// </summary>
        public Object[] Parameters
        {
            set
            {
                m_arrParams = value;
                try
                {
                    // Every IRealtimeProfile in the array is assigned in turn, so the last one
                    // wins. A null array throws in foreach; the exception is logged and the null
                    // stays stored.
                    foreach (Object objParam in m_arrParams)
                    {
                        if (objParam is IRealtimeProfile)
                        {
                            // The Profile setter also lists and preselects the Bluetooth device
                            // already configured in that profile.
                            Profile = objParam as IRealtimeProfile;
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            }
            get
            {
                return m_arrParams;
            }
        }
        private object[] m_arrParams;

        public IWizard Wizard
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Delegates

        /// <summary>
        /// These delegates hide the base members of the same name. A handler attached through a
        /// base-typed reference lands in the base field, not here.
        /// </summary>
        public new delegate void OnConnectionStartedEventHandler();
        public new OnConnectionStartedEventHandler OnConnectionStarted;

        public new delegate void OnConnectionFinishedEventHandler(Boolean Successful);
        public new OnConnectionFinishedEventHandler OnConnectionFinished;

        #endregion

        #region Constructors

        public SearchBTDeviceViewModel() : base()
        {
        }

        #endregion
    }
}
