// Stands in for RestClient.GetRawDownloadResponse, an in-house addition to RestSharp that the served RestSharp 106 lacks:
// the raw response of a request, its body read as a stream.
using System.IO;

namespace RestSharp
{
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
