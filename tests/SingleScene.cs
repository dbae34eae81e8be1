using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The single-scene version's objects as its scene holds them, and its style files and bundles.
/// </summary>
static class SingleScene
{
	const string Canvas = "Main Camera/Canvas/", View = Canvas + "Dressingview/", Buttons = View + "DressingViewPageButtonCtrl/";
	const string Button = "UnityEngine.UI.Button, UnityEngine.UI.Image, UTweenColor";
	/// <summary>The head bone's path in a figure and in the prefab of an item hung on the head.</summary>
	public const string Head = "Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head/";

	static readonly string[] Lines =
	{
		"Loader: DralaTra.LoadAssets", "StyleDatabase: StyleDatabase", "ModelCamera: Camera, GetCharacterPhoto", "Main Camera: Camera", "Main Camera/BGRoot/BG: SpriteRenderer, UnityEngine.UI.RawImage",
		"Main Camera/mod: BrileRa.AvatarTools, BrileRa.AvatarTest", "Main Camera/mod/Target",
		"Main Camera/Canvas: PageManager, ChangePage",
		Canvas + "Main: UTweenPosition", Canvas + "Main/Logo: test_change_page", Canvas + "MyStyle: UTweenPosition, CreateCharacterButton, UI_Mystyle",
		Canvas + "MyStyle/MyStyleCharaterButtonCtrl/CharaterButtonCtrl/B_AddCahrater", Canvas + "Main/MainPageButtonCtrl/B_Mystyle: " + Button,
		Canvas + "Main/MainPageButtonCtrl/B_Start: " + Button, Canvas + "Export: UTweenPosition",
		Canvas + "IapStore: UTweenPosition", Canvas + "3Dprint: UTweenPosition", Canvas + "FaceScan: UTweenPosition", Canvas + "PhotoCheck: UTweenPosition",
		Canvas + "NowShowing: UTweenPosition, UI_NowShowing", Canvas + "NowShowing/NowShowingScrollList/Scrollbar/ButtonCtrl",
		Canvas + "ShowStyle: UTweenPosition, UI_ShowStyle", Canvas + "ShowStyle/ShowStylePageTextCtrl/Txt_Topics: UnityEngine.UI.Text",
		Canvas + "ShowStyle/ShowStylePageTextCtrl/Txt_Introduction: UnityEngine.UI.Text", Canvas + "ShowStyle/ShowStylePageTextCtrl/Txt_Price: UnityEngine.UI.Text",
		Canvas + "ShowStyle/Advertisement: UnityEngine.UI.Image", Canvas + "ShowStyle/3DViewBackground: UnityEngine.UI.Image",
		Canvas + "ShowStyle/ShowStyleScrollList/Scrollbar/ButtonCtrl",
		Canvas + "Loading: UI_Loading", Canvas + "Loading/Loading: UI_LoadingRoration", Canvas + "Loading/Loading 2: UI_LoadingRoration",
		Canvas + "Loading/Mask: UnityEngine.UI.Image, UTweenAlpha", Canvas + "Loading/Label",
		Canvas + "Dressingview: UTweenPosition, UI_DressView", View + "CurtainsBody: UTweenPosition, BoxCollider, CapsuleCollider",
		View + "StyleSelectScrollList: UTweenPosition, UnityEngine.UI.ScrollRect, UI_StyleSelect_ScrollRect, UI_StyleSelectList",
		View + "StyleSelectScrollList/ScrollBar/ButtonCtrl", View + "ExportButtonCtrl: UTweenPosition", View + "OutputTopButton: UTweenPosition",
		View + "CameraOutputMode: UTweenPosition", View + "VideoOutputMode: UTweenPosition", View + "DressingViewPageTouchCtrl/Tools_Test",
		View + "OutputBackground: UTweenPosition, UI_OutputBackground", View + "OutputBackground/Photo: UnityEngine.UI.RawImage",
		Buttons + "I_StyleSelectShadow: UI_DressViewButtonCtrl", Buttons + "I_StyleSelectShadow/B_StyleSelect: UnityEngine.UI.Button",
		Buttons + "I_StyleSelectShadow/B_StyleSelect/Image: UnityEngine.UI.Image", Buttons + "B_Back: UI_DressViewBackButton",
		Buttons + "B_Next: UI_DressViewNextButton", Buttons + "B_ExportPageBack: UI_ExportPageBackButton", Buttons + "B_StyleSelectBack: UI_StyleSelectBackButton",
		View + "Films: LoadData", View + "Films/HairButtonCtrl", View + "Films/GlassesButtonCtrl", View + "Films/DressButtonCtrl",
		View + "Films/ColorButtonCtrl", View + "Films/FaceButtonCtrl", View + "Films/StyleButtonCtrl",
	};

