// Stand-in for the avatar service (https://api.avatar-service.example/v3/avatar), a loopback server
// (see LoopbackHttpServer) to which the service's host is mapped through UNITY_HOSTS.
// POST /v3/avatar takes a multipart form (photo, mode) with the dralatra-api-key header and answers
// avatar_id and location; GET of the location (with the key) answers the URLs of the avatar's RefInfo
// text (16 faces x 959 vertices) and _Hd.jpg, both made from the photo. Errors answer {"status",
// "message", "error": {"code", "message"}}: 401 for an empty key, 400 for a form without a photo or
// mode or with a photo that is no image, 404 for an unknown avatar.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace UnityEngine.StandIn
{
	public sealed class AvatarService : LoopbackHttpServer
	{
		/// <summary>The host the app names; the URLs the service answers use it too.</summary>
		public const string Host = "api.avatar-service.example";
		/// <summary>0: the service works; else every request answers this status (500, 504: a failing or busy service).</summary>
		public int FailWith;

		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		protected override void Answer(HttpListenerContext context)
		{
			try { Answer(context.Request, context.Response); }
			catch (Exception e) { Fail(context.Response, 500, e.Message); }
		}

		void Answer(HttpListenerRequest request, HttpListenerResponse response)
		{
			if (FailWith != 0) { Fail(response, FailWith, "Server is busy"); return; }
			string path = request.Url.AbsolutePath.TrimEnd('/');
			byte[] file;
			lock (files) files.TryGetValue(path, out file);
			if (request.HttpMethod == "GET" && file != null) { Send(response, 200, file); return; }
			bool create = request.HttpMethod == "POST" && path == "/v3/avatar";
			bool query = request.HttpMethod == "GET" && path.StartsWith("/v3/avatar/");
			if (!create && !query) { Fail(response, 404, "Not found"); return; }
			if (string.IsNullOrEmpty(request.Headers["dralatra-api-key"])) { Fail(response, 401, "Invalid api key"); return; }
			if (query)
			{
				string id = path.Substring("/v3/avatar/".Length);
				string refInfo = "/v3/avatar/" + id + "/" + id + "_RefInfo.txt", hd = "/v3/avatar/" + id + "/" + id + "_Hd.jpg";
				lock (files) if (!files.ContainsKey(refInfo)) { Fail(response, 404, "Avatar not found"); return; }
				Reply(response, 200, new JObject { { "message", "OK" }, { "data", new JObject { { "RefInfo", Url(refInfo) }, { "Hd", Url(hd) } } } });
				return;
			}
			byte[] body;
			using (var ms = new MemoryStream()) { request.InputStream.CopyTo(ms); body = ms.ToArray(); }
			Dictionary<string, byte[]> form = ParseForm(request.ContentType, body);
			byte[] photo, mode;
			if (!form.TryGetValue("photo", out photo) || photo.Length == 0) { Fail(response, 400, "No photo"); return; }
			if (!form.TryGetValue("mode", out mode) || mode.Length == 0) { Fail(response, 400, "No mode"); return; }
			Image<Rgba32> image;
			try { image = Image.Load<Rgba32>(photo); }
			catch (Exception) { Fail(response, 400, "The photo cannot be recognized"); return; }
			string avatarId = Guid.NewGuid().ToString("N");
			string folder = "/v3/avatar/" + avatarId + "/" + avatarId;
			using (image)
			{
				byte[] refText = Encoding.ASCII.GetBytes(RefInfo(avatarId, image));
				image.Mutate(x => x.Resize(new ResizeOptions { Size = new Size(1024, 1024), Mode = ResizeMode.Crop }));
				using (var jpg = new MemoryStream())
				{
					image.SaveAsJpeg(jpg);
					lock (files) { files[folder + "_RefInfo.txt"] = refText; files[folder + "_Hd.jpg"] = jpg.ToArray(); }
				}
			}
			Reply(response, 201, new JObject { { "message", "Created" }, { "avatar_id", avatarId }, { "location", Url("/v3/avatar/" + avatarId) } });
		}

		static string Url(string path) { return "http://" + Host + path; }

		/// <summary>
		/// The RefInfo text: six header lines, then 16 faces, each a "Face n" line and 959 lines
		/// "x y z nx ny nz" (inches). Face 0 is a half ellipsoid whose depth follows the photo's
		/// brightness; each further face opens the jaw a little more.
		/// </summary>
		static string RefInfo(string avatarId, Image<Rgba32> photo)
		{
			const int faces = 16, vertices = 959;
			var text = new StringBuilder("RefInfo " + avatarId + "\nPhoto: " + photo.Width + "x" + photo.Height
				+ "\nNumFacialVertices: " + vertices + "\nNumFacialExpressions: " + faces + "\nUnits: inches\nColumns: x y z nx ny nz\n");
			for (int f = 0; f < faces; f++)
			{
				text.Append("Face ").Append(f).Append('\n');
				for (int v = 0; v < vertices; v++)
				{
					double polar = Math.Acos(1 - (v + 0.5) / vertices), around = v * 2.39996323;
					double dx = Math.Sin(polar) * Math.Cos(around), dy = Math.Sin(polar) * Math.Sin(around), dz = Math.Cos(polar);
					Rgba32 p = photo[(int)((dx + 1) / 2 * (photo.Width - 1)), (int)((1 - dy) / 2 * (photo.Height - 1))];
					double depth = 1 + 0.03 * ((p.R + p.G + p.B) / 765.0 - 0.5);
					double jaw = dy < 0 ? 0.02 * f * dy : 0;
					var n = new Vector3((float)(dx / 3.5), (float)(dy / 4.5), (float)(dz / 4)).normalized;
					text.Append(string.Format(CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} {4:0.0000} {5:0.0000}\n",
						3.5 * dx * depth, 4.5 * dy * depth + jaw, 4 * dz * depth, n.x, n.y, n.z));
				}
			}
			return text.ToString();
		}

		/// <summary>The parts of a multipart/form-data body by field name (none for any other body).</summary>
		static Dictionary<string, byte[]> ParseForm(string contentType, byte[] body)
		{
			var parts = new Dictionary<string, byte[]>();
			Match b = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
			if (!b.Success || !contentType.StartsWith("multipart/form-data")) return parts;
			byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + b.Groups[1].Value);
			byte[] data = new byte[body.Length + 2];
			data[0] = (byte)'\r';
			data[1] = (byte)'\n';
			Buffer.BlockCopy(body, 0, data, 2, body.Length);
			int at = Find(data, delimiter, 0);
			while (at >= 0 && at + delimiter.Length < data.Length && data[at + delimiter.Length] != '-')
			{
				int head = at + delimiter.Length + 2, start = Find(data, Encoding.ASCII.GetBytes("\r\n\r\n"), head) + 4;
				int next = Find(data, delimiter, head);
				if (start < 4 || next < 0) break;
				Match name = Regex.Match(Encoding.UTF8.GetString(data, head, start - head), "name=\"([^\"]*)\"", RegexOptions.IgnoreCase);
				if (name.Success)
				{
					var part = new byte[next - start];
					Buffer.BlockCopy(data, start, part, 0, part.Length);
					parts[name.Groups[1].Value] = part;
				}
				at = next;
			}
			return parts;
		}

		static int Find(byte[] data, byte[] what, int from)
		{
			for (int i = from; i <= data.Length - what.Length; i++)
			{
				int k = 0;
				while (k < what.Length && data[i + k] == what[k]) k++;
				if (k == what.Length) return i;
			}
			return -1;
		}

		static void Reply(HttpListenerResponse response, int status, JObject json)
		{
			json["status"] = status;
			response.ContentType = "application/json";
			Send(response, status, Encoding.UTF8.GetBytes(json.ToString()));
		}

		static void Fail(HttpListenerResponse response, int status, string message)
		{
			Reply(response, status, new JObject { { "message", message }, { "error", new JObject { { "code", status }, { "message", message } } } });
		}

		static void Send(HttpListenerResponse response, int status, byte[] body)
		{
			response.StatusCode = status;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}
}
