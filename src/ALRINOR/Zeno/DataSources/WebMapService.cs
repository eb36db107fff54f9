/*
 * Describes a WMS server. Connect builds a GetCapabilities request from Url, saves the reply in
 * the app cache directory and records that file's path. GetSupportedLayers then parses the file
 * once into a layer tree. Connect clears both the file path and the parsed list, so the layers
 * always come from the latest download. On Android API 19 and below, https requests go through
 * OkHttp with a custom socket factory and Basic authentication. Every other request uses
 * HttpWebRequest, which Abort can cancel. Parsed top-level layers take the service's URL and
 * credentials when they are loaded.
 */
using ALRINOR.Zeno.Map;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

using Android.App;
using Android.Util;
using Javax.Net.Ssl;
using Java.Security;
using Android.OS;
using System.Net.Http;
using Java.Net;
using OkHttp;
using ModernHttpClient;

namespace ALRINOR.Zeno.DataSources
{
    /// <summary>
    /// Only the name, URL, credentials and description file path persist through serialization. The
    /// layer list and the live request are marked NonSerialized and come back null.
    /// </summary>
    [Serializable]
    public class WebMapService : IWebService, IWebServiceConnection, IWebMapServiceDescription
    {
        private string m_strName;
        private string m_strUrl;
        private string m_strUser;
        private string m_strPassword;
        /// <summary>
        /// Path of the cached capabilities document. Connect sets it after a successful download,
        /// or it can be set directly through ServiceDescriptionFile.
        /// </summary>
        private string m_wmsServiceDescriptionFile;

        /// <summary>
        /// Filled lazily by LoadData, and null means it has not been loaded yet.
        /// </summary>
        [NonSerialized]
        private List<ILayer> m_lstSupportedLayers;
        [NonSerialized]
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set only in the HttpWebRequest branch of Connect so that Abort can reach it.
        /// </summary>
        [NonSerialized]
        private HttpWebRequest m_httpRequest;

        #region IWebService Members

        public WebMapService()
        {

        }

        public string ServiceDescriptionFile
        {
            get { return m_wmsServiceDescriptionFile; }
            set { m_wmsServiceDescriptionFile = value; }
        }

        /// <summary>
        /// Returns early if layers are already parsed or no description file is known. The list is
        /// created before parsing starts, so a parse failure leaves an empty list. Later calls then
        /// do not retry until Connect resets the list.
        /// </summary>
        private void LoadData()
        {
            if (m_lstSupportedLayers != null || String.IsNullOrEmpty(m_wmsServiceDescriptionFile))
                return;

            try
            {
                m_lstSupportedLayers = new List<ILayer>();
                // DTDs are parsed, but with no resolver set, external resources are not fetched.
                // Whitespace-only nodes are dropped.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null, IgnoreWhitespace = true };
                XDocument xmlDocument;
                using (XmlReader reader = XmlReader.Create(m_wmsServiceDescriptionFile, settings))
                {
                    xmlDocument = XDocument.Load(reader);
                }

                if (xmlDocument != null)
                {
                    // Names are matched in the root's default namespace, so documents with and
                    // without a namespaced root are both read.
                    XName capName = XName.Get("Capability", xmlDocument.Root.GetDefaultNamespace().NamespaceName);
                    // First() throws if there is no Capability element. The catch below logs that
                    // and leaves an empty list.
                    var capabilities = new XDocument(xmlDocument.Descendants(capName).First());

                    XName layerName = XName.Get("Layer", xmlDocument.Root.GetDefaultNamespace().NamespaceName);
                    // Only the first Layer under Capability is used as the root. Copying it into a
                    // new XDocument makes it that document's single top element, so Elements()
                    // below yields exactly that element.
                    var layers = new XDocument(capabilities.Descendants(layerName).First());

                    // The tree starts from the root layer with no inherited coordinate systems.
                    m_lstSupportedLayers = (from e in layers.Elements()
                                            select RetrieveLayerInfo(e, new List<string>(),
                                                                     xmlDocument.Root.GetDefaultNamespace().NamespaceName
                                                                    )).ToList<ILayer>();

                    // remove any null items
                    m_lstSupportedLayers.RemoveAll(x => x == null);

                    // Only top-level layers get the service's current URL and credentials here.
                    // The cast requires each layer class to implement the connection interface.
                    foreach (ILayer iLayer in m_lstSupportedLayers)
                    {
                        IWebMapLayerConnection webMapLayer = (IWebMapLayerConnection)iLayer;
                        webMapLayer.Url = this.m_strUrl;
                        webMapLayer.User = this.m_strUser;
                        webMapLayer.Password = this.m_strPassword;
                    }
                }
            }
            catch (System.Exception except)
            {
                log.Error(except);
            }
        }

