// Stands in for the OkHttp 2.x binding that ModernHttpClient bundles (OkHttp.OkHttpClient, Request, Response, Call,
// IAuthenticator, Credentials) and for ModernHttpClient's AwaitableOkHttp: the calls hand on to HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Java.Net;
using Javax.Net.Ssl;

namespace OkHttp
{
	public interface IAuthenticator
	{
		Request Authenticate(Proxy p0, Response p1);

		Request AuthenticateProxy(Proxy p0, Response p1);
	}

	public static class Credentials
	{
		public static string Basic(string userName, string password)
		{
			return "Basic " + Convert.ToBase64String(Encoding.Latin1.GetBytes(userName + ":" + password));
		}
	}

	public class OkHttpClient
	{
		private static readonly HttpClient s_http = new HttpClient();

		internal IAuthenticator Authenticator { get; private set; }

		/// <summary>
		/// Kept for the calls: HttpClient checks the server's certificate with the platform's trust, as the
		/// factory's default trust manager does.
		/// </summary>
		internal SSLSocketFactory SslSocketFactory { get; private set; }

		public OkHttpClient SetSslSocketFactory(SSLSocketFactory sslSocketFactory)
		{
			SslSocketFactory = sslSocketFactory;
			return this;
		}

		public OkHttpClient SetAuthenticator(IAuthenticator authenticator)
		{
			Authenticator = authenticator;
			return this;
		}

		public Call NewCall(Request request)
		{
			return new Call(this, request);
		}

		/// <summary>
		/// Sends request; a 401 (407) reply asks the authenticator for a request to send instead, until it
		/// gives null (at most 20 follow-ups, as OkHttp).
		/// </summary>
		internal async Task<Response> SendAsync(Request request)
		{
			for (int followUps = 0; ; followUps++)
			{
				var message = new HttpRequestMessage(HttpMethod.Get, request.Url);
				foreach (KeyValuePair<string, string> header in request.Headers)
				{
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				HttpResponseMessage reply;
				try
				{
					reply = await s_http.SendAsync(message).ConfigureAwait(false);
				}
				catch (HttpRequestException ex)
				{
					throw new IOException(ex.Message, ex);
				}
				// The whole body is read into memory here, where OkHttp leaves it to be streamed
				// through ResponseBody.
				var response = new Response(request, (int)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
				Request followUp = null;
				if (Authenticator != null && followUps < 20)
				{
					if (reply.StatusCode == HttpStatusCode.Unauthorized)
					{
						// Both authenticator calls get null for the proxy, where OkHttp passes the
						// Proxy of the route it used.
						followUp = Authenticator.Authenticate(null, response);
					}
					else if (reply.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
					{
						followUp = Authenticator.AuthenticateProxy(null, response);
					}
				}
				if (followUp == null)
				{
					return response;
				}
				request = followUp;
			}
		}
	}

	public class Call
	{
		private readonly OkHttpClient m_client;
		private readonly Request m_request;

		internal Call(OkHttpClient client, Request request)
		{
			m_client = client;
			m_request = request;
		}

		internal Task<Response> ExecuteAsync()
		{
			return m_client.SendAsync(m_request);
		}
	}

	public class Request
	{
		private Request(string url, List<KeyValuePair<string, string>> headers)
		{
			Url = url;
			Headers = headers;
		}

		internal string Url { get; private set; }

		internal List<KeyValuePair<string, string>> Headers { get; private set; }

		public Builder NewBuilder()
		{
			return new Builder(Url, Headers);
		}

		public class Builder
		{
			private string m_url;
			private readonly List<KeyValuePair<string, string>> m_headers;

			public Builder()
			{
				m_headers = new List<KeyValuePair<string, string>>();
			}

			internal Builder(string url, List<KeyValuePair<string, string>> headers)
			{
				m_url = url;
				m_headers = new List<KeyValuePair<string, string>>(headers);
			}

			public Builder Url(string url)
			{
				m_url = url;
				return this;
			}

			/// <summary>Sets the header, replacing any value of the same name.</summary>
			public Builder Header(string name, string value)
			{
				m_headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
				m_headers.Add(new KeyValuePair<string, string>(name, value));
				return this;
			}

			public Request Build()
			{
				if (m_url == null)
				{
					throw new InvalidOperationException("url == null");
				}
				return new Request(m_url, m_headers);
			}
		}
	}

	public class Response
	{
		private readonly Request m_request;
		private readonly ResponseBody m_body;

		internal Response(Request request, int code, byte[] body)
		{
			m_request = request;
			Code = code;
			m_body = new ResponseBody(body);
		}

		internal int Code { get; private set; }

		/// <summary>Any 2xx code.</summary>
		public bool IsSuccessful
		{
			get { return Code >= 200 && Code < 300; }
		}

		public Request Request()
		{
			return m_request;
		}

		public ResponseBody Body()
		{
			return m_body;
		}
	}

	public class ResponseBody
	{
		private readonly byte[] m_bytes;

		internal ResponseBody(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string String()
		{
			// Always decodes as UTF-8, where OkHttp takes the charset from the Content-Type and
			// falls back to UTF-8 only when none is given.
			return Encoding.UTF8.GetString(m_bytes);
		}
	}
}

namespace ModernHttpClient
{
	public static class AwaitableOkHttp
	{
		/// <summary>Runs the call; a failed connection faults the task with an IOException.</summary>
		public static Task<OkHttp.Response> EnqueueAsync(OkHttp.Call call)
		{
			return call.ExecuteAsync();
		}
	}
}
