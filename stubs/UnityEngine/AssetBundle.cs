// Engine stand-in: asset bundles in the stand-in's own plain format, a zip of files in the formats
// StandIn.Assets reads (text, images, .prefab placeholders, .manifest). An asset is found by its
// path in the zip or its file name, without extension and ignoring case. A bundle's files are
// unpacked under the data root while it is loaded. The manifest (.manifest) is a text file with
// one bundle a line: its name, a space, its hash (32 hex digits).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> loaded = new List<AssetBundle>();
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		string folder;

		/// <summary>The bundle in the data, or null (with an error logged) when the data is no bundle.</summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var bundle = new AssetBundle();
			bundle.folder = Path.Combine(Settings.DataRoot, "bundles", bundle.GetInstanceID().ToString());
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.Length > 0))
					{
						string file = Path.Combine(bundle.folder, entry.FullName);
						Directory.CreateDirectory(Path.GetDirectoryName(file));
						using (Stream from = entry.Open(), to = File.Create(file)) from.CopyTo(to);
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
			loaded.Add(bundle);
			return bundle;
		}

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type)
		{
			string key = name.ToLowerInvariant() + "|" + type.FullName;
			Object asset;
			if (assets.TryGetValue(key, out asset)) return asset;
			asset = Files(name).Select(f => Assets.Read(f, type)).FirstOrDefault(a => a != null);
			if (asset != null) assets[key] = asset;
			return asset;
		}

		/// <summary>The asset and its sub-assets (none in the plain format); empty when there is no such asset.</summary>
		public Object[] LoadAssetWithSubAssets(string name)
		{
			Object asset = LoadAsset(name);
			return asset != null ? new[] { asset } : new Object[0];
		}

		/// <summary>Frees the bundle; true also destroys the assets loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in assets.Values) asset.DestroyNow();
			assets.Clear();
			loaded.Remove(this);
			destroyed = true;
			try { Directory.Delete(folder, true); } catch (IOException) { }
		}

		/// <summary>A new run of the app starts with no bundle loaded.</summary>
		internal static void UnloadAll()
		{
			foreach (AssetBundle bundle in loaded.ToArray()) bundle.Unload(true);
		}

		IEnumerable<string> Files(string name)
		{
			if (destroyed || !Directory.Exists(folder)) return new string[0];
			name = name.Replace('\\', '/');
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f).Where(f =>
			{
				string path = f.Substring(folder.Length + 1).Replace('\\', '/');
				string stem = path.Substring(0, path.Length - Path.GetExtension(path).Length);
				return string.Equals(stem, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(stem), name, StringComparison.OrdinalIgnoreCase);
			});
		}
	}

	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();

		public string[] GetAllAssetBundles() { return hashes.Keys.ToArray(); }
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Hash128 hash;
			return hashes.TryGetValue(assetBundleName, out hash) ? hash : new Hash128();
		}

		/// <summary>Reads a .manifest file: one "name hash" line a bundle.</summary>
		internal static Object Read(string file, Type type)
		{
			if (!type.IsAssignableFrom(typeof(AssetBundleManifest))) return null;
			var manifest = new AssetBundleManifest();
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Trim().Split(' ');
				if (parts.Length == 2) manifest.hashes[parts[0]] = new Hash128(parts[1]);
			}
			return manifest;
		}
	}

	public struct Hash128
	{
		readonly string m_Hex;
		internal Hash128(string hex) { m_Hex = hex.ToLowerInvariant(); }
		public override string ToString() { return m_Hex ?? new string('0', 32); }
	}
}
