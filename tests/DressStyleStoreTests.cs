/*
 * Drives the dressing, style and store screens, each built from placeholder lines into a scene.
 * Figure sets up the catalogue and a loaded scanned woman. Scene turns lines into a prefab and
 * lets a wire step set fields before instantiating, so controllers wake with their references
 * already in place. WireDress and the Store body are such wire steps, and Open and Buy walk the
 * store's pack list, detail page and buy button. The constructor resets every controller that
 * holds static state, so pages, styles and the main character never carry over between tests.
 */
using System;
using System.Linq;
using DralaTra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// J31, J32, J33: the dressing screen (DressController, BackgroundController, InfiniteHorizontalScroll),
// the style choice (StyleController, StyleSelectButton) and the pack store (IAPController and its pages,
// IAPManager over the billing stand-in).
public class DressStyleStoreTests : StandInTest
{
	/// <summary>
	/// Paths of the store's two pages under the canvas.
	/// </summary>
	const string Now = "Main Camera/Canvas/NowShowing", Show = "Main Camera/Canvas/ShowStyle";

	/// <summary>
	/// The dressing scene: controller and parts, a toolbar with a press marker per category, and
	/// four text views in the scroll content that the infinite scroll reuses.
	/// </summary>
	static readonly string[] DressLines = new[]
	{
		"Controller: DressController, BackgroundController", "Camera: Camera", "Instruction", "CloseFilm", "Share", "Back", "Save", "Category",
		"Background: UnityEngine.UI.RawImage", "Scroll: InfiniteHorizontalScroll", "Scroll/Content: RectTransform, HorizontalLayoutGroup",
	}.Concat(new[] { "Animation", "Face", "Hair", "Style", "Dress", "Glasses" }.Select(c => "Toolbar/" + c + "/" + c + "_press"))
	 .Concat(Enumerable.Range(0, 4).Select(i => "Scroll/Content/" + i + ": RectTransform, LayoutElement, UnityEngine.UI.Text")).ToArray();

	static readonly string[] StoreLines =
	{
		"Controller: IAPController", "Main Camera/Canvas: IAPPageManager, IAPChangePage", Now + ": UTweenPosition",
		Now + "/NowShowingPageButtonCtrl/B_Focus: UnityEngine.UI.Button, StylePackButton", Now + "/NowShowingPageButtonCtrl/B_Focus/BoardImage: UnityEngine.UI.RawImage",
		Now + "/Restore: UnityEngine.UI.Button", Now + "/NowShowingScrollList/Scrollbar: UnityEngine.UI.ScrollRect, StyleSelectScrollRect",
		Now + "/NowShowingScrollList/Scrollbar/ButtonCtrl", Show + ": UTweenPosition, IAPDetailController",
		Show + "/ShowStylePageButtonCtrl/B_BUY: UnityEngine.UI.Button", Show + "/ShowStylePageTextCtrl/Txt_Topics: UnityEngine.UI.Text",
		Show + "/ShowStylePageTextCtrl/Txt_Introduction: UnityEngine.UI.Text", Show + "/ShowStylePageTextCtrl/Txt_Price: UnityEngine.UI.Text",
		Show + "/PackImage: UnityEngine.UI.Image", Show + "/3DViewBackground: UnityEngine.UI.Image",
		Show + "/ShowStyleScrollList/Scrollbar: UnityEngine.UI.ScrollRect, StyleSelectScrollRect", Show + "/ShowStyleScrollList/Scrollbar/ButtonCtrl",
	};

	public DressStyleStoreTests()
	{
		SingleScene.Fresh(typeof(CharacterSystem), typeof(StyleManager), typeof(DressController), typeof(BackgroundController),
			typeof(IAPDetailController), typeof(IAPPageManager), typeof(IAPChangePage));
	}