        /// <summary>
        /// Recursively turns one WMS Layer element into a layer. An element with usable Layer
        /// children becomes a composite that holds them. A leaf becomes a single map layer, or null
        /// if it has no Name. Coordinate systems are inherited as the parent's list plus this
        /// element's CRS and SRS values. If an exception occurs, it is logged and whatever layer
        /// was built so far, possibly null, is returned.
        /// </summary>
        private static ILayer RetrieveLayerInfo(XElement value, List<string> lstParentCrdSys, string strNamespace)
        {
            ILayer pNewLayer = null;
            try
            {
                XElement elemName = value.Element(XName.Get("Name", strNamespace));
                XElement elemTitle = value.Element(XName.Get("Title", strNamespace));

                string strName = (elemName == null || String.IsNullOrEmpty(elemName.Value)) ? "" : elemName.Value;

                string strTitle = (elemTitle == null || String.IsNullOrEmpty(elemTitle.Value)) ? "" : elemTitle.Value;

                // Example: parent ["EPSG:4326"] with a child listing "epsg:3857" gives the child
                // ["EPSG:4326","EPSG:3857"]. Values are upper-cased and duplicates are kept.
                List<string> lstCrdSys = value.Elements(XName.Get("CRS", strNamespace)).Select(e => e.Value.ToUpper()).ToList<string>();
                lstCrdSys.AddRange(value.Elements(XName.Get("SRS", strNamespace)).Select(e => e.Value.ToUpper()).ToList<string>());

                List<string> lstSupportedCrdSys = new List<string>(lstParentCrdSys);
                if (lstCrdSys != null && lstCrdSys.Count > 0)
                {
                    lstSupportedCrdSys.AddRange(lstCrdSys);
                }

                IWebMapServiceLayerDescription wmsLayerDesc;
                // Children are matched by local name only, while Name and Title must be in the
                // given namespace.
                List<ILayer> lstLayers = (from e in value.Elements()
                                          where e.Name.LocalName == "Layer"
                                          select RetrieveLayerInfo(e, lstSupportedCrdSys, strNamespace)).ToList<ILayer>();
                // A child without a Name gives null, which the composite cannot hold.
                lstLayers.RemoveAll(x => x == null);
                // With no usable children the element is treated as a leaf.
                if (lstLayers == null || lstLayers.Count == 0)
                {
                    if (strName == "")
                    {
                        return null;
                    }
                    // only one layer...
                    pNewLayer = cast<ILayer>.obj(new WebMapLayerClass());
                    IWebMapLayer webMapLayer = (IWebMapLayer)pNewLayer;
                    wmsLayerDesc = webMapLayer.LayerDescription;
                }
                else
                {
                    // A group keeps its children even when it has no Name of its own.
                    pNewLayer = cast<ILayer>.obj(new WebMapServiceLayerClass());
                    ICompositeLayer pCompLayer = (ICompositeLayer)pNewLayer;
                    IWebMapServiceLayer webMapLayer = (IWebMapServiceLayer)pNewLayer;
                    wmsLayerDesc = webMapLayer.LayerDescription;

                    foreach (ILayer iLayer in lstLayers)
                    {
                        pCompLayer.AddLayer(iLayer);
                    }
                }

                // The display name prefers Title and falls back to Name. Both may be empty for a
                // group.
                pNewLayer.Name = (strTitle != "" ? strTitle : strName);

                wmsLayerDesc.Name = strName;
                wmsLayerDesc.Title = strTitle;

                // Example: ["EPSG:4326","EPSG:3857"] becomes "EPSG:4326;EPSG:3857;" with a
                // trailing separator.
                StringBuilder strSupportedCrdSys = new StringBuilder();
                foreach (string strCrd in lstSupportedCrdSys)
                {
                    strSupportedCrdSys.Append(strCrd + ";");
                }
                wmsLayerDesc.SupportedCoordinateSystems = strSupportedCrdSys.ToString();

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return pNewLayer;
        }

        #endregion

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public string Url
        {
            get { return m_strUrl; }
            set
            {
                m_strUrl = value;
                // Carriage returns, line feeds and spaces are trimmed from both ends. Assigning
                // null throws at the Trim call.
                m_strUrl = m_strUrl.Trim(new[] { '\r', '\n', ' ' });
            }
        }

        public string User
        {
            get { return m_strUser; }
            set { m_strUser = value; }
        }

        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        /// <summary>
        /// Only the HttpWebRequest branch is affected, because m_httpRequest is null while an
        /// OkHttp call runs.
        /// </summary>
        public void Abort()
        {
            // send abort to our microsoft http thread...
            if (m_httpRequest != null)
            {
                m_httpRequest.Abort();
            }
            m_httpRequest = null;
        }
        /// <summary>
        /// Builds an SSL context whose trust manager delegates to the platform default. Only the
        /// OkHttp branch of Connect uses it.
        /// </summary>
        private SSLSocketFactory GetSocketFactory()
        {
            SSLContext context = SSLContext.GetInstance("SSL");
            context.Init(null, new X509TrustManager[]
                                                            {new X509TrustManager()}, new SecureRandom());
            return context.SocketFactory;
        }

        /// <summary>
        /// Maps OK to Success, 408 to Timeout, 401 and 403 to ProtocolError, 204 and 404 to
        /// ConnectFailure, and everything else to UnknownError. Only OK counts as success, so
        /// Connect treats any other 2xx code as a failure.
        /// </summary>
        WebExceptionStatus GetExceptionStatusFromHttpStatus(System.Net.HttpStatusCode eHttpStatusCode)
        {
            WebExceptionStatus eStatusCode = WebExceptionStatus.UnknownError;

            switch (eHttpStatusCode)
            {
                case HttpStatusCode.OK:
                    eStatusCode = WebExceptionStatus.Success;
                    break;

                case HttpStatusCode.RequestTimeout:
                    eStatusCode = WebExceptionStatus.Timeout;
                    break;

                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    eStatusCode = WebExceptionStatus.ProtocolError;
                    break;

                case HttpStatusCode.NoContent:
                case HttpStatusCode.NotFound:
                    eStatusCode = WebExceptionStatus.ConnectFailure;
                    break;

                default:
                    // generic error...
                    eStatusCode = WebExceptionStatus.UnknownError;
                    break;
            }
            return eStatusCode;
        }


        /// <summary>
        /// Clears the cached file and layers first, so after a failed attempt GetSupportedLayers
        /// returns null. The work runs on a thread-pool task, and its result comes back through
        /// eStatusCode. A null Url throws inside the task and is reported as UnknownError.
        /// </summary>
        public async Task<WebExceptionStatus> Connect()
        {
            m_wmsServiceDescriptionFile = null;
            m_lstSupportedLayers = null;
            HttpWebResponse httpResponse = null;
            WebExceptionStatus eStatusCode = WebExceptionStatus.UnknownError;

            // put all this onto a thread
            await Task.Run(async () =>
            {
                try
                {
                    string strUrl = Url;
                    if (!strUrl.Contains("?"))
                    {
                        strUrl += "?";
                    }

                    if (strUrl.IndexOf("SERVICE=WMS", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        if (!strUrl.EndsWith("?") && !strUrl.EndsWith("&"))
                        {
                            strUrl += "&";
                        }
                        strUrl = strUrl + "SERVICE=WMS";
                    }

                    if (strUrl.IndexOf("REQUEST=GetCapabilities", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        if (!strUrl.EndsWith("?") && !strUrl.EndsWith("&"))
                        {
                            strUrl += "&";
                        }
                        strUrl = strUrl + "REQUEST=GetCapabilities";
                    }

                    // StartsWith here is case-sensitive, so a URL beginning with "HTTPS" takes the
                    // other branch.
                    if (strUrl.StartsWith("https") && (int)Android.OS.Build.VERSION.SdkInt <= 19) 
                    {
                        SSLSocketFactory factory = GetSocketFactory();
                        OkHttpClient client = new OkHttpClient();
                        client.SetSslSocketFactory(factory);
                        // Credentials are sent only after the server issues a challenge, through
                        // MyAuthenticator.
                        client.SetAuthenticator(new MyAuthenticator(m_strUser, m_strPassword));

                        Request request = new Request.Builder().Url(strUrl).Build();
                        Response okResponse = await AwaitableOkHttp.EnqueueAsync(client.NewCall(request));
                        string strContent = okResponse.Body().String();
                        // Only a successful response is saved. For any other response eStatusCode
                        // stays UnknownError, because this branch does not map the HTTP code.
                        if (okResponse.IsSuccessful)
                        {
                            eStatusCode = WebExceptionStatus.Success;
                            // Example: service name "Base" gives "<cache dir>/wmsd_Base.xml", so
                            // services with the same name write to one file.
                            m_wmsServiceDescriptionFile = String.Format("{0}{1}wmsd_{2}.xml",
                              (string)Android.App.Application.Context.CacheDir.AbsolutePath, 
                              Path.DirectorySeparatorChar,
                              m_strName);
                            File.WriteAllText(m_wmsServiceDescriptionFile, strContent);
                        }
                    } 
                    else {
                        // following does not work with android 19. Microsoft we must no have the right threading access
                        // or are confused with the calling thread, all works on android 21
                        m_httpRequest = HttpWebRequest.CreateHttp(strUrl);
                        m_httpRequest.UserAgent = "ZenoMobile";
                        m_httpRequest.Credentials = new NetworkCredential(User, Password);

                        // GetResponseAsync throws WebException for error statuses, and the catch
                        // below maps them.
                        using (HttpWebResponse response = (HttpWebResponse)(await m_httpRequest.GetResponseAsync()))
                        {
                            httpResponse = response as HttpWebResponse;

                            // Non-error codes other than OK, such as 204, arrive here without an
                            // exception and are mapped to a failure.
                            eStatusCode = GetExceptionStatusFromHttpStatus(httpResponse.StatusCode);

                            if (eStatusCode == WebExceptionStatus.Success)
                            {
                                // Get the response stream  
                                Stream receiveStream = httpResponse.GetResponseStream();
                                m_wmsServiceDescriptionFile = String.Format("{0}{1}wmsd_{2}.xml",
                                  (string)Android.App.Application.Context.CacheDir.AbsolutePath, 
                                  Path.DirectorySeparatorChar,
                                  m_strName);
                                File.WriteAllText(m_wmsServiceDescriptionFile, new StreamReader(receiveStream).ReadToEnd());
                            }
                        }
                    }
                }
                catch (WebException wex)
                {
                    log.Error(wex);
                    // Without an HTTP response, for example a refused connection, the transport
                    // status is kept. With a response, its HTTP code is mapped.
                    if (!(wex.Response is HttpWebResponse))
                    {
                        // propagate except status...
                        eStatusCode = wex.Status;
                    }
                    else
                    {
                        eStatusCode = GetExceptionStatusFromHttpStatus(((HttpWebResponse)wex.Response).StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    // CreateHttp throws UriFormatException for a malformed URL, and that case is
                    // reported as ConnectFailure.
                    if (ex is UriFormatException)
                    {
                        eStatusCode = WebExceptionStatus.ConnectFailure;
                    }
                    else
                    {
                        eStatusCode = WebExceptionStatus.UnknownError;
                    }
                }
                finally
                {
                    // The using block has already disposed the response. The second close is
                    // wrapped so that any exception it throws cannot replace the result.
                    if (httpResponse != null)
                    {
                        try
                        {
                            httpResponse.Close();
                        }
                        catch (Exception) { }
                    }

                    // Clears the request so that a later Abort does not touch a finished call.
                    m_httpRequest = null;
                }
            });
            return eStatusCode;
        }

        /// <summary>
        /// New credentials are used by the next Connect and copied onto layers the next time they
        /// are loaded. Layers that are already loaded keep their old values.
        /// </summary>
        public void SetCredentials(string strUser, string strPassword)
        {
            m_strUser = strUser;
            m_strPassword = strPassword;
        }

        public void GetCredentials(out string strUser, out string strPassword)
        {
            strUser = m_strUser;
            strPassword = m_strPassword;
        }

        #region IWebMapServiceDescription Members

        /// <summary>
        /// Parses on the first call after a description file becomes known. Returns null when there
        /// is no file, and an empty list if parsing failed.
        /// </summary>
        public IEnumerable<ILayer> GetSupportedLayers()
        {
            LoadData();
            return m_lstSupportedLayers;
        }

        #endregion

    }
}
