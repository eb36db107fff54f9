/*
 * Builds the SBAS profile properties list, which holds one auto-connect switch. The switch is
 * seeded from the current profile's Auto flag, and its description shows the PPP type when the
 * device has a valid subscription. Toggling it writes Auto back to the current profile and saves
 * that profile.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Timers;
using System.Collections.Generic;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.Realtime;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class SBASProfilePropertiesViewModel : MvxViewModel
    {
        #region Private Data

        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructor

        public SBASProfilePropertiesViewModel()
        {
            Title = Strings.ProfileProperties;
            // These defaults remain if reading the profile or device fails.
            bool bAutoConnect = false;
            string strDesc = "SBAS";
            try
            {
                bAutoConnect = GNSSMeasurementEngine.ProfileManager.CurrentProfile.Auto;
                IPrecisePointPositioning ppp = GNSSMeasurementEngine.Device as IPrecisePointPositioning;
                if (ppp != null && ppp.IsSubscriptionValid())
                {
                    strDesc = GNSS.AppUtilities.ConvertPPPTypeToString(ppp.Type) ;
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }

            // The object initialiser calls the AutoConnect setter, so building the item already
            // saves the current profile once with the value just read from it.
            var autoConnect = new RTKAutoConnectItem()
            {
                Name = Strings.SBASAutoConnect,
                Description = strDesc,
                AutoConnect = bAutoConnect
            };

            List<SelectableListViewItem> list = new List<SelectableListViewItem>() 
            { 
                autoConnect, 
            };

            // Items is a fresh copy of the one-entry list.
            Items = new List<SelectableListViewItem>(list);
        }

        #endregion

        public IList<SelectableListViewItem> Items { get; set; }

        public string Title { get; private set; }
    }

    /// <summary>
    /// A list item whose setter saves immediately, so every change reaches the current realtime
    /// profile.
    /// </summary>
    public class RTKAutoConnectItem : SelectableListViewItem
    {
        #region Private Data
        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
        private bool m_bAutoConnect = false;

        public bool AutoConnect
        {
            get
            {
                return m_bAutoConnect;
            }
            set
            {
                m_bAutoConnect = value;
                // The change is announced before the save; a failed save is only logged, leaving
                // the switch and the profile out of step.
                this.RaisePropertyChanged(() => AutoConnect);
                Save();
            }
        }

        /// <summary>
        /// Writes to whichever profile is current at the time of the change, not the one current
        /// when the item was built.
        /// </summary>
        private void Save()
        {
            try
            {
                // just change active profile's autoconnect property directly when user change it.
                // so it will happen to active profile only.

                IRealtimeProfile currentProfile = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
                currentProfile.Auto = this.AutoConnect;
                currentProfile.Save();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
    }
}
