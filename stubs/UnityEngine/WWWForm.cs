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
		/// <summary>A file part: its field, file name, MIME type and contents.</summary>
		class FilePart { public string field, fileName, mimeType; public byte[] contents; }
		readonly List<FilePart> files = new List<FilePart>();
		readonly string boundary = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add(new FilePart { field = fieldName, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream", contents = contents ?? new byte[0] });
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
					foreach (FilePart file in files)
					{
						Write(body, "--" + boundary + "\r\nContent-disposition: form-data; name=\"" + file.field
							+ "\"; filename=\"" + file.fileName + "\"\r\nContent-Type: " + file.mimeType + "\r\n\r\n");
						body.Write(file.contents, 0, file.contents.Length);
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
