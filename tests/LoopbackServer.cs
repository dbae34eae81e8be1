using System.Collections.Generic;
using System.Net;
using UnityEngine.StandIn;

/// <summary>An HTTP server on 127.0.0.1 answering GET with the files it holds (404 for others).</summary>
public sealed class LoopbackServer : LoopbackHttpServer
{
	public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

	protected override void Answer(HttpListenerContext context)
	{
		byte[] body;
		lock (Files) Files.TryGetValue(context.Request.Url.AbsolutePath, out body);
		context.Response.StatusCode = body != null ? 200 : 404;
		if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}
}
