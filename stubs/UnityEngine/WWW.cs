// Engine stand-in: WWW over file:// and http(s). A request for a host named in the
// UNITY_HOSTS setting goes to its loopback address; any other host that is not loopback is never
// contacted and the request fails as an unresolved host. LoadFromCacheOrDownload keeps what it
// downloads under the data root (bundlecache), one file per url and version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly Task task;
		byte[] m_Bytes = new byte[0];
		AssetBundle m_AssetBundle;
		string m_Error;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			task = Task.Run(() => Fetch(url, postData, headers));
		}

		WWW(string url, string cacheFile)
		{
			task = Task.Run(() =>
			{
				if (File.Exists(cacheFile)) { m_Bytes = File.ReadAllBytes(cacheFile); return; }
				Fetch(url, null, null);
				if (m_Error != null) return;
				Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
				File.WriteAllBytes(cacheFile, m_Bytes);
			});
		}

		/// <summary>The bundle at url: from the cache when this url was downloaded at this version, else downloaded and cached.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string key = BitConverter.ToString(System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(url))).Replace("-", "");
			return new WWW(url, Path.Combine(Settings.DataRoot, "bundlecache", key + "." + version));
		}

		/// <summary>
		/// A request runs in real time while frames take no time at all, so asking whether it is done
		/// waits for it (as yielding it does): it is done within the frame that asks.
		/// </summary>
		public bool isDone { get { Wait(); return true; } }
		public override bool keepWaiting { get { Wait(); return false; } }
		public string error { get { Wait(); return m_Error; } }
		public byte[] bytes { get { Wait(); return m_Bytes; } }
		public string text { get { Wait(); return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}
		/// <summary>The downloaded data as a bundle (loaded once), or null when it is none.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && error == null) m_AssetBundle = AssetBundle.LoadFromMemory(bytes);
				return m_AssetBundle;
			}
		}
		public void Dispose() { }

		void Wait()
		{
			if (!task.Wait(TimeSpan.FromSeconds(60))) m_Error = "Request timeout";
		}

		void Fetch(string address, byte[] postData, Dictionary<string, string> headers)
		{
			Uri uri;
			if (!Uri.TryCreate(address, UriKind.Absolute, out uri)) { m_Error = "Malformed URL"; return; }
			if (uri.IsFile)
			{
				string path = Settings.DevicePath(Uri.UnescapeDataString(uri.AbsolutePath));
				if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
				else m_Error = "Couldn't open file " + path;
				return;
			}
			string target = Route(uri);
			if (target == null) { m_Error = "Cannot resolve destination host"; return; }
			var request = (HttpWebRequest)WebRequest.Create(target);
			request.Method = postData != null ? "POST" : "GET";
			request.Proxy = null;
			request.Timeout = 30000;
			if (headers != null)
				foreach (var h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = h.Value;
					else request.Headers[h.Key] = h.Value;
				}
			try
			{
				if (postData != null)
				{
					if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
					using (Stream s = request.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				using (var response = (HttpWebResponse)request.GetResponse()) Read(response);
			}
			catch (WebException e)
			{
				var response = e.Response as HttpWebResponse;
				if (response == null) { m_Error = "Cannot connect to destination host"; return; }
				using (response)
				{
					Read(response);
					m_Error = (int)response.StatusCode + " " + response.StatusDescription;
				}
			}
		}

		void Read(HttpWebResponse response)
		{
			using (var ms = new MemoryStream())
			{
				response.GetResponseStream().CopyTo(ms);
				m_Bytes = ms.ToArray();
			}
		}

		/// <summary>The URL to request: loopback as it is, a mapped host to its loopback address, else null.</summary>
		internal static string Route(Uri uri)
		{
			string mapped;
			if (Settings.Hosts.TryGetValue(uri.Host + ":" + uri.Port, out mapped) || Settings.Hosts.TryGetValue(uri.Host, out mapped))
				return "http://" + mapped + uri.PathAndQuery;
			if (uri.IsLoopback) return uri.ToString();
			return null;
		}
	}
}
