/*
 * Base class for a browser-redirect OAuth flow. Subclasses supply the API base URL, an authorize
 * URL template, a client id and a redirect URL. GetAuthorizeUrl builds the address to open. After
 * each redirect, GetAuthenticationStateFromUrl checks the returned URL: if Utils finds a token
 * there, the state is Authenticated; otherwise a known error code maps to its status.
 */
using RestSharp;

namespace ALRINOR.Zeno.CloudStorage
{
    public abstract class OAuthenticatorBase
    {
        public abstract string ApiBaseUrl { get; set; }

        public abstract string AuthorizeUrl { get; set; }

        public abstract string ClientId { get; set; }

        public abstract string RedirectUrl { get; set; }

        public string GetTokenFromUrl(string url)
        {
            return (Utils.GetTokenFromUrl(url));
        }

        /// <summary>
        /// These are the error code strings that the switch below compares against,
        /// case-sensitively.
        /// </summary>
        private class RFCErrorResponses
        {
            public const string UnauthorizedClient = "unauthorized_client";
            public const string AccessDenied = "access_denied";
            public const string UnsupportedResponseType = "unsupported_response_type";
            public const string InvalidScope = "invalid_scope";
            public const string ServerError = "server_error";
            public const string TemporarilyUnavailable = "temporarily_unavailable";
        }

        public virtual string GetAuthorizeUrl()
        {
            // AuthorizeUrl is a format string: {0} receives ClientId and {1} receives RedirectUrl.
            // The result is appended directly to ApiBaseUrl with no separator added and no URL
            // encoding.
            return (ApiBaseUrl + string.Format(AuthorizeUrl, ClientId, RedirectUrl));
        }

        public virtual OAuthenticationStatus GetAuthenticationStateFromUrl(string url)
        {
            if (!string.IsNullOrEmpty(GetTokenFromUrl(url)))
            {
                return OAuthenticationStatus.Authenticated;
            }
            var error = Utils.GetErrorFromUrl(url);
            switch (error)
            {
                case RFCErrorResponses.AccessDenied:
                    return OAuthenticationStatus.AccessDenied;
                case RFCErrorResponses.InvalidScope:
                    return OAuthenticationStatus.InvalidScope;
                case RFCErrorResponses.ServerError:
                    return OAuthenticationStatus.ServerError;
                case RFCErrorResponses.TemporarilyUnavailable:
                    return OAuthenticationStatus.TemporarilyUnavailable;
                case RFCErrorResponses.UnauthorizedClient:
                    return OAuthenticationStatus.UnauthorizedClient;
                case RFCErrorResponses.UnsupportedResponseType:
                    return OAuthenticationStatus.UnsupportedResponseType;
            }
            // No token and no recognised error code means the redirect has not finished, so the
            // caller should keep waiting.
            return OAuthenticationStatus.InProgress;
        }
    }
}
