/*
 * Drives LoadAssets against a loopback server that answers for the content host. A bundle
 * encrypted with EncryptionAndDecryption is fetched, cached under persistentDataPath, decrypted
 * and loaded. Init compares a manifest with the cached Android.txt listing, removes stale bundles
 * and fetches IAP_information.yaml. An empty cache file, or lost reachability, ends a load without
 * an asset. Every test starts from the constructor's host mapping and granted-network pref, and
 * waits on the loader by running frames until a condition holds.
 */
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using DralaTra;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J27: EncryptionAndDecryption, LoadAssets (download, cache, decrypt, load; manifest compare;
// IAP_information download), the AssetBundles manager and TestS3.
public class EncryptedAssetsTests : StandInTest
{
	/// <summary>
	/// Every download in these tests is answered from this server's Files map, which is keyed by
	/// request path.
	/// </summary>
	readonly LoopbackServer cdn = new LoopbackServer();
	readonly LoadAssets loader;

	public EncryptedAssetsTests()
	{
		// Mapping the content host to cdn is what lets DecryptAndLoadAsset and Init reach the
		// served files.
		Settings.Hosts["content-cdn.example"] = cdn.Address;
		// Network use is marked as granted up front; the offline case turns reachability off
		// instead.
		PlayerPrefs.SetInt(Android.Util.PREF_NETWORK_GRANTED, 1);
		loader = LoadAssets.Instance;
		Player.Frame();
	}

	public override void Dispose() { cdn.Dispose(); base.Dispose(); }

	/// <summary>
	/// Wraps data as a one-entry zip named file; it builds both a loadable bundle and the manifest
	/// archive.
	/// </summary>
	static byte[] Bundle(string file, byte[] data)
	{
		var ms = new MemoryStream();
		// The archive has to be disposed before ToArray, because the zip central directory is
		// written on dispose; reading ms earlier would give an incomplete zip.
		using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
		using (Stream s = zip.CreateEntry(file).Open()) s.Write(data, 0, data.Length);
		return ms.ToArray();
	}

	static string Cached(string name) { return Path.Combine(Application.persistentDataPath, name); }

	[Fact]
	public void DownloadsCachesDecryptsAndLoadsABundle()
	{
		byte[] bundle = Bundle("K_bg_01.png", new Texture2D(3, 2).EncodeToPNG());
		byte[] encrypted = EncryptionAndDecryption.Encrypt(bundle);
		// The round trip is checked first, so a later failure points at loading rather than at the
		// cipher.
		Assert.Equal(bundle, EncryptionAndDecryption.Decrypt(encrypted));
		// The file is served under the platform folder with the lower-case bundle name; the load
		// call passes that name and the entry name K_bg_01 separately.
		cdn.Files["/Android/k_bg_01"] = encrypted;
		loader.StartCoroutine(loader.DecryptAndLoadAsset("k_bg_01", "K_bg_01", false, true));
		Assert.True(Player.RunUntil(() => loader.GetDecryptedAsset() != null, 300));
		Assert.Equal(3, ((Texture2D)loader.GetDecryptedAsset()).width);
		// The cache keeps the encrypted bytes exactly as downloaded, not the decrypted zip.
		Assert.Equal(encrypted, File.ReadAllBytes(Cached("k_bg_01")));
		// Asking for a bundle that was never loaded gives null rather than an exception.
		Assert.Null(loader.GetLoadedAsset("k_bg_02", "K_bg_02"));
	}

	[Fact]
	public void InitDeletesBundlesWhoseHashChangedAndFetchesTheCatalogue()
	{
		string manifestDir = Path.Combine(Application.dataPath, "Android");
		Directory.CreateDirectory(manifestDir);
		// The manifest lists hash1 for k_bg_01 but the cached listing has all zeros, so only
		// k_bg_01 differs; k_bg_02 has hash2 in both, so its file must survive.
		string hash1 = new string('1', 32), hash2 = new string('2', 32);
		File.WriteAllBytes(Path.Combine(manifestDir, "Android"), Bundle("AssetBundleManifest.manifest", Encoding.ASCII.GetBytes("k_bg_01 " + hash1 + "\nk_bg_02 " + hash2 + "\n")));
		File.WriteAllText(Cached("Android.txt"), "k_bg_01 " + new string('0', 32) + "\nk_bg_02 " + hash2 + "\n");
		File.WriteAllText(Cached("k_bg_01"), "old");
		File.WriteAllText(Cached("k_bg_02"), "current");
		cdn.Files["/IAP_information.yaml"] = Encoding.UTF8.GetBytes("Packs: []\n");

		loader.StartCoroutine(loader.Init());
		// The logs become the failure message, so a timeout shows what Init did.
		Assert.True(Player.RunUntil(() => !File.Exists(Cached("k_bg_01")), 120), string.Join("\n", Logs));
		Player.Frame();
		Assert.True(File.Exists(Cached("k_bg_02")));
		// Afterwards the cached listing is rewritten from the manifest, one "name hash" line per
		// bundle.
		Assert.Equal(new[] { "k_bg_01 " + hash1, "k_bg_02 " + hash2 }, File.ReadAllLines(Cached("Android.txt")));
		Assert.Equal("Packs: []\n", File.ReadAllText(Cached("IAP_information.yaml")));

		// TestS3 must log the name and hash of k_bg_02 within 35 frames.
		new GameObject("S3").AddComponent<TestS3>();
		Player.Frames(35);
		Assert.Contains("Log: assetBundleName: k_bg_02 , assetBundleHash: " + hash2, Logs);
	}

	[Fact]
	public void AnEmptyCachedBundleIsDeletedAndOfflineTheAlertCallsBack()
	{
		// A zero-length cached file is deleted right away, before any frame runs, and no asset is
		// set.
		File.WriteAllBytes(Cached("k_bg_03"), new byte[0]);
		loader.StartCoroutine(loader.DecryptAndLoadAsset("k_bg_03", "K_bg_03", false, true));
		Assert.False(File.Exists(Cached("k_bg_03")));
		Assert.Null(loader.GetDecryptedAsset());

		// With reachability off, the load opens the alert with the online-check message, and one
		// frame later the toast shows that the dialog's callback ran.
		Settings.Reachability = NetworkReachability.NotReachable;
		loader.StartCoroutine(loader.DecryptAndLoadAsset("k_bg_04", "K_bg_04", false, true));
		Player.Frame();
		Assert.Contains(Logs, l => l.StartsWith("Log: [device] dialog: " + Message.ALERT + " | " + Message.OLINE_CHECK));
		Player.Frame();
		Assert.Equal("Log: [device] toast: Okay!", Logs.Last());
		// A preload that got no bundle ends without a missing-key exception.
		var preload = typeof(LoadAssets).GetMethod("PreloadandDecryptAsset", BindingFlags.NonPublic | BindingFlags.Instance);
		// PreloadandDecryptAsset is private, so it is called by reflection with null as its third
		// argument.
		loader.StartCoroutine((IEnumerator)preload.Invoke(loader, new object[] { "k_bg_05", "K_bg_05", null }));
		Player.Frames(2);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception: "));
	}
}
