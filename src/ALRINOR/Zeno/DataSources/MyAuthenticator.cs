/*
 * OkHttp authenticator that answers a server challenge by repeating the failed request with a
 * Basic Authorization header built from the stored user name and password. It returns null for
 * proxy challenges, which declines them.
 */
using Android.Runtime;
using Javax.Net.Ssl;
using Java.Security.Cert;
using OkHttp;
using Java.Net;

namespace ALRINOR.Zeno.DataSources
{
    public class MyAuthenticator : Java.Lang.Object, IAuthenticator
  {
    private string username;
    private string password;
     
    public MyAuthenticator(string user, string pass)
    {
        username = user;
            password = pass;
    }
	 
    public Request Authenticate(Proxy p0, Response p1)
    {
        string credential = Credentials.Basic(username, password);
        return p1.Request().NewBuilder().Header("Authorization", credential).Build();
    }

    public Request AuthenticateProxy(Proxy p0, Response p1)
    {
        return null;
    }}
}
