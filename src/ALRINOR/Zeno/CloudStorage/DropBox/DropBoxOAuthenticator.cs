/*
 * Supplies the Dropbox settings that OAuthenticatorBase reads: the site root, an authorize path
 * for the token flow, the app key and the redirect target.
 */
namespace ALRINOR.Zeno.CloudStorage.DropBox
{
    internal class DropBoxOAuthenticator : OAuthenticatorBase
    {
        public DropBoxOAuthenticator()
        {
            ApiBaseUrl = "https://www.dropbox.com";
            // The two placeholders are for the client id and the redirect URI, as the query names
            // show; response_type=token asks for an access token in the redirect rather than a
            // code.
            AuthorizeUrl = "/oauth2/authorize?client_id={0}&response_type=token&redirect_uri={1}";
            ClientId = "YOUR_DROPBOX_APP_KEY";
            RedirectUrl = "http://localhost";
        }

        public override string ApiBaseUrl
        {
            get;
            set;
        }

        public override string AuthorizeUrl
        {
            get;
            set;
        }

        public override string ClientId
        {
            get;
            set;
        }

        public override string RedirectUrl
        {
            get;
            set;
        }
    }
}
