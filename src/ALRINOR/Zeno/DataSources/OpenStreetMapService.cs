/*
 * Adapts an OpenStreetMap layer to the web service interfaces. Name, URL and credentials are read
 * and written straight through to the layer, and Layer exposes that layer. The service keeps no
 * connection state of its own, so Abort does nothing and Connect reports success at once.
 */
using System.Net;
using System.Threading.Tasks;

namespace ALRINOR.Zeno.DataSources
{
    public class OpenStreetMapService : IWebService, IWebServiceConnection, IOpenStreetMapService
    {
        private ALRINOR.Zeno.Map.ILayer m_Layer;
        private ALRINOR.Zeno.Map.IWebMapLayerConnection m_wmsConnection;

        public OpenStreetMapService()
        {
            // The same object is used through two interfaces. The second cast requires the layer
            // class to also implement the connection interface, otherwise construction throws
            // InvalidCastException.
            m_Layer = (ALRINOR.Zeno.Map.ILayer)new ALRINOR.Zeno.Map.OpenStreetMapLayerClass();
            m_wmsConnection = (ALRINOR.Zeno.Map.IWebMapLayerConnection)m_Layer;
        }

        #region IWebService Members

        public string Name
        {
            get
            {
                // The name is stored on the layer itself, not on its connection view.
                return m_Layer.Name;
            }
            set
            {
                m_Layer.Name = value;
            }
        }

        #endregion

        #region IWebServiceConnection Members

        public string Password
        {
            get
            {
                return m_wmsConnection.Password;
            }
            set
            {
                m_wmsConnection.Password = value;
            }
        }

        public string Url
        {
            get
            {
                return m_wmsConnection.Url;
            }
            set
            {
                m_wmsConnection.Url = value;
            }
        }

        public string User
        {
            get
            {
                return m_wmsConnection.User;
            }
            set
            {
                m_wmsConnection.User = value;
            }
        }

        /// <summary>
        /// No request is held here, so there is nothing to cancel.
        /// </summary>
        public void Abort()
        {
        }

        /// <summary>
        /// The layer fetches the tiles itself and the service has no description to load, so
        /// there is nothing to connect to.
        /// </summary>
        public Task<WebExceptionStatus> Connect()
        {
            return Task.FromResult(WebExceptionStatus.Success);
        }

        public void SetCredentials(string strUser, string strPassword)
        {
            // Credentials are stored only on the layer connection, so User and Password read the
            // same values back.
            m_wmsConnection.SetCredentials(strUser, strPassword);
        }

        public void GetCredentials(out string strUser, out string strPassword)
        {
            m_wmsConnection.GetCredentials(out strUser, out strPassword);
        }

        #endregion

        #region IOpenStreetMapService Members

        public ALRINOR.Zeno.Map.ILayer Layer
        {
            get
            {
                return m_Layer;
            }
        }

        #endregion
    }
}
