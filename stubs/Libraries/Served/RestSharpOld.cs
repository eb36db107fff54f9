// Stands in for the RestSharp members the served RestSharp 106 lacks: RestSharp.OAuth2Authenticator of RestSharp 104
// (a base class holding the access token) and the in-house RestClient.GetRawDownloadResponse (the raw response body as a stream).
using System.IO;
using RestSharp.Authenticators;

namespace RestSharp
{
	public abstract class OAuth2Authenticator : IAuthenticator
	{
		protected OAuth2Authenticator(string accessToken)
		{
			AccessToken = accessToken;
		}

		public string AccessToken { get; private set; }

		public abstract void Authenticate(IRestClient client, IRestRequest request);
	}

	public static class RawDownloadExtensions
	{
		public static IRestResponse GetRawDownloadResponse(this RestClient client, IRestRequest request)
		{
			return client.Execute(request);
		}

		public static Stream GetResponseStream(this IRestResponse response)
		{
			return new MemoryStream(response.RawBytes ?? new byte[0], false);
		}
	}
}
