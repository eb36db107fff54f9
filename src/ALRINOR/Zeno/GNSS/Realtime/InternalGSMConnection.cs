/*
 * Lays out the controls for a built-in GSM modem: static name and installed queries, power on and
 * off, port open and close, PDP context, mode-based initialization and command sending. As
 * written, every query returns false or an empty string and every operation returns without
 * acting, so callers always see no modem installed, the modem off and an empty reply.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    /// <summary>
    /// Summary description for InternalGSM.
    /// </summary>
    class InternalGSMConnection
    {
        #region Static Public Members

        public static string ModemName
        {
            get
            {


                return "";
            }
        }

        public static bool IsModemInstalled
        {
            get
            {


                return false;
            }
        }

        #endregion


        #region Public members

        public bool IsModemON
        {
            get
            {


                return false;
            }
        }

        public bool OpenModemPort()
        {


            return false;
        }

        public void CloseModemPort()
        {
        }

        public void SetPDPContext(string strPdpContext)
        {
        }

        public void SwitchONModem()
        {
        }

        public void SwitchOFFModem()
        {
        }

        public enum InitializationMode
        {
            /// <summary>
            /// The modes carry explicit values 0, 1 and 2, so each keeps the same number if the
            /// members are reordered.
            /// </summary>
            InternetGPRS = 0,
            InternetCSDDialup = 1,
            Dialup = 2
        };
        
        public void InitializeModem(InitializationMode eMode)
        {
        }

        public string SendCommand(string strCommand, int nTimeout)
        {


            return "";
        }

        #endregion

    }
}
