/*
 * Dialog view model for choosing how often an NMEA message is logged. The constructor builds the
 * list of offered rates for the message type and supported output rate, with the one-second rate
 * selected first; a caller may set LoggingRate to preselect a value. Apply stores the selected
 * value back into LoggingRate and raises OnClosed with OK, while Cancel raises OnClosed with
 * Cancel and leaves LoggingRate unchanged. Rates are seconds between outputs, and
 * ConvertLoggingRateToText turns them into display text.
 */
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.GNSS;
using System;
using System.Linq;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using GNSSNMEAMessageType = ALRINOR.Zeno.GNSS.NMEA.NMEAMessageType;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class NMEALoggingRateViewModel : MvxViewModel, IDialogViewModel, IDialogEvents, IAcceptCancelButtonViewModel
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private ListItem m_itemLoggingRate;
        private ObservableCollection<ListItem> m_lstLoggingRates;
        private double m_dLoggingRate;
        private string m_strAcceptButtonText = Strings.Ok;
        private string m_strCancelButtonText = Strings.Cancel;
        private string m_strTitle = Strings.NMEALoggingRateSettingTitle;

        /// <summary>
        /// Maps an interval in seconds to display text by exact double comparison: 10 is every ten
        /// seconds, 0.2 five per second, 0.01 a hundred per second. NaN gives an empty string, and
        /// any other value, such as 0.5, gives Strings.DataRateUnknown.
        /// </summary>
        public static string ConvertLoggingRateToText(double dLoggingRate)
        {
            if (Double.IsNaN(dLoggingRate))
                return "";

            if (dLoggingRate == 10)
                return Strings.DataRateEveryTenSeconds;

            if (dLoggingRate == 5)
                return Strings.DataRateEveryFiveSeconds;

            if (dLoggingRate == 2)
                return Strings.DataRateEveryTwoSeconds;

            if (dLoggingRate == 1)
                return Strings.DataRateEverySecond;

            if (dLoggingRate == 0.2)
                return Strings.DataRateFivePerSecond;

            if (dLoggingRate == 0.1)
                return Strings.DataRateTenPerSecond;

            if (dLoggingRate == 0.05)
                return Strings.DataRateTwentyPerSecond;

            if (dLoggingRate == 0.02)
                return Strings.DataRateFiftyPerSecond;

            if (dLoggingRate == 0.01)
                return Strings.DataRateHundertPerSecond;

            return Strings.DataRateUnknown;
        }

        public NMEALoggingRateViewModel(OutputDataRate eSupportedDataRate, NMEASettingsViewModel.LoggingRateItemViewModel item)
        {
            try
            {

                m_lstLoggingRates = new ObservableCollection<ListItem>();

                // li is filled in place after default(ListItem) and reused for every entry, so
                // this depends on ListItem being a value type: each Add stores its own copy.
                ListItem li = default(ListItem);

                li.DisplayText = ConvertLoggingRateToText(1.0);
                li.Value = (double)1.0;
                m_lstLoggingRates.Add(li);

                // Sub-second rates are offered only for these four message types; every other type
                // gets just 1, 2, 5 and 10 seconds.
                if (item.MessageType == GNSSNMEAMessageType.GSA ||
                    item.MessageType == GNSSNMEAMessageType.VTG ||
                    item.MessageType == GNSSNMEAMessageType.GPGSOF ||
                    item.MessageType == GNSSNMEAMessageType.PMGNPOS)
                {
                    // Each faster rate is added only when eSupportedDataRate compares at or above
                    // its OutputDataRate member, so the list follows the enum order. 1.0 / 5.0
                    // yields the same double as the literal 0.2 in ConvertLoggingRateToText, so
                    // the texts match.
                    if (eSupportedDataRate >= OutputDataRate.FivePerSecond)
                    {
                        li.DisplayText = ConvertLoggingRateToText(1.0 / 5.0);
                        li.Value = (double)(1.0 / 5.0);
                        m_lstLoggingRates.Add(li);
                    }
                    if (eSupportedDataRate >= OutputDataRate.TenPerSecond)
                    {
                        li.DisplayText = ConvertLoggingRateToText(1.0 / 10.0);
                        li.Value = (double)(1.0 / 10.0);
                        m_lstLoggingRates.Add(li);
                    }
                    if (eSupportedDataRate >= OutputDataRate.TwentyPerSecond)
                    {
                        li.DisplayText = ConvertLoggingRateToText(1.0 / 20.0);
                        li.Value = (double)(1.0 / 20.0);
                        m_lstLoggingRates.Add(li);
                    }
                }

                li.DisplayText = ConvertLoggingRateToText(2.0);
                li.Value = (double)2.0;
                m_lstLoggingRates.Add(li);

                li.DisplayText = ConvertLoggingRateToText(5.0);
                li.Value = (double)5.0;
                m_lstLoggingRates.Add(li);

                li.DisplayText = ConvertLoggingRateToText(10.0);
                li.Value = (double)10.0;
                m_lstLoggingRates.Add(li);

                // The first entry, one second, is the selection until LoggingRate is set.
                m_itemLoggingRate = m_lstLoggingRates[0];
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        public string LoggingRateLabel
        {
            get { return Strings.LoggingRateLabel; }
        }
        public double LoggingRate
        {
            get { return m_dLoggingRate; }
            set
            {
                try
                {
                    m_dLoggingRate = value;
                    // Values are stored as boxed doubles and unboxed to compare; when nothing
                    // matches, FirstOrDefault returns a default ListItem with a null Value.
                    ListItem item = m_lstLoggingRates.FirstOrDefault(x => (double)x.Value == m_dLoggingRate);
                    if (item.Value == null)
                    {
                        // An unmatched rate, say 0.5, becomes a selected item with that value and
                        // the unknown-rate text, but it is not added to LoggingRates.
                        item.Value = m_dLoggingRate;
                        item.DisplayText = Strings.DataRateUnknown;
                    }

                    SelectedRate = item;
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            }
        }
        public ListItem SelectedRate
        {
            get { return m_itemLoggingRate; }
            set
            {
                m_itemLoggingRate = value;
                RaisePropertyChanged(() => SelectedRate);
            }
        }
        public ObservableCollection<ListItem> LoggingRates
        {
            get { return m_lstLoggingRates; }
        }

        private void OnOkButtonClicked()
        {
            try
            {
                // Copies the selection into the backing field directly, so LoggingRate reads the
                // chosen value after OK without running its setter's lookup.
                m_dLoggingRate = (double)SelectedRate.Value;
                if (OnClosed != null) OnClosed(DialogViewResult.OK);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private void OnCancelButtonClicked()
        {
            try {
                if (OnClosed != null) OnClosed(DialogViewResult.Cancel);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        public event ALRINOR.Zeno.Framework.DialogEvents.OnClosedEventHandler OnClosed;
        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; RaisePropertyChanged(() => Title); }
        }
        public string Message
        {
            get { return ""; }
            set { }
        }

        /// <summary>
        /// Apply and Cancel build a new command on each read; both route through the handlers
        /// above, which raise OnClosed only when it has subscribers.
        /// </summary>
        public ICommand Apply
        {
            get { return new MvxCommand(OnOkButtonClicked); }
        }
        public ICommand Cancel
        {
            get { return new MvxCommand(OnCancelButtonClicked); }
        }
        public string AcceptButtonText
        {
            get { return m_strAcceptButtonText; }
            set { m_strAcceptButtonText = value; RaisePropertyChanged(() => AcceptButtonText); }
        }
        public string CancelButtonText
        {
            get { return m_strCancelButtonText; }
            set { m_strCancelButtonText = value; RaisePropertyChanged(() => CancelButtonText); }
        }
    }
}
