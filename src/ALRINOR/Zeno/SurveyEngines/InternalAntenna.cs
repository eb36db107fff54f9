/*
 * An antenna for the embedded receiver. Name, Port and Driver store whatever is assigned, and
 * Image picks "Zeno20" or "Zeno20_Grey" depending on the connection state. Setting IsConnected
 * raises change notifications for ConnectionStatus, Description and Image, so bound views refresh
 * all three.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.Ports;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class InternalAntenna : Antenna
    {
        public override string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public override string Image
        {
            get
            {
                if (!m_bIsConnected)
                    return "Zeno20_Grey";
                else
                    return "Zeno20";
            }
        }

        public override bool IsConnected
        {
            get { return m_bIsConnected; }
            set 
            {
                m_bIsConnected = value;
                // The notifications are raised on every set, even when the value does not change.
                RaisePropertyChanged(() => (this.ConnectionStatus));
                RaisePropertyChanged(() => (this.Description));
                RaisePropertyChanged(() => (this.Image));
            }
        }

        public override IVirtualPort Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

        public override ISurveyDeviceDriver Driver
        {
            get { return m_driver; }
            set { m_driver = value; }
        }
    }
}
