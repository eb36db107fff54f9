/*
 * Chooses between an OAuth token response and an authorization code response.
 */
namespace Dropbox.Api
{
    public enum OAuthResponseType
    {
        Token,
        Code
    }
}
