/*
 * Extends the transfer contract with a provider name, a write-only token, the authorization URL
 * and authenticator, an authentication check and account details.
 */
namespace ALRINOR.Zeno.CloudStorage
{
    public interface ICloudStorageClient : IFileTransferClient
    {
        string Name
        {
            get;
        }

        string Token
        {
            set;
        }

        string AuthorizationUrl
        {
            get;
        }

        OAuthenticatorBase Authenticator
        {
            get;
            set;
        }

        bool IsAuthenticated();

        IAccountMetaData GetAccountData();
    }
}
