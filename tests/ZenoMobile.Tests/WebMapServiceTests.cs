/*
 * Runs WebMapService against a local HTTP server that answers every request with one fixed status
 * and body. Each test then checks the result of Connect and the layer tree built from the
 * capabilities document. That document nests three layers under a titled top layer: one named,
 * with a lower-case CRS; one named, with an empty title; and one with no name.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Map;
using Xunit;

namespace ZenoMobile.Tests
{
	public class WebMapServiceTests
	{
		const string Capabilities = "<?xml version=\"1.0\"?><WMS_Capabilities version=\"1.3.0\" xmlns=\"http://www.opengis.net/wms\"><Service><Name>WMS</Name></Service><Capability>"
			+ "<Layer><Title>Cadastre</Title><CRS>EPSG:4326</CRS>"
			+ "<Layer><Name>parcels</Name><Title>Parcels</Title><CRS>epsg:2056</CRS></Layer>"
			+ "<Layer><Name>buildings</Name><Title></Title></Layer>"
			+ "<Layer><Title>no name: not requestable</Title></Layer>"
			+ "</Layer></Capability></WMS_Capabilities>";

		// A WMS server on this machine answering every request with the given status and body.
		static string Serve(HttpStatusCode status, string body, out HttpListener listener)
		{
			int port;
			while (true)
			{
				// Next excludes its upper bound, so ports run from 20000 to 59999; a port already
				// taken makes Start throw, and the loop tries another.
				port = Random.Shared.Next(20000, 60000);
				listener = new HttpListener();
				listener.Prefixes.Add($"http://127.0.0.1:{port}/");
				try { listener.Start(); break; }
				catch (HttpListenerException) { }
			}
			// An out parameter cannot be used inside a lambda, so the task captures this copy.
			var l = listener;
			Task.Run(() =>
			{
				// IsListening turns false once the test calls Stop, ending the loop; an
				// HttpListenerException from GetContext is caught instead of ending the task.
				while (l.IsListening)
				{
					try
					{
						var context = l.GetContext();
						context.Response.StatusCode = (int)status;
						var bytes = Encoding.UTF8.GetBytes(body);
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
						context.Response.Close();
					}
					catch (HttpListenerException) { }
				}
			});
			return $"http://127.0.0.1:{port}/wms";
		}

		[Fact]
		public async Task CapabilitiesOfAServerGiveItsLayerTree()
		{
			var service = new WebMapService { Name = "cadastre-" + Guid.NewGuid().ToString("N"), Url = Serve(HttpStatusCode.OK, Capabilities, out var listener) };
			try
			{
				Assert.Equal(WebExceptionStatus.Success, await service.Connect());
				var top = Assert.Single(service.GetSupportedLayers());
				Assert.Equal("Cadastre", top.Name);
				var children = Enumerable.Range(0, ((ICompositeLayer)top).NumLayers).Select(i => ((ICompositeLayer)top).GetLayer(i)).ToList();
				// The nameless layer is left out; the second child shows its Name because its
				// Title is empty.
				Assert.Equal(new[] { "Parcels", "buildings" }, children.Select(c => c.Name));
				var parcels = ((IWebMapLayer)children[0]).LayerDescription;
				Assert.Equal("parcels", parcels.Name);
				// The top layer's CRS comes first, then the child's own in upper case, each
				// followed by a semicolon.
				Assert.Equal("EPSG:4326;EPSG:2056;", parcels.SupportedCoordinateSystems);
			}
			finally { listener.Stop(); }
		}

		[Fact]
		public async Task RefusedServerGivesItsStatus()
		{
			var service = new WebMapService { Name = "refused", Url = Serve(HttpStatusCode.Unauthorized, "", out var listener) };
			try
			{
				Assert.Equal(WebExceptionStatus.ProtocolError, await service.Connect());
				// A 401 maps to ProtocolError and leaves no layer list; a 404 on the same service
				// below gives ConnectFailure instead.
				Assert.Null(service.GetSupportedLayers());
			}
			finally { listener.Stop(); }
			service.Url = Serve(HttpStatusCode.NotFound, "", out listener);
			try { Assert.Equal(WebExceptionStatus.ConnectFailure, await service.Connect()); }
			finally { listener.Stop(); }
		}

		[Fact]
		public async Task ServiceConnectedAgainToAnotherUrlListsTheLayersOfThatServer()
		{
			var service = new WebMapService { Name = "moved-" + Guid.NewGuid().ToString("N"), Url = Serve(HttpStatusCode.OK, Capabilities, out var listener) };
			try
			{
				Assert.Equal(WebExceptionStatus.Success, await service.Connect());
				Assert.Equal("Cadastre", Assert.Single(service.GetSupportedLayers()).Name);
			}
			finally { listener.Stop(); }
			// Same service, new Url: the second Connect must replace the Cadastre tree, and the
			// new top layer carries the new Url.
			service.Url = Serve(HttpStatusCode.OK, Capabilities.Replace("Cadastre", "Forests"), out listener);
			try
			{
				Assert.Equal(WebExceptionStatus.Success, await service.Connect());
				var top = Assert.Single(service.GetSupportedLayers());
				Assert.Equal("Forests", top.Name);
				Assert.Equal(service.Url, ((IWebMapLayerConnection)top).Url);
			}
			finally { listener.Stop(); }
		}
	}
}
