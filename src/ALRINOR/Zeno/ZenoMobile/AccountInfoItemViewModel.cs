/*
 * A list row that pairs a two-line list item with a cloud storage client and a selection flag.
 * Both setters raise property-changed notifications, so bound views refresh.
 */
using log4net;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AccountInfoItemViewModel : TwoLineListViewItem
    {
        private ICloudStorageClient m_client;
        private bool m_isSelected;

        public ICloudStorageClient Client
        {
            get { return m_client; }
            set
            {
                m_client = value;
                RaisePropertyChanged(() => Client);
            }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                // The row shows its selection with a light gray background, and goes back to
                // transparent when deselected.
                BackgroundColor = (m_isSelected ? System.Drawing.Color.LightGray : System.Drawing.Color.Transparent);
            }
        }

    }
}