	/// <summary>The app's start (the catalogue), then a scanned woman opened for dressing.</summary>
	static void Figure(params int[] hairModels)
	{
		StyleManager.Initial();
		CharactersTests.PackScan(Gender.Female, 1);
		CharactersTests.HairModels(hairModels);
		CharactersTests.LoadScan();
	}

	/// <summary>A scene's objects from their placeholder lines, joined up by wire before they wake.</summary>
	internal static Transform Scene(string[] lines, Action<Transform> wire = null)
	{
		GameObject scene = Assets.Prefab("scene", lines);
		if (wire != null) wire(scene.transform);
		// Because wiring happens on the prefab before Instantiate, the copy's Awake and Start
		// already see the fields.
		return Object.Instantiate(scene).transform;
	}

	/// <summary>The dressing screen's parts joined to its controller, as the Dress scene holds them.</summary>
	static void WireDress(Transform s)
	{
		var d = s.GetComponentInChildren<DressController>();
		d.toolbar = s.Find("Toolbar").gameObject;
		d.instructionView = s.Find("Instruction").gameObject;
		d.m_CloseFilmButton = s.Find("CloseFilm").gameObject;
		d.shareButtonSet = s.Find("Share").gameObject;
		d.backButton = s.Find("Back").gameObject;
		d.saveButton = s.Find("Save").gameObject;
		d.avatarCategoryButton = s.Find("Category").gameObject;
		d.AvatarCamera = s.Find("Camera").GetComponent<Camera>();
		d.scrollView = s.Find("Scroll").GetComponent<InfiniteScroll>();
		d.scrollView.content = (RectTransform)s.Find("Scroll/Content");
		// A fixed width of 100 lets the drag test count in items: a delta of 150 is one and a half
		// items.
		foreach (LayoutElement view in s.GetComponentsInChildren<LayoutElement>()) view.minWidth = 100;
		s.GetComponentInChildren<BackgroundController>().backgroundPanel = s.Find("Background").gameObject;
	}

	static Transform StyleList()
	{
		return Scene(new[] { "Main Camera/Canvas/DressingView/StyleSelectScrollList: StyleController, UnityEngine.UI.ScrollRect, UI_StyleSelect_ScrollRect",
			"Main Camera/Canvas/DressingView/StyleSelectScrollList/ScrollBar/ButtonCtrl" }).Find("Main Camera/Canvas/DressingView/StyleSelectScrollList/ScrollBar/ButtonCtrl");
	}

	/// <summary>The store: each page has its in- and out-tween, and its arrival lets the pages change again.</summary>
	static Transform Store()
	{
		StyleManager.Initial();
		return Scene(StoreLines, scene =>
		{
			Transform canvas = scene.Find("Main Camera/Canvas");
			foreach (string page in new[] { "NowShowing", "ShowStyle" })
			{
				GameObject p = canvas.Find(page).gameObject;
				p.AddComponent<UTweenPosition>();
				// Each page's added tween calls IAPPageManager.IsFinished when it ends, which lets
				// pages change again; all tweens start disabled so no page moves until asked.
				p.GetComponent<UTweenPosition>().Onfinished.Add(new UTweenCallback { Target = canvas.GetComponent<IAPPageManager>(), FunctionName = "IsFinished" });
				foreach (UTweenPosition tween in p.GetComponents<UTweenPosition>()) tween.enabled = false;
			}
		}).Find("Main Camera/Canvas");
	}

	static void Open(Transform canvas, string pack)
	{
		Transform packs = canvas.Find("NowShowing/NowShowingScrollList/Scrollbar/ButtonCtrl");
		// The click only happens once all five packs are listed and canChangePage is set.
		Assert.True(Player.RunUntil(() => packs.childCount == 5 && IAPPageManager.iapPageManager.canChangePage));
		packs.Find(pack).GetComponent<Button>().OnPointerClick(null);
		Assert.True(Player.RunUntil(() => IAPPageManager.isShowDetailPage));
	}

