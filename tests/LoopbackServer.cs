using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

/// <summary>An HTTP server on 127.0.0.1 answering GET with the files it holds (404 for others).</summary>
public sealed class LoopbackServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
	public readonly string Address;

	public LoopbackServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://" + Address + "/");
		listener.Start();
		listener.BeginGetContext(Serve, null);
	}

	void Serve(IAsyncResult result)
	{
		HttpListenerContext context;
		try { context = listener.EndGetContext(result); listener.BeginGetContext(Serve, null); }
		catch (Exception) { return; }
		byte[] body;
		lock (Files) Files.TryGetValue(context.Request.Url.AbsolutePath, out body);
		context.Response.StatusCode = body != null ? 200 : 404;
		if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	public void Dispose() { listener.Close(); }
}
