// Stand-in for the AssetBundles manager plugin: downloads bundles through WWW from
// <source URL><platform>/<bundle name> (a plain path is read as a file), loads them with
// AssetBundle.LoadFromMemory and keeps them by name; Initialize loads the platform's manifest bundle.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		public LoadedAssetBundle(AssetBundle assetBundle) { m_AssetBundle = assetBundle; }
	}

	/// <summary>Runs as a coroutine until its bundle is loaded or has failed.</summary>
	public class AssetBundleLoadAssetOperation : IEnumerator
	{
		readonly string bundleName, assetName;
		readonly Type type;
		Object asset;

		internal AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
		{
			this.bundleName = bundleName;
			this.assetName = assetName;
			this.type = type;
		}

		public object Current { get { return null; } }
		public void Reset() { }
		public bool MoveNext()
		{
			string error;
			LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(bundleName, out error);
			if (bundle != null) asset = bundle.m_AssetBundle.LoadAsset(assetName, type);
			return bundle == null && error == null;
		}

		public T GetAsset<T>() where T : Object { return asset as T; }
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
	{
		internal AssetBundleLoadManifestOperation(string bundleName) : base(bundleName, "AssetBundleManifest", typeof(AssetBundleManifest)) { }
	}

	public static class AssetBundleManager
	{
		static string baseURL = "";
		static readonly Dictionary<string, LoadedAssetBundle> loaded = new Dictionary<string, LoadedAssetBundle>();
		static readonly Dictionary<string, WWW> downloading = new Dictionary<string, WWW>();
		static readonly Dictionary<string, string> errors = new Dictionary<string, string>();

		public static string PlatformName { get { return "Android"; } }

		public static void SetSourceAssetBundleURL(string absolutePath)
		{
			if (!absolutePath.Contains("://")) absolutePath = "file://" + absolutePath;
			baseURL = absolutePath.TrimEnd('/') + "/" + PlatformName + "/";
		}

		/// <summary>Starts afresh and loads the manifest bundle, named as the platform.</summary>
		public static AssetBundleLoadManifestOperation Initialize()
		{
			loaded.Clear();
			downloading.Clear();
			errors.Clear();
			Download(PlatformName);
			return new AssetBundleLoadManifestOperation(PlatformName);
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			Download(assetBundleName);
			return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
		}

		/// <summary>The bundle once it is loaded, else null; error tells why a download failed. A download
		/// under way is waited for, as the stand-in's WWW does.</summary>
		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			errors.TryGetValue(assetBundleName, out error);
			WWW www;
			if (downloading.TryGetValue(assetBundleName, out www))
			{
				downloading.Remove(assetBundleName);
				AssetBundle bundle = string.IsNullOrEmpty(www.error) ? AssetBundle.LoadFromMemory(www.bytes) : null;
				if (bundle != null) loaded[assetBundleName] = new LoadedAssetBundle(bundle);
				else error = errors[assetBundleName] = www.error ?? assetBundleName + " is not a valid asset bundle.";
			}
			LoadedAssetBundle found;
			if (!loaded.TryGetValue(assetBundleName, out found)) return null;
			if (found.m_AssetBundle == null) loaded.Remove(assetBundleName);
			return found.m_AssetBundle != null ? found : null;
		}

		static void Download(string assetBundleName)
		{
			if (loaded.ContainsKey(assetBundleName) || downloading.ContainsKey(assetBundleName)) return;
			errors.Remove(assetBundleName);
			downloading[assetBundleName] = new WWW(baseURL + assetBundleName);
		}
	}
}