	static void Buy(Transform canvas)
	{
		canvas.Find("ShowStyle/ShowStylePageButtonCtrl/B_BUY").GetComponent<Button>().OnPointerClick(null);
	}

	[Fact]
	public void TheDressingScreenListsACategoryDressesInAnItemRestoresOnCancelAndChangesMotionAndBackground()
	{
		Figure(1, 3);
		Assets.Register("AnimationClip/M_F_0038", new AnimationClip { name = "M_F_0038" });
		Assets.Register("UI/K_B_1003", new Texture2D(3, 3));
		Transform scene = Scene(DressLines, WireDress);
		var dress = scene.GetComponentInChildren<DressController>();
		var scroll = (InfiniteHorizontalScroll)dress.scrollView;
		Player.Frame();
		// The scroll view stays hidden until a category is chosen.
		Assert.False(scroll.gameObject.activeSelf);

		dress.TurnOnAvatarCategoryToolbar();
		Player.Frames(16);
		// Sixteen frames let the toolbar open with Hair marked and the four views filled with the
		// first four hair names.
		Assert.True(scroll.gameObject.activeSelf && scene.Find("Toolbar/Hair/Hair_press").gameObject.activeSelf);
		string[] hair = StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Hair);
		Text[] views = scroll.content.GetComponentsInChildren<Text>();
		Assert.Equal(hair.Take(4), views.Select(v => v.text));
		// A drag of one and a half items to the right sends the first view round to the far end.
		scroll.OnDrag(new PointerEventData(null) { delta = new Vector2(150, 0) });
		// After the wrap, views[0] is the view that moved to the far end and now shows hair[4],
		// while views[1] keeps hair[1].
		Assert.Equal(new[] { hair[4], hair[1] }, new[] { views[0].text, views[1].text });

