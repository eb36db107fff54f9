// We have this one source of all the X509TrustManager related stuff
// This way all code can use the same X509TrustManager class.
using Android.Runtime;
using Javax.Net.Ssl;
using Java.Security;
using Java.Security.Cert;

namespace ALRINOR.Zeno.DataSources
{
  /// <summary>
  /// Forwards every client check, server check and issuer query to the platform's default X509
  /// trust manager, so certificates are judged against the system store.
  /// </summary>
  public class X509TrustManager : Java.Lang.Object, IX509TrustManager
  {
    private readonly IX509TrustManager m_defaultTrustManager;

    public X509TrustManager()
    {
      TrustManagerFactory factory = TrustManagerFactory.GetInstance(TrustManagerFactory.DefaultAlgorithm);
      // A null KeyStore makes the factory use the system's default trusted certificates.
      factory.Init((KeyStore)null);
      // Takes the first manager the factory returns and casts it across the Java bridge, assuming
      // that it is an X509 trust manager.
      m_defaultTrustManager = factory.GetTrustManagers()[0].JavaCast<IX509TrustManager>();
    }

    #region IX509TrustManager implementation

    public void CheckClientTrusted(X509Certificate[] chain, string authType)
    {
      m_defaultTrustManager.CheckClientTrusted(chain, authType);
    }

    public void CheckServerTrusted(X509Certificate[] chain, string authType)
    {
      m_defaultTrustManager.CheckServerTrusted(chain, authType);
    }

    public X509Certificate[] GetAcceptedIssuers()
    {
      return m_defaultTrustManager.GetAcceptedIssuers();
    }

    #endregion

  }
}
