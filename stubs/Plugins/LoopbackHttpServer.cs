// The base of the server stand-ins: an HTTP server on 127.0.0.1 at a free port (Address), started
// by the tests and the host example, which map the code's hosts to it through UNITY_HOSTS. Each
// request goes to Answer; one whose answer throws gets a plain 500.
using System;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.StandIn
{
	public abstract class LoopbackHttpServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		/// <summary>127.0.0.1:port, where the server listens.</summary>
		public readonly string Address;

		protected LoopbackHttpServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://" + Address + "/");
			listener.Start();
			listener.BeginGetContext(Serve, null);
		}

		protected abstract void Answer(HttpListenerContext context);

		void Serve(IAsyncResult result)
		{
			HttpListenerContext context;
			try { context = listener.EndGetContext(result); listener.BeginGetContext(Serve, null); }
			catch (Exception) { return; }
			try { Answer(context); }
			catch (Exception)
			{
				try { context.Response.StatusCode = 500; context.Response.Close(); }
				catch (Exception) { }
			}
		}

		public void Dispose() { listener.Close(); }
	}
}
