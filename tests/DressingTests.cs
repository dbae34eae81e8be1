using System.Linq;
using BrileRa;
using StyleManager = DralaTra.StyleManager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J22: dressing the single-scene figure (BrileRa.AvatarTools, ModelPath, J12's AvatarTest), its film
// strips (LoadData, Pref_FilmButton), motions, the style list (UI_StyleSelectList, Pref_StyleSelectButton)
// and test_change_page.
public class DressingTests : StandInTest
{
	/// <summary>Registers a prefab placeholder of the lines at its Resources path, named as the file.</summary>
	internal static GameObject Piece(string path, params string[] lines)
	{
		GameObject prefab = Assets.Prefab(path.Split('/').Last(), lines);
		Assets.Register(path, prefab);
		return prefab;
	}

	[Fact]
	public void TheFifthTapOnTheLogoDressesANewFigureWhoseStripsChangeIt()
	{
		SingleScene.Fresh(typeof(StyleManager), typeof(Items));
		StyleManager.Initial();
		Transform scene = SingleScene.Build();
		Player.Frame();

		GameObject logo = scene.Find("Main Camera/Canvas/Main/Logo").gameObject;
		for (int i = 0; i < 5; i++) logo.SendMessage("OnMouseDown");
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.isDone && PageManager.m_PageManager.nowPage.name == "Dressingview", 100));
		// The default items: the suit's parts are the figure's children 2 to 4, hair and glasses hang on the head.
		Transform body = scene.Find("Main Camera/mod/Target").GetChild(0), head = body.Find(SingleScene.Head);
		Assert.Null(body.Find("Body"));
		Assert.Equal(new[] { "A_Q3_F_S_3002_1", "A_Q3_F_S_3002_2", "A_Q3_F_S_3002_3" }, new[] { 2, 3, 4 }.Select(i => body.GetChild(i).name));
		Assert.NotNull(head.Find("Hair"));
		Assert.NotNull(head.Find("Accessories"));
		Assert.Equal(new[] { "M_F_0000", "M_F_0001" }, AvatarTools.m_NowCharacterMotion.Select(c => c.name));
		UI_DressView.Instance.ChangeCharacterMotion("left");
		Assert.Equal("M_F_0001", CharacterSystem.MainCharacter.action);
		UI_DressView.Instance.ChangeCharacterMotion("right");
		Assert.Equal("M_F_0000", CharacterSystem.MainCharacter.action);

		// The strips: a blank cell, "none" for hair and glasses, the items, a tail. A skinned suit is bound
		// to the figure's bones by name; a colour tints the head's and the suit's "I_" materials.
		Transform films = scene.Find("Main Camera/Canvas/Dressingview/Films");
		Pref_FilmButton dress = films.Find("DressButtonCtrl").GetChild(1).GetComponent<Pref_FilmButton>();
		GameObject suit = Piece("SUIT/Prefab/pref_" + dress.assetName, dress.assetName + "_0: SkinnedMeshRenderer", "Hips/Spine");
		var skin = suit.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>();
		skin.rootBone = suit.transform.Find("Hips");
		skin.bones = new[] { skin.rootBone, suit.transform.Find("Hips/Spine") };
		skin.sharedMaterials = new[] { new Material(Shader.Find("Standard")) { name = "I_skin" }, new Material(Shader.Find("Standard")) { name = "cloth" } };
		dress.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => body.Find(dress.assetName + "_0") != null && body.Find("A_Q3_F_S_3002_1") == null, 5));
		skin = body.Find(dress.assetName + "_0").GetComponent<SkinnedMeshRenderer>();
		Assert.Same(body.Find("Hips"), skin.rootBone);
		Assert.Same(body.Find("Hips/Spine"), skin.bones[1]);
		Assert.Equal(10, films.Find("ColorButtonCtrl").childCount);
		films.Find("ColorButtonCtrl").GetChild(3).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.Equal((Color)AvatarTools.SkinColor[2], body.Find("Head").GetComponent<Renderer>().material.color);
		Assert.Equal((Color)AvatarTools.SkinColor[2], skin.materials[0].color);
		Assert.Equal(Color.white, skin.materials[1].color);
		Transform hairs = films.Find("HairButtonCtrl");
		Assert.Equal("H_Q3_Hr_none", hairs.GetChild(1).name);
		Pref_FilmButton hair = hairs.GetChild(2).GetComponent<Pref_FilmButton>();
		Assert.Equal(hair.assetName + "_T", hair.name);
		Piece("SUIT/Prefab/pref_" + hair.assetName, SingleScene.Head + "Hair_new: MeshRenderer");
		hair.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => head.Find("Hair") == null && head.Find("Hair_new") != null, 5));
		hairs.GetChild(1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => head.Find("Hair_new") == null, 5));
		// A strip filled from a list of ids: a cell shows the item's thumbnail and a tap dresses the item.
		Items.ParseItemList("Summer", "#\nname:Summer look\n#\n1\tS_F_1\tDress\tLight\t1\tFemale\t0");
		Sprite thumb = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
		Assets.Register("Thumbnail/S_F_1_T", thumb);
		Piece("SUIT/Prefab/pref_S_F_1", "S_F_1_0: MeshRenderer");
		Transform suits = films.Find("DressButtonCtrl");
		int cells = suits.childCount;
		LoadData.Instance.DoUpDateFilm(new[] { "#id", "S_F_1" }, Film_kind.Body);
		Assert.Same(thumb, suits.GetChild(cells + 1).Find("Image").GetComponent<UnityEngine.UI.Image>().sprite);
		suits.GetChild(cells + 1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => body.Find("S_F_1_0") != null, 5));

		AvatarTools.ChangeEmote(12);
		Assert.Equal(12, body.Find("Head").GetComponent<Animator>().GetInteger("face"));
		Assert.Equal(12, CharacterSystem.MainCharacter.emote);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void APickedStyleFillsItsStripAndAnItemReplacesTheWornOneOfItsKind()
	{
		SingleScene.Fresh(typeof(StyleManager));
		Transform scene = SingleScene.Build();
		SingleScene.Offline();
		SingleScene.StartApp(scene);
		Piece("SUIT/Prefab/pref_A_1", "A_1_0: MeshRenderer");
		CharacterSystem.CreateCharacter();
		Assets.Register("AnimationClip/M_B_0000", new AnimationClip { name = "M_B_0000" });
		AvatarTest avatar = scene.Find("Main Camera/mod").GetComponent<AvatarTest>();
		avatar.OriginalBody(0, "A_1", "H_Q3_Hr_none", "B_Q3_Acc_none", "M_F_0000");
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.isDone && LoadData.isDone, 30));
		// The figure takes the motions of its sex and those marked for both.
		Assert.Equal(new[] { "M_B_0000", "M_F_0000", "M_F_0001" }, AvatarTools.m_NowCharacterMotion.Select(c => c.name));
		Assert.NotNull(AvatarTools.m_Anim["M_B_0000"]);
		// Its motion buttons step through its motion list (M_F_0000, M_F_0001) and wrap at the end.
		avatar.m_Anim = AvatarTools.m_Anim;
		foreach (string motion in new[] { "M_F_0001", "M_F_0000" })
		{
			avatar.m_Anim.Stop();
			avatar.ChangeMotionRight();
			Player.Frame();
			Assert.True(avatar.m_Anim[motion].time > 0, motion);
		}

		// One style button each, with its picture; a tap shows the style's items of the figure's gender.
		Transform buttons = scene.Find("Main Camera/Canvas/Dressingview/StyleSelectScrollList/ScrollBar/ButtonCtrl");
		Assert.True(Player.RunUntil(() => buttons.childCount == 2, 30));
		Assert.Equal("Default_but", buttons.GetChild(0).Find("Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
		buttons.GetChild(0).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Player.Frame();
		Assert.Equal("Default", UI_StyleSelectList.now_select_style);
		Transform strip = scene.Find("Main Camera/Canvas/Dressingview/Films/StyleButtonCtrl");
		Assert.Equal(new[] { null, "H_F_1", "H_F_2" }, strip.Cast<Transform>().Take(3).Select(c => c.GetComponent<Pref_FilmButton>().m_item)
			.Select(i => i == null ? null : i.id));

		Transform head = scene.Find("Main Camera/mod/Target").GetChild(0).Find(SingleScene.Head);
		Item first = StyleDatabase.GetItemById("H_F_1"), second = StyleDatabase.GetItemById("H_F_2");
		strip.GetChild(1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => head.Find("Hair") != null && !UI_Loading.isBusy, 10));
		Assert.Equal("H_F_1", CharacterSystem.MainCharacter.hair);
		strip.GetChild(2).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.hair == "H_F_2" && !UI_Loading.isBusy, 10));
		Player.Frame();
		Assert.Single(head.Cast<Transform>(), t => t.name == "Hair");
		Assert.Equal(new[] { null, null, "H_F_2", null }, AvatarTools.wear_id_list);
		Assert.True(first.obj && second.obj);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}