		dress.ItemSelected(views[0].gameObject);
		// Selecting a view dresses the figure in that item, and HideScrollView(true) cancels it,
		// restoring H_Q3_F_Hr_7502, the hair worn when the list opened.
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.hair == hair[4]));
		dress.HideScrollView(true);
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.hair == "H_Q3_F_Hr_7502"));
		Assert.False(scroll.gameObject.activeSelf);

		// The next motion from the default is M_F_0038, registered above so it can load; the next
		// background is K_B_1003, whose 3x3 texture lands on the background image.
		dress.NextAnimation(1);
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.animation == "M_F_0038"));
		scene.GetComponentInChildren<BackgroundController>().NextBackground(1);
		Player.Frame();
		Assert.Equal(3, scene.Find("Background").GetComponent<RawImage>().texture.width);
		Assert.Equal("K_B_1003", CharacterSystem.MainCharacter.background);
	}

	[Fact]
	public void TheDressingScreenOpenedWithoutAFigureBuildsOneAndListsItsItems()
	{
		var dress = Scene(DressLines, WireDress).GetComponentInChildren<DressController>();
		// With no figure present, the controller builds one itself; the log line and the Avatar
		// tag mark its progress.
		Assert.True(Player.RunUntil(() => Logs.Contains("Log: ProcessUI Done!")));
		Assert.True(Player.RunUntil(() => GameObject.FindWithTag("Avatar") != null, 60));

		dress.TurnOnAvatarCategoryToolbar();
		Player.Frames(16);
		string[] hair = StyleManager.GetAssetNames(CharacterSystem.MainCharacter.gender, AvatarCategory.Hair);
		Assert.Equal(hair.Take(4), dress.scrollView.content.GetComponentsInChildren<Text>().Select(v => v.text));
	}

	[Fact]
	public void ChoosingAStyleDressesTheFigureInItsFavouriteHairAndSuit()
	{
		// Owning galvorio_b_01 puts it in the style list next to the default, two entries in all.
		PlayerPrefs.SetInt("galvorio_b_01", 1);
		Figure(1);
		// The style's hair and suit pieces are registered so dressing in them has prefabs to load.
		DressingTests.Piece("SUIT/Prefab/pref_H_Q3_F_Hr_7601", SingleScene.Head + "H_Q3_F_Hr_7601: MeshFilter, MeshRenderer");
		DressingTests.Piece("SUIT/Prefab/pref_A_Q3_F_S_0101", "A_Q3_F_S_0101_1: MeshFilter, MeshRenderer");
		GameObject figure = AvatarTools.Instance.GetMainBody();
		SceneManager.LoadScene("Style");
		Player.Frame();
		Transform styles = StyleList();
		Assert.True(Player.RunUntil(() => styles.childCount == 2));
		// The Style scene hides the figure, and the Dress scene shows it again.
		Assert.False(figure.activeSelf);

		styles.Find("galvorio_b_01").GetComponent<Button>().OnPointerClick(null);
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Dress"));
		Player.Frame();
		Character c = CharacterSystem.MainCharacter;
		Assert.Equal(new[] { "H_Q3_F_Hr_7601", "A_Q3_F_S_0101", "galvorio_b_01" }, new[] { c.hair, c.body, c.style });
		Assert.NotNull(figure.transform.Find("Body/A_Q3_F_S_0101_1"));
		Assert.True(figure.activeSelf);
	}

	[Fact]
	public void AFreePackIsGrantedAndListedAsAStyleWhileAPaidOneStaysUnbought()
	{
		Transform canvas = Store();
		// The pack list is shown scrolled to its top.
		ScrollRect packs = canvas.Find("NowShowing/NowShowingScrollList/Scrollbar").GetComponent<ScrollRect>();
		// Scrolling to 0.2 first shows that buying resets the list to its top, 1.
		packs.verticalNormalizedPosition = 0.2f;
		Open(canvas, "mhx_f_01");
		// Opening the detail page slides NowShowing out to -4000 on x.
		Assert.Equal(-4000f, canvas.Find("NowShowing").localPosition.x);
		Assert.Equal(StyleManager.GetItemListFromPackID("mhx_f_01"), canvas.Find("ShowStyle/ShowStyleScrollList/Scrollbar/ButtonCtrl").Cast<Transform>().Select(t => t.name));
		Buy(canvas);
		// With no purchase approved, buying the paid pack fails and stores no key for it.
		Assert.True(Player.RunUntil(() => Logs.Contains("Log: Purchase failed: mhx_f_01")));
		Assert.Equal(1f, packs.verticalNormalizedPosition);
		Assert.False(PlayerPrefs.HasKey("mhx_f_01"));

		Assert.True(Player.RunUntil(() => IAPPageManager.iapPageManager.canChangePage));
		// Closing the detail page needs canChangePage, so the test waits for the last tween to
		// finish.
		canvas.GetComponent<IAPChangePage>().ShowSytleClose();
		Assert.False(IAPPageManager.isShowDetailPage);
		Open(canvas, "galvorio_b_01");
		// A free pack shows Free, and buying it goes straight to the Style scene, where it is
		// listed after default_b_01.
		Assert.Equal("Free", canvas.Find("ShowStyle/ShowStylePageTextCtrl/Txt_Price").GetComponent<Text>().text);
		Buy(canvas);
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Style"));
		Player.Frame();
		Transform styles = StyleList();
		Assert.True(Player.RunUntil(() => styles.childCount == 2));
		Assert.Equal(new[] { "default_b_01", "galvorio_b_01" }, styles.Cast<Transform>().Select(t => t.name));
	}

	[Fact]
	public void AnApprovedPurchaseGrantsThePaidPack()
	{
		Transform canvas = Store();
		Open(canvas, "mhx_f_01");
		// Approving the next purchase of mhx_f_01 lets the buy succeed, so the pack shows in the
		// purchased list.
		UnityPurchasing.StandInApproveNextPurchase("mhx_f_01");
		Buy(canvas);
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Style"));
		Assert.Equal(new[] { "mhx_f_01" }, StyleManager.GetPurchasedList());
	}
}