	static readonly Type[] Kept = { typeof(StyleDatabase), typeof(LoadingStyle), typeof(UI_Loading), typeof(UI_StyleSelectList), typeof(UI_ShowStyle),
		typeof(BrileRa.AvatarTools), typeof(BrileRa.CharacterSystem), typeof(LoadData), typeof(ChangePage), typeof(PageManager), typeof(UI_DressView),
		typeof(AppStart), typeof(GetCharacterPhoto) };

	/// <summary>Starts the static state of the classes (by default the single-scene ones) afresh, as a new run of the app does.</summary>
	public static void Fresh(params Type[] types)
	{
		foreach (Type t in types.Length > 0 ? types : Kept)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		}
	}

	/// <summary>
	/// The scene, awake, with the static state afresh: each page and panel has its in-tween [0] and out-tween [1], which start off. The
	/// pages tell PageManager when they arrive; the style list and the export panel, once up, raise the
	/// curtain, whose finish callbacks ChangePage names.
	/// </summary>
	public static Transform Build()
	{
		Fresh();
		GameObject scene = Assets.Prefab("scene", Lines);
		foreach (UTweenPosition tween in scene.GetComponentsInChildren<UTweenPosition>(true)) tween.gameObject.AddComponent<UTweenPosition>();
		foreach (UTweener tween in scene.GetComponentsInChildren<UTweener>(true)) tween.enabled = false;
		Transform canvas = scene.transform.Find("Main Camera/Canvas"), view = canvas.Find("Dressingview");
		var pages = canvas.GetComponent<PageManager>();
		var dress = view.GetComponent<UI_DressView>();
		foreach (Transform page in canvas) Finish(page, pages, "IsFinished", "IsFinished");
		Finish(view.Find("CurtainsBody"), dress, "", "");
		Finish(view.Find("StyleSelectScrollList"), dress, null, "DoCurtainsUp");
		Finish(view.Find("ExportButtonCtrl"), dress, null, "DoCurtainsUp");
		view.Find("CurtainsBody").GetComponent<BoxCollider>().size = new Vector3(1e4f, 1e4f, 1e4f);
		dress.BG_img = new Sprite[0];
		dress.m_cmr = scene.transform.Find("ModelCamera").GetComponent<Camera>();
		dress.cmr_Background = scene.transform.Find("Main Camera/BGRoot/BG").GetComponent<SpriteRenderer>();
		dress.cmr_Background.GetComponent<UnityEngine.UI.RawImage>().texture = new Texture2D(4, 4);
		view.Find("Films").GetComponent<LoadData>().scrollBarTransform = view.Find("Films");
		scene.transform.Find("Main Camera/mod").GetComponent<BrileRa.AvatarTest>().m_AnimationGroup = new[] { "M_F_0000", "M_F_0001" }
			.Select(clip => Resources.Load<AnimationClip>("AnimationClip/" + clip)).ToArray();
		scene.transform.Find("Main Camera").gameObject.tag = "MainCamera";
		scene.transform.Find("ModelCamera").gameObject.tag = "ModelCamera";
		return Object.Instantiate(scene).transform;
	}

	static void Finish(Transform node, MonoBehaviour target, params string[] functions)
	{
		UTweenPosition[] tweens = node.GetComponents<UTweenPosition>();
		for (int i = 0; i < tweens.Length && i < functions.Length; i++)
			if (functions[i] != null) tweens[i].Onfinished.Add(new UTweenCallback { Target = target, FunctionName = functions[i] });
	}

	/// <summary>
	/// The style files of two styles as StreamingAssets (or the server) holds them: index.txt, style_&lt;id&gt;.txt
	/// and the bundles of their images, item icons and items.
	/// </summary>
	public static Dictionary<string, byte[]> StyleFiles()
	{
		var files = new Dictionary<string, byte[]>();
		files["index.txt"] = Encoding.UTF8.GetBytes("$ver\t2\n#id\timg\tprice\timg_ver\ticon_ver\tstatus\n" +
			"Default\tDefault_big,Default_title,Default_but\t0\t1\t1\t0\nSummer\tSummer_big,Summer_title,Summer_but\t1290\t2\t3\t0");
		var styles = new Dictionary<string, string[]>
		{
			{ "Default", new[] { "1\tH_F_1\tBob\tShort\t2\t0\t0", "1\tH_F_2\tLong\tLong hair\t2\t0\t0", "1\tH_M_1\tCrew\tShort\t2\t1\t0" } },
			{ "Summer", new[] { "1\tS_F_1\tDress\tLight\t1\t0\t0", "1\tA_B_1\tShades\tSun\t3\t2\t0" } },
		};
		foreach (var style in styles)
		{
			files["style_" + style.Key + ".txt"] = Encoding.UTF8.GetBytes("$ver\t1\n$name\t" + style.Key + " look\n$about\tAbout " + style.Key +
				"\n#ver\tid\tname\tabout\tkind\tgender\tstatus\n" + string.Join("\n", style.Value));
			string[] ids = style.Value.Select(l => l.Split('\t')[1]).ToArray();
			files["bundle/img_" + style.Key.ToLower()] = Zip(new[] { "_big", "_title", "_but" }.Select(s => style.Key + s + ".png").ToArray());
			files["bundle/icon_" + style.Key.ToLower()] = Zip(ids.Select(id => id + "_T.png").ToArray());
			foreach (string id in ids) files["bundle/item_" + id.ToLower()] = Item(id);
		}
		return files;
	}

	/// <summary>An item bundle: its prefab pref_&lt;id&gt; (suits end in a digit, hair and accessories hang on the head).</summary>
	public static byte[] Item(string id)
	{
		string mesh = id.StartsWith("S") ? id + "_0" : Head + id;
		return Zip("pref_" + id + ".prefab=.: ModelPath\n" + mesh + ": MeshRenderer");
	}

	/// <summary>A bundle of the named files: "name.png" a blank image, "name=text" a text file.</summary>
	public static byte[] Zip(params string[] entries)
	{
		var ms = new MemoryStream();
		using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
			foreach (string entry in entries)
			{
				int eq = entry.IndexOf('=');
				byte[] data = eq < 0 ? new Texture2D(2, 2).EncodeToPNG() : Encoding.UTF8.GetBytes(entry.Substring(eq + 1));
				using (Stream s = zip.CreateEntry(eq < 0 ? entry : entry.Substring(0, eq)).Open()) s.Write(data, 0, data.Length);
			}
		return ms.ToArray();
	}

	/// <summary>The style files in StreamingAssets, where the app (its scene built) reads them offline.</summary>
	public static void Offline()
	{
		foreach (var file in StyleFiles())
		{
			string path = Path.Combine(Application.streamingAssetsPath, file.Key);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, file.Value);
		}
		StyleDatabase.isOffline = true;
	}

	/// <summary>Starts the app on the scene (AppStart): it loads the style database and its pictures, then frees the main buttons.</summary>
	public static void StartApp(Transform scene)
	{
		scene.Find("Main Camera/Canvas").gameObject.AddComponent<AppStart>();
		Assert.True(Player.RunUntil(() => AppStart.isDone, 300));
	}
}
