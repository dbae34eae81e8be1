// Engine stand-in: WWWForm builds a real request body. Fields alone are sent url-encoded; once
// binary data is added the body is multipart/form-data with a random boundary, which headers'
// Content-Type names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<string[]> files = new List<string[]>();
		readonly List<byte[]> contents = new List<byte[]>();
		readonly string boundary = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add(new[] { fieldName, fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
			this.contents.Add(contents ?? new byte[0]);
		}

		bool Multipart { get { return files.Count > 0; } }

		/// <summary>A new dictionary on each call, holding the body's Content-Type.</summary>
		public Dictionary<string, string> headers
		{
			get
			{
				var h = new Dictionary<string, string>();
				h["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (!Multipart)
				{
					var parts = fields.ConvertAll(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
					return Encoding.UTF8.GetBytes(string.Join("&", parts.ToArray()));
				}
				using (var body = new MemoryStream())
				{
					foreach (var f in fields)
					{
						Write(body, "--" + boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n"
							+ "Content-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
					}
					for (int i = 0; i < files.Count; i++)
					{
						Write(body, "--" + boundary + "\r\nContent-disposition: form-data; name=\"" + files[i][0]
							+ "\"; filename=\"" + files[i][1] + "\"\r\nContent-Type: " + files[i][2] + "\r\n\r\n");
						body.Write(contents[i], 0, contents[i].Length);
						Write(body, "\r\n");
					}
					Write(body, "--" + boundary + "--\r\n");
					return body.ToArray();
				}
			}
		}

		static void Write(Stream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			s.Write(b, 0, b.Length);
		}
	}
}
