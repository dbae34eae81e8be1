/*
 * Exercises the character pipeline end to end: a scan folder is packed into a 3D file, the file is
 * opened, and the tests wait for the Dress scene and a finished main character. The static helpers
 * are shared with other test classes: ScanInto writes the scan's files, HairModels the device's
 * hair models and standard head, PackScan packs both into Scan, and LoadScan opens it and waits.
 * The tests then check several things. Saved items must survive a fresh run, a figure must build
 * from default items, and the library and album must list entries. The menu and export screens
 * must hide the figure except on their Photo and Video targets.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Android;
using co.renbeto.paipai_galvorio;
using DralaTra;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J29, J30, J35, J36: characters from 3D files (CharacterManager), the figure built from them
// (AvatarTools), the library and album lists, the menu and the export chooser.
public class CharactersTests : StandInTest
{
	internal const string Scan = "/sdcard/DCIM/3D/scan.3d";

	// The character system is static: a new run of the app has no character yet and its own save file.
	public CharactersTests()
	{
		// The character system keeps static state, so each test resets it; otherwise one test's
		// main character or save file would carry into the next.
		SingleScene.Fresh(typeof(CharacterSystem));
	}

	/// <summary>What a scan leaves in a folder: the head, its texture and face offsets, the body texture.</summary>
	internal static void ScanInto(string dir)
	{
		Directory.CreateDirectory(Path.Combine(dir, "seg3DHead"));
		Directory.CreateDirectory(Path.Combine(dir, "seg3DBody"));
		File.WriteAllText(Path.Combine(dir, "seg3DHead/head.obj"), "v 0 2 0\n");
		byte[] jpg = new Texture2D(4, 4).EncodeToJPG();
		File.WriteAllBytes(Path.Combine(dir, "seg3DHead/head.jpg"), jpg);
		File.WriteAllBytes(Path.Combine(dir, "seg3DBody/body_0.jpg"), jpg);
		// One offset line is written for each of VertexOffset.VertexCount vertices, every line the
		// same.
		File.WriteAllLines(Path.Combine(dir, "head_offset.txt"), Enumerable.Repeat("0 0 39.37", VertexOffset.VertexCount).ToArray());
	}

	/// <summary>The device's hair models (one triangle each) and the standard head, one unit below the scans'.</summary>
	internal static void HairModels(params int[] ids)
	{
		string d3d = Settings.DevicePath("/data/hw_init/product/d3d");
		foreach (int id in ids)
		{
			Directory.CreateDirectory(Path.Combine(d3d, "model_hair/" + id));
			// Each hair model's first vertex has its id as x, so HairVertices()[0] shows which
			// model was loaded; model 2, for instance, starts at (2,0,0).
			File.WriteAllText(Path.Combine(d3d, "model_hair/" + id + "/hair.obj"), "v " + id + " 0 0\nv 0 1 0\nv 0 0 1\nf 1 2 3\n");
		}
		Directory.CreateDirectory(Path.Combine(d3d, "config_files_d3d"));
		File.WriteAllText(Path.Combine(d3d, "config_files_d3d/head.obj"), "v 0 1 0\n");
		File.WriteAllText(Path.Combine(d3d, "config_files_d3d/genernal_head_points.txt"), "");
	}

	internal static void PackScan(Gender gender, int hairId)
	{
		string dir = Settings.DevicePath("/sdcard/scan");
		ScanInto(dir);
		// The file is packed as a fresh scan with source INITIAL; callers pass hairId -1 where no
		// hair is wanted.
		FilePacker.StandInPack(dir, (int)gender, (int)CharacterManager.Scene.Source.INITIAL, hairId, Scan);
	}

	internal static void LoadScan()
	{
		Singleton<CharacterManager>.Instance.OnNewIntent(Scan);
		InDress();
	}

	static void InDress()
	{
		// Loading runs over several frames, so RunUntil steps the player until the Dress scene is
		// active and the character is done, failing if that never happens.
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Dress" && CharacterSystem.MainCharacter != null && CharacterSystem.MainCharacter.isDone));
		Assert.Equal(Settings.DevicePath(Scan), CharacterSystem.MainCharacter.id);
	}

	/// <summary>A list scene's parts: the button prefab with its thumbnail, and the scroll view.</summary>
	static RectTransform Stand(out ScrollRect scroll)
	{
		scroll = new GameObject("Scroll").AddComponent<ScrollRect>();
		scroll.content = new GameObject("Content").AddComponent<RectTransform>();
		// The root needs AvatarStandButton so an entry can be clicked, and a Thumbnail RawImage
		// for the entry's picture.
		return (RectTransform)Assets.Prefab("AvatarStand", new[] { ".: RectTransform, AvatarStandButton", "Thumbnail: RawImage" }).transform;
	}

	static Button DimButton(string name)
	{
		var button = new GameObject(name, typeof(Image)).AddComponent<Button>();
		new GameObject("Label", typeof(Text)).transform.SetParent(button.transform);
		// Image and label both start gray so the menu test can see them turn white.
		button.image.color = button.GetComponentInChildren<Text>().color = Color.gray;
		return button;
	}

	static Vector3[] HairVertices() { return AvatarTools.Instance.GetHair().GetComponent<MeshFilter>().sharedMesh.vertices; }

	[Fact]
	public void AScannedCharacterIsDressedSavedAndLoadedAgainWithTheSameItems()
	{
		PackScan(Gender.Female, 1);
		HairModels(1, 2);
		LoadScan();
		// Hair id 1 in the packed file gives H_Q3_F_Hr_7502, and model 1's first vertex, written
		// as (1,0,0), ends at (-1,1,0) once fitted.
		Assert.Equal("H_Q3_F_Hr_7502", CharacterSystem.MainCharacter.hair);
		Assert.Equal(new Vector3(-1, 1, 0), HairVertices()[0]);

		AvatarTools tools = AvatarTools.Instance;
		tools.StartCoroutine(tools.ChangeItemByID("A_Q3_F_S_3002"));
		tools.StartCoroutine(tools.ChangeItemByID("H_Q3_F_Hr_7503"));
		// ChangeItemByID runs as a coroutine; two frames let both changes finish before skin
		// colour and expression are set and the character is saved.
		Player.Frames(2);
		AvatarTools.SetSkinColor("skin_003");
		Assert.Equal((Color)AvatarTools.colors["skin_003"], AvatarTools.Instance.GetMainHead().GetComponent<Renderer>().material.color);
		AvatarTools.SetFacialExpression("F_1002");
		CharacterManager manager = Singleton<CharacterManager>.Instance;
		manager.StartCoroutine(manager.SaveCharacter());
		// Saving repacks the 3D file, which shows as its source turning MODIFIED_AFTER_SCAN; the
		// extra frames let the save coroutine end.
		Assert.True(Player.RunUntil(() => Galvorio.GetSource(Settings.DevicePath(Scan)) == (int)CharacterManager.Scene.Source.MODIFIED_AFTER_SCAN));
		Player.Frames(2);

		// A new run of the app, with only the 3D file left of the last one.
		Player.Reset();
		// Deleting the files folder removes the unpacked copy and the save file, so everything
		// checked next has to come back from the 3D file alone.
		Directory.Delete(Util.GetFilesPath(), true);
		LoadScan();
		Character c = CharacterSystem.MainCharacter;
		Assert.Equal(new object[] { "A_Q3_F_S_3002", "H_Q3_F_Hr_7503", "B_Q3_B_Acc_none", "F_1002", "M_F_0000" },
			new object[] { c.body, c.hair, c.accessories, c.FacialExpression, c.animation });
		Assert.Equal(AvatarTools.colors["skin_003"], c.color);
		// The newer hair item loads model 2, whose first vertex ends at (-2,1,0).
		Assert.Equal(new Vector3(-2, 1, 0), HairVertices()[0]);
		GameObject figure = AvatarTools.Instance.GetMainBody();
		Assert.NotNull(figure.transform.Find("Body/A_Q3_F_S_3002_1"));
		// Expression F_1002 is checked through blend shape 1 of the head at full weight.
		Assert.Equal(100f, figure.transform.Find("Head").GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(1));

		// Another app's 3D file whose character file holds another type gives no character.
		string other = Settings.DevicePath("/sdcard/other");
		ScanInto(other);
		// Stranger is a Character subclass, so the serialized type is not the one the manager
		// expects, and after 60 frames there is still no main character.
		using (var file = File.Create(Path.Combine(other, "character"))) new BinaryFormatter().Serialize(file, new Stranger());
		FilePacker.StandInPack(other, (int)Gender.Female, (int)CharacterManager.Scene.Source.MODIFIED_AFTER_SCAN, 1, "/sdcard/DCIM/3D/other.3d");
		Singleton<CharacterManager>.Instance.OnNewIntent("/sdcard/DCIM/3D/other.3d");
		Player.Frames(60);
		Assert.Null(CharacterSystem.MainCharacter);
	}

	[System.Serializable]
	class Stranger : Character { }

	[Fact]
	public void AFigureIsBuiltWithTheDefaultItemsTheScannedFaceAndTheHairFittedToIt()
	{
		// The scan sits unpacked under id 0 in the files folder and no 3D file is opened, so
		// PeterController builds the figure from it with default items.
		ScanInto(Path.Combine(Util.GetFilesPath(), "0"));
		HairModels(4);
		new GameObject("Peter").AddComponent<PeterController>();
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter != null && CharacterSystem.MainCharacter.isDone));

		GameObject spawn = GameObject.Find("Spawn");
		Assert.NotNull(spawn.GetComponent<Rennerio.AvatarTouchControl>());
		Assert.Equal(2f, spawn.GetComponent<CapsuleCollider>().height);
		GameObject figure = AvatarTools.Instance.GetMainBody();
		// The figure sits half a unit down inside the spawn, whose capsule is two units tall.
		Assert.Equal(new Vector3(0, -0.5f, 0), figure.transform.localPosition);
		Assert.NotNull(figure.transform.Find("Body/A_Q3_F_S_3001_1"));
		Assert.Equal(new Vector3(-4, 1, 0), HairVertices()[0]);
		SkinnedMeshRenderer head = figure.transform.Find("Head").GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(new Vector3(0, -1, 0), head.sharedMesh.vertices[0]);
		// The head wears the scan's texture, four pixels wide as written by ScanInto.
		Assert.Equal(4, head.material.mainTexture.width);
		// The idle clip starts half a second after the figure is done, and plays on.
		Assert.True(Player.RunUntil(() => AvatarTools.m_Anim.isPlaying, 20));
		Player.Frame();
		Assert.True(AvatarTools.m_Anim.isPlaying);
		Assert.NotNull(AvatarTools.m_Anim["M_F_0000"]);
		// The first finished build also sets IsNewFigma to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("IsNewFigma"));

		// A base body rebuilt with the suit clicked last wears it.
		AvatarTools.Instance.StartCoroutine(AvatarTools.Instance.ChangeItemByID("A_Q3_F_S_3002"));
		Player.Frames(2);
		// isDone is cleared by hand so the wait below only passes once OriginalBody has rebuilt
		// the body.
		CharacterSystem.MainCharacter.isDone = false;
		AvatarTools.OriginalBody((int)Gender.Female, "A_Q3_F_S_3002", "H_Q3_F_Hr_7500", "B_Q3_B_Acc_none", "M_F_0000");
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.isDone));
		Assert.NotNull(AvatarTools.Instance.GetMainBody().transform.Find("Body/A_Q3_F_S_3002_1"));
	}

	[Fact]
	public void TheLibraryAndTheAlbumListTheirEntriesAndATappedFileOpensItsCharacter()
	{
		// The saved character is written out and the in-memory list cleared, so the library has to
		// read it back from the save file; its 2x7 thumbnail tells it apart.
		CharacterSystem.CharList.Add(new Character { gender = Gender.Male, thumbnail = new Texture2D(2, 7) });
		CharacterSystem.Save();
		CharacterSystem.CharList.Clear();
		Directory.CreateDirectory(Settings.DevicePath("/sdcard/scan"));
		File.WriteAllBytes(Settings.DevicePath("/sdcard/scan/thumbnail.jpg"), new Texture2D(3, 5).EncodeToJPG());
		// The album lists the 3D file itself, whose 3x5 thumbnail is packed from the scan folder.
		PackScan(Gender.Male, -1);
		ScrollRect libraryList, albumList;
		var library = new GameObject("Library").AddComponent<LibraryController>();
		library.AvatarStand = Stand(out libraryList);
		library.scrollRect = libraryList;
		var album = new GameObject("Album").AddComponent<AlbumController>();
		album.AvatarStand = Stand(out albumList);
		album.scrollRect = albumList;
		Player.Frame();

		Transform saved = libraryList.content.GetChild(0), file = albumList.content.GetChild(0);
		Assert.Equal(new[] { "Male", "scan.3d" }, new[] { saved.name, file.name });
		Assert.Equal(7, saved.GetComponentInChildren<RawImage>().texture.height);
		Assert.Equal(5, file.GetComponentInChildren<RawImage>().texture.height);
		// Tapping the album entry opens its file the same way an incoming intent does.
		file.GetComponent<AvatarStandButton>().OnPointerClick(null);
		InDress();
		Assert.Equal(Gender.Male, CharacterSystem.MainCharacter.gender);
	}

	[Fact]
	public void TheMenusCameraOpensTheNewCharacterAndTheExportChooserHidesItUntilLeft()
	{
		PackScan(Gender.Female, -1);
		// Device.Picked is the file the camera hands back when it is opened.
		Device.Picked = Scan;
		var menu = new GameObject("Controller").AddComponent<MenuController>();
		menu.StartButton = DimButton("Start");
		menu.LibraryButton = DimButton("Library");
		menu.LibraryButton.enabled = false;
		// After 31 frames the menu has brightened both buttons to white and enabled the Library
		// button again.
		Player.Frames(31);
		Assert.Equal(Color.white, menu.StartButton.image.color);
		Assert.Equal(Color.white, menu.LibraryButton.GetComponentInChildren<Text>().color);
		Assert.True(menu.LibraryButton.enabled);
		menu.OpenCamera();
		InDress();

		SceneManager.LoadScene("Export");
		Player.Frame();
		var chooser = new GameObject("Controller").AddComponent<ExportController>();
		Player.Frame();
		// The Export chooser hides the figure, and going to Photo shows it again in that scene.
		Assert.Null(GameObject.Find("Spawn"));
		chooser.GoToPhoto();
		Player.Frame();
		Assert.Equal("Photo", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("Spawn"));

		var page = new GameObject("Page").AddComponent<Rennerio.EntryPage>();
		page.Btn_Cap_Photo = new GameObject("Photo").AddComponent<Button>();
		page.Btn_Record_Video = new GameObject("Video").AddComponent<Button>();
		page.Btn_Back = new GameObject("Back").AddComponent<Button>();
		Player.Frame();
		// EntryPage hides the figure in the same way until its video button leaves for the Video
		// scene.
		Assert.Null(GameObject.Find("Spawn"));
		page.Btn_Record_Video.OnPointerClick(null);
		Player.Frame();
		Assert.Equal("Video", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("Spawn"));
	}
}
