/*
 * Loads the style database offline from streaming assets and online from a local server. It then
 * checks the parsers, version editing, the Styles and Items lists, the cap on loaded item bundles
 * and RenbeTo.AssetBundleManager. Server-backed tests map a host name to a LoopbackServer through
 * Settings.Hosts, and SingleScene builds and starts the scene or resets the static state of the
 * named types. The data files are tab-separated, with '$' header lines, a '#' line and then one
 * row per entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BrileRa;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J21: the style database (StyleDatabase, LoadingStyle, StyleData, Style, Item) offline and online,
// the Styles and Items lists; J26: RenbeTo.AssetBundleManager.
public class StyleDatabaseTests : StandInTest
{
	[Fact]
	public void OfflineTheStylesItemsAndImagesComeFromStreamingAssets()
	{
		Transform scene = SingleScene.Build();
		SingleScene.Offline();
		SingleScene.StartApp(scene);

		// Styles come back in file order.
		Assert.Equal(new[] { "Default", "Summer" }, StyleDatabase.GetStyleList().Select(s => s.id));
		StyleData summer = StyleDatabase.GetStyleById("Summer");
		Assert.Equal(1290, summer.price);
		Assert.Equal("Summer look", summer.style.Name);
		Assert.Equal("About Summer", summer.style.About);
		Assert.Equal("Summer_but", summer.but_img.name);
		Assert.Equal(new[] { "H_F_1", "H_F_2", "H_M_1" }, StyleDatabase.GetItemListByKind(eItemCollation.hair).Select(i => i.id));
		Item shades = StyleDatabase.GetItemById("A_B_1");
		Assert.Equal(eItemCollation.acc, shades.kind);
		Assert.Equal(eGenderType.both, shades.gender);
		Assert.Equal("A_B_1_T", shades.icon.name);
		Assert.Equal(2, StyleDatabase.GetItemListByStyle("Summer").Count);
		// Asking for an item under the wrong kind returns null and logs the id and kind asked for.
		Assert.Null(StyleDatabase.GetItemById("A_B_1", eItemCollation.hair));
		Assert.Contains("Error: item not found:A_B_1 in hair", Logs);
	}

	[Fact]
	public void TheParsersReadHeadersVersionsAndFieldsAndALaterIdReplacesTheEarlier()
	{
		var index = new GameObject("index").AddComponent<LoadingStyle>();
		LoadingStyle.StyleDataMatch.Clear();
		// Both rows have the id A: the list keeps both, while lookup by id returns the later one.
		index.set_code("$ver\t4\n$tag\tx\n#id\timg\tprice\timg_ver\ticon_ver\tstatus\nA\ta,b,c\t10\t3\t12\t0\nA\ta,b,c\t20\t1\t2\t0\n");
		Assert.Equal(4f, index.ver.ver);
		// An unknown '$' header logs an error naming the header, the file and the whole line, and
		// is otherwise skipped.
		Assert.Contains("Error: 不合法的開頭: $tag 於: index.txt - $tag\tx", Logs);
		Assert.Equal(2, index.data_list.Count);
		Assert.Equal(20, LoadingStyle.GetStyleData("A").price);
		// The first row's img_ver 3 and icon_ver 12 combine into the style version 30012.
		Assert.Equal(30012f, index.data_list[0].style.ver.ver);
		// A row with fewer fields than the header yields no Style.
		Assert.Null(new StyleData("B\tb", new eStyleCollation[6]).style);

		// Items read before the '#' header, like lines of another field count, are kept without data.
		var style = new Style("S");
		style.set_code("$ver\t3\n$name\tBeach\n1\tX\tEarly\t\t2\t0\t0\n#\n1\tH_1\tBob\tShort\t2\t1\t0\n1\tH_2\tbad\n");
		Assert.Equal(3f, style.ver.ver);
		Assert.Equal("Beach", style.Name);
		// The early row and the short row stay in the list as items with a null id.
		Assert.Equal(new[] { null, "H_1", null }, style.item_list.Select(i => i.id));
		Assert.Equal(eItemCollation.hair, style.item_list[1].kind);
		Assert.Equal(eGenderType.boy, style.item_list[1].gender);
		// There are three field-count errors: the short StyleData row and the two item rows
		// without data.
		Assert.Equal(3, Logs.Count(l => l.StartsWith("Error: 資料欄位數不符")));
	}

	[Fact]
	public void CancellingAVersionEditRestoresTheKeptCodeAndVersion()
	{
		var ver = new Version { Name = "Summer" };
		ver.set_code("a");
		// change keeps the current code and version so that cancel can restore them.
		ver.change();
		ver.set_code("b");
		ver.ver = 2;
		ver.cancel();
		Assert.Equal("a", ver.code);
		Assert.Equal(1f, ver.ver);
		// The log string holds the name and the restored version.
		Assert.Equal(" Summer - Ver:1", ver.log);
	}

	[Fact]
	public void OnlineTheFilesComeOverWWWAndANewRunTakesStylesAndBundlesFromTheCaches()
	{
		using (var server = new LoopbackServer())
		{
			Dictionary<string, byte[]> files = SingleScene.StyleFiles();
			foreach (var file in files) server.Files["/StreamingAssets/" + file.Key] = file.Value;
			Settings.Hosts["assets-jp.example"] = server.Address;
			SingleScene.StartApp(SingleScene.Build());
			Assert.Equal("Summer look", StyleDatabase.GetStyleById("Summer").style.Name);
			// The version of the downloaded style file is stored in PlayerPrefs under its url plus
			// "_ver".
			Assert.Equal(20003, PlayerPrefs.GetInt(GloablData.AssetsBundleDownloadURL + "style_Summer.txt_ver"));

			server.Files.Clear();
			// Only the index stays on the server, so the style files, images and bundles must come
			// from the caches.
			server.Files["/StreamingAssets/index.txt"] = files["index.txt"];
			// Player.Reset starts a new run of the app.
			Player.Reset();
			SingleScene.StartApp(SingleScene.Build());
			Assert.Equal("Summer_but", StyleDatabase.GetStyleById("Summer").but_img.name);
			Assert.Equal("S_F_1_T", StyleDatabase.GetItemById("S_F_1").icon.name);
			Assert.DoesNotContain(Logs, l => l.StartsWith("Error"));
		}
	}

	[Fact]
	public void TheStylesAndItemsListsComeOverWWW()
	{
		using (var server = new LoopbackServer())
		{
			// The index version comes from the "ver" line; each row gives an id, an image and a
			// third column.
			server.Files["/StreamingAssets/index.txt"] = Encoding.UTF8.GetBytes("ver\t5\n#\nDefault\tdef.png\t0\nSummer\tsum.png\t1\n");
			server.Files["/StreamingAssets/style_Summer.txt"] = Encoding.UTF8.GetBytes(
				"#\nname:Summer look\n#\n1\tS_F_1\tDress\tLight\t1\t0\t0\n1\tS_F_1\tAgain\t\t1\t0\t0\nshort");
			Settings.Hosts["assets-jp.example"] = server.Address;
			SingleScene.Fresh(typeof(Styles), typeof(Items));
			var host = new GameObject("lists").AddComponent<Styles>();
			host.StartCoroutine(Styles.GetStyleList());
			Assert.True(Player.RunUntil(() => Styles.isDone, 100));
			Assert.Equal(5, Styles.Version);
			Assert.Equal("sum.png", Styles.GetStyleData("Summer", Styles.Index_IMG));

			host.StartCoroutine(Items.DownloadItemData("Summer"));
			Assert.True(Player.RunUntil(() => Items.GetAllItems("Summer") != null, 100));
			// Here the first S_F_1 row wins, so its name "Dress" is kept.
			Assert.Equal(new[] { "S_F_1" }, Items.GetAllItems("Summer"));
			Assert.Equal("Dress", Items.GetItemData("S_F_1", Items.ItemIndex_Name));
			// The style name comes from the "name:" line of the style file.
			Assert.Equal("Summer look", Styles.GetStyleData("Summer", Styles.Index_Name));
		}
	}

	[Fact]
	public void AtMostTenItemBundlesStayLoadedAndAWornOneIsNotUnloaded()
	{
		SingleScene.Fresh();
		string folder = Path.Combine(Application.streamingAssetsPath, "bundle");
		Directory.CreateDirectory(folder);
		StyleDatabase.isOffline = true;
		LoadingStyle.bundle_path = folder + "/";
		LoadingStyle.using_item_list = new List<Item>();
		LoadingStyle.Instance = new GameObject("index").AddComponent<LoadingStyle>();
		// H_0 is worn, so its bundle must survive the cap.
		AvatarTools.wear_id_list = new[] { null, null, "H_0", null };
		var items = new List<Item>();
		for (int i = 0; i < 11; i++)
		{
			File.WriteAllBytes(Path.Combine(folder, "item_h_" + i), SingleScene.Item("H_" + i));
			var item = new Item { id = "H_" + i, kind = eItemCollation.hair };
			items.Add(item);
			LoadingStyle.Instance.StartCoroutine(item.load_obj());
			// Each load is awaited and then followed by one more frame, so the list fills in load
			// order.
			Assert.True(Player.RunUntil(() => item.obj, 10));
			Player.Frame();
		}
		// Eleven loads with a cap of ten: the eleventh evicts the oldest unworn item, items[1],
		// while the worn items[0] stays first.
		Assert.Equal(10, LoadingStyle.using_item_list.Count);
		Assert.True(items[0].obj);
		Assert.False(items[1].obj);
		Assert.Equal(items.Skip(2).Prepend(items[0]), LoadingStyle.using_item_list);

		// When the first ten are all worn, none is unloaded and the load still ends.
		LoadingStyle.using_item_list = Enumerable.Repeat(items[0], 10).ToList();
		File.WriteAllBytes(Path.Combine(folder, "item_h_11"), SingleScene.Item("H_11"));
		var last = new Item { id = "H_11", kind = eItemCollation.hair };
		LoadingStyle.Instance.StartCoroutine(last.load_obj());
		// The load still adds its item, so the list grows past ten to 11.
		Assert.True(Player.RunUntil(() => LoadingStyle.using_item_list.Count == 11, 10));
		Assert.True(last.obj);
	}

	[Fact]
	public void BundlesAreDownloadedOncePerUrlAndVersionUntilUnloaded()
	{
		using (var server = new LoopbackServer())
		{
			server.Files["/b/hair"] = SingleScene.Item("H_1");
			string url = "http://" + server.Address + "/b/hair";
			SingleScene.Fresh(typeof(RenbeTo.AssetBundleManager));
			RenbeTo.AssetBundleManager.getInstance();
			var manager = RenbeTo.AssetBundleManager.instance;
			manager.StartCoroutine(RenbeTo.AssetBundleManager.downloadAssetBundle(url, 2));
			// Bundles are keyed by url and version, so version 0 of the same url is not there.
			Assert.True(Player.RunUntil(() => RenbeTo.AssetBundleManager.getAssetBundle(url, 2) != null, 20));
			AssetBundle bundle = RenbeTo.AssetBundleManager.getAssetBundle(url, 2);
			Object prefab = bundle.LoadAsset("pref_H_1");
			Assert.NotNull(prefab);
			Assert.Null(RenbeTo.AssetBundleManager.getAssetBundle(url, 0));
			// Downloading the same url and version again keeps the same bundle object.
			manager.StartCoroutine(RenbeTo.AssetBundleManager.downloadAssetBundle(url, 2));
			Player.Frames(3);
			Assert.Same(bundle, RenbeTo.AssetBundleManager.getAssetBundle(url, 2));

			// Unloading with true also destroys the assets loaded from the bundle, so the prefab
			// compares false.
			RenbeTo.AssetBundleManager.Unload(url, 2, true);
			Assert.Null(RenbeTo.AssetBundleManager.getAssetBundle(url, 2));
			Assert.False(prefab);
			// The engine's cache still holds this url at this version; a failed download keeps nothing.
			server.Files.Clear();
			manager.StartCoroutine(RenbeTo.AssetBundleManager.downloadAssetBundle(url, 2));
			manager.StartCoroutine(RenbeTo.AssetBundleManager.downloadAssetBundle(url, 3));
			Assert.True(Player.RunUntil(() => RenbeTo.AssetBundleManager.getAssetBundle(url, 2) != null, 20));
			// The extra frames give the version 3 download time to fail before the check.
			Player.Frames(3);
			Assert.Null(RenbeTo.AssetBundleManager.getAssetBundle(url, 3));
		}
	}
}
