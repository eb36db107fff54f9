/*
 * RestSharp authenticator that adds an "Authorization: Bearer <token>" header to each request, and
 * adds nothing when the token is null or empty.
 */
using RestSharp;

namespace ALRINOR.Zeno.CloudStorage
{
    public class OAuth2Authenticator : RestSharp.Authenticators.IAuthenticator
    {
        public string AccessToken { get; private set; }

        public OAuth2Authenticator(string accessToken)
        {
            AccessToken = accessToken;
        }

        public void Authenticate(IRestClient client, IRestRequest request)
        {
            if (!string.IsNullOrEmpty(AccessToken))
                request.AddHeader("Authorization", string.Format("Bearer {0}", AccessToken));
        }
    }
}
