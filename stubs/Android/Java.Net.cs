// Stand-in for the Android platform (Mono.Android): Java.Net, Java.Security and Javax.Net.Ssl,
// over the machine's own network interfaces and certificate checks.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Java.Net
{
	public class Proxy : Java.Lang.Object { }

	public class InetAddress : Java.Lang.Object
	{
		protected readonly System.Net.IPAddress address;
		internal InetAddress(System.Net.IPAddress address) { this.address = address; }
		public byte[] GetAddress() { return address.GetAddressBytes(); }
		public string HostAddress { get { return address.ToString(); } }
		public override string ToString() { return "/" + address; }

		internal static InetAddress Of(System.Net.IPAddress a)
		{
			return a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork ? new Inet4Address(a) : new Inet6Address(a);
		}
	}

	public sealed class Inet4Address : InetAddress
	{
		internal Inet4Address(System.Net.IPAddress address) : base(address) { }
	}

	public sealed class Inet6Address : InetAddress
	{
		internal Inet6Address(System.Net.IPAddress address) : base(address) { }
	}

	/// <summary>The machine's network interfaces.</summary>
	public sealed class NetworkInterface : Java.Lang.Object
	{
		readonly System.Net.NetworkInformation.NetworkInterface ni;

		NetworkInterface(System.Net.NetworkInformation.NetworkInterface ni) { this.ni = ni; }

		public string Name { get { return ni.Name; } }

		public Java.Util.IEnumeration InetAddresses
		{
			get { return new Enumeration(ni.GetIPProperties().UnicastAddresses.Select(a => (Java.Lang.Object)InetAddress.Of(a.Address))); }
		}

		public static Java.Util.IEnumeration NetworkInterfaces
		{
			get { return new Enumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => (Java.Lang.Object)new NetworkInterface(n))); }
		}

		public override string ToString() { return "name:" + Name; }

		sealed class Enumeration : Java.Lang.Object, Java.Util.IEnumeration
		{
			readonly Queue<Java.Lang.Object> items;
			public Enumeration(IEnumerable<Java.Lang.Object> items) { this.items = new Queue<Java.Lang.Object>(items); }
			public bool HasMoreElements { get { return items.Count > 0; } }
			public Java.Lang.Object NextElement() { return items.Dequeue(); }
		}
	}
}

namespace Java.Security
{
	public class InvalidParameterException : Java.Lang.IllegalArgumentException
	{
		public InvalidParameterException() { }
		public InvalidParameterException(string msg) : base(msg) { }
	}

	public class KeyStore : Java.Lang.Object { }

	public class SecureRandom : Java.Lang.Object
	{
		public SecureRandom() { }
	}
}

namespace Java.Security.Cert
{
	public class CertificateException : Java.Lang.Exception
	{
		public CertificateException(string message) : base(message) { }
	}

	public class X509Certificate : Java.Lang.Object
	{
		public X509Certificate(byte[] encoded) { Encoded = encoded; }
		public byte[] Encoded { get; }
	}
}

namespace Javax.Net.Ssl
{
	using Java.Security.Cert;

	public interface ITrustManager : IJavaObject { }

	public interface IX509TrustManager : ITrustManager
	{
		void CheckClientTrusted(X509Certificate[] chain, string authType);
		void CheckServerTrusted(X509Certificate[] chain, string authType);
		X509Certificate[] GetAcceptedIssuers();
	}

	/// <summary>The default trust manager: the machine's certificate store decides.</summary>
	internal sealed class SystemTrustManager : Java.Lang.Object, IX509TrustManager
	{
		static void Check(X509Certificate[] chain)
		{
			if (chain == null || chain.Length == 0)
				throw new CertificateException("empty certificate chain");
			using (var x509 = new System.Security.Cryptography.X509Certificates.X509Chain())
			{
				foreach (var extra in chain.Skip(1))
					x509.ChainPolicy.ExtraStore.Add(System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(extra.Encoded));
				if (!x509.Build(System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(chain[0].Encoded)))
					throw new CertificateException("Trust anchor for certification path not found.");
			}
		}

		public void CheckClientTrusted(X509Certificate[] chain, string authType) { Check(chain); }
		public void CheckServerTrusted(X509Certificate[] chain, string authType) { Check(chain); }
		/// <summary>
		/// Returns an empty array, while Android's default trust manager lists its trusted CA
		/// certificates.
		/// </summary>
		public X509Certificate[] GetAcceptedIssuers() { return new X509Certificate[0]; }
	}

	public class TrustManagerFactory : Java.Lang.Object
	{
		TrustManagerFactory() { }
		public static string DefaultAlgorithm { get { return "PKIX"; } }
		/// <summary>
		/// The algorithm is ignored; Java throws NoSuchAlgorithmException for an unknown one.
		/// </summary>
		public static TrustManagerFactory GetInstance(string algorithm) { return new TrustManagerFactory(); }
		/// <summary>
		/// The key store is ignored, so a custom key store adds no trust anchors as it would on
		/// Android.
		/// </summary>
		public void Init(Java.Security.KeyStore ks) { }
		public ITrustManager[] GetTrustManagers() { return new ITrustManager[] { new SystemTrustManager() }; }
	}

	public class SSLSocketFactory : Java.Lang.Object
	{
		internal SSLSocketFactory(IX509TrustManager[] trustManagers) { TrustManagers = trustManagers; }

		/// <summary>The trust managers the context was initialised with (null: the system's).</summary>
		public IX509TrustManager[] TrustManagers { get; }
	}

	public class SSLContext : Java.Lang.Object
	{
		IX509TrustManager[] trustManagers;

		SSLContext() { }

		public static SSLContext GetInstance(string protocol) { return new SSLContext(); }

		public void Init(IKeyManager[] km, ITrustManager[] tm, Java.Security.SecureRandom random)
		{
			// The key managers and the random source are ignored, and only the X509 trust managers
			// are kept; a null array leaves the system's store to decide.
			trustManagers = tm?.OfType<IX509TrustManager>().ToArray();
		}

		public SSLSocketFactory SocketFactory { get { return new SSLSocketFactory(trustManagers); } }
	}

	public interface IKeyManager : IJavaObject { }
}
