/*
 * Status of an OAuth sign-in: unknown, in progress, authenticated, or one of several error
 * outcomes.
 */
namespace ALRINOR.Zeno.CloudStorage
{
    public enum OAuthenticationStatus
    {
        Unknown,
        InProgress,
        Authenticated,
        AccessDenied,
        InvalidScope,
        ServerError,
        TemporarilyUnavailable,
        UnauthorizedClient,
        UnsupportedResponseType
    }
}
