using System.IO;
using System.Linq;
using BrileRa;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J17 and J20: the single-scene version's start (AppStart) and its saved avatars (My Style):
// CharacterSystem's list file, its buttons, saving with a photo, opening and deleting.
public class MyStyleTests : StandInTest
{
	const string Buttons = "Main Camera/Canvas/MyStyle/MyStyleCharaterButtonCtrl/CharaterButtonCtrl";

	/// <summary>A saved avatar's line of the list file, as the app writes it, with its icon file or without.</summary>
	static string Saved(string hair, bool icon)
	{
		var avatar = new GameObject().AddComponent<Character>();
		avatar.hair = hair;
		avatar.iconfile = Application.persistentDataPath + "/" + hair + ".png";
		if (icon) File.WriteAllBytes(avatar.iconfile, new Texture2D(2, 2).EncodeToPNG());
		return avatar.ToString();
	}

	[Fact]
	public void OfflineTheStartAsksToGoOnlineThenListsTheSavedAvatarsNewestFirstNineAtMost()
	{
		Transform scene = SingleScene.Build();
		SingleScene.Offline();
		DieLog dialog = DialogTests.Dialog();
		Directory.CreateDirectory(Application.persistentDataPath);
		string[] hairs = { "9", "8", "7", "6", "5", "4", "lost", "3", "2", "1" };
		File.WriteAllText(CharacterSystem.SaveFile, string.Join("\n", hairs.Select(h => Saved(h, h != "lost"))) + "\n");
		Settings.Reachability = NetworkReachability.NotReachable;
		scene.Find("Main Camera/Canvas").gameObject.AddComponent<AppStart>();

		Assert.True(Player.RunUntil(() => dialog.transform.Find("UI3").gameObject.activeSelf, 90));
		Assert.Equal(Message.OLINE_CHECK, dialog.transform.Find("Text").GetComponent<Text>().text);
		Assert.False(AppStart.isDone);
		Assert.Empty(CharacterSystem.CharList);
		Button start = scene.Find("Main Camera/Canvas/Main/MainPageButtonCtrl/B_Start").GetComponent<Button>();
		Assert.False(start.enabled);

		// Ok checks again; online, the avatars whose icon still loads get a button each, the newest first,
		// and once the styles and their pictures are in, the main buttons are free and the overlay closed.
		Settings.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		dialog.ClickOk();
		Assert.True(Player.RunUntil(() => AppStart.isDone, 60));
		Assert.True(LoadingStyle.Instance.isBundleLoaded);
		Assert.True(start.enabled);
		Assert.Equal((Color)new Color32(255, 255, 255, 255), start.GetComponent<Image>().color);
		Assert.False(UI_Loading.Loading);
		Assert.Equal(new[] { "9", "8", "7", "6", "5", "4", "3", "2", "1" }, CharacterSystem.CharList.Select(c => c.hair));
		Transform buttons = scene.Find(Buttons);
		Assert.Equal(CharacterSystem.CharList, buttons.GetComponentsInChildren<CharacterButton>().Select(b => b._thisChar));
		Assert.Equal(2, CharacterSystem.CharList.First.Value.icon.width);
		Assert.False(buttons.Find("B_AddCahrater").gameObject.activeSelf);

		// A tenth is refused.
		ChangePage.Instance.ExportSave();
		Player.Frames(3);
		Assert.Equal(Message.DollQuantity_More_than_Nine, dialog.transform.Find("Text").GetComponent<Text>().text);
		Assert.Equal(9, CharacterSystem.CharList.Count);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}

	[Fact]
	public void ASavedAvatarHasAPhotoOpensAsACopyAndIsDeletedByItsIconFile()
	{
		Transform scene = SingleScene.Build();
		SingleScene.Offline();
		SingleScene.StartApp(scene);
		Player.Frame();
		scene.Find("Main Camera/Canvas/MyStyle").GetComponent<UI_Mystyle>().AddButton();
		Assert.True(Player.RunUntil(() => CharacterSystem.MainCharacter.isDone && PageManager.m_PageManager.canChangePage, 100));
		Assert.Equal("Dressingview", PageManager.m_PageManager.nowPage.name);
		Character main = CharacterSystem.MainCharacter;
		Assert.Same(main.charButton.transform.parent, scene.Find(Buttons));

		// Each save takes a photo and goes first in the list and its file.
		ChangePage.Instance.ExportSave();
		Assert.True(Player.RunUntil(() => main.isSave && PageManager.m_PageManager.canChangePage, 30));
		main.emote = 3;
		ChangePage.Instance.ExportSave();
		Assert.True(Player.RunUntil(() => CharacterSystem.CharList.Count == 2 && PageManager.m_PageManager.canChangePage, 30));
		Character saved = CharacterSystem.CharList.First.Value, older = CharacterSystem.CharList.Last.Value;
		Assert.Equal(3, saved.emote);
		Assert.Equal(new[] { saved.ToString(), older.ToString() }, File.ReadAllLines(CharacterSystem.SaveFile).Take(2));
		Assert.Equal(1080, GetCharacterPhoto.LoadPNG(saved.iconfile).width);
		Assert.Same(saved.icon, saved.charButton.GetComponent<RawImage>().texture);

		// A tap dresses a copy; a one-second hold shows the delete buttons, a second one hides them, a
		// third shows them again, and the avatar's delete button deletes it.
		GameObject button = saved.charButton, delete = button.transform.Find("delete").gameObject;
		EventTriggerListener.Get(button).OnPointerDown(null);
		EventTriggerListener.Get(button).OnPointerUp(null);
		Assert.True(Player.RunUntil(() => PageManager.m_PageManager.nowPage.name == "Dressingview" && PageManager.m_PageManager.canChangePage, 100));
		Assert.NotSame(saved, CharacterSystem.MainCharacter);
		Assert.Equal(3, CharacterSystem.MainCharacter.emote);
		Assert.False(delete.activeSelf);
		for (int hold = 0; hold < 3; hold++)
		{
			EventTriggerListener.Get(button).OnPointerDown(null);
			Player.Frames(31);
			EventTriggerListener.Get(button).OnPointerUp(null);
			Assert.Equal(hold != 1, delete.activeSelf);
		}

		delete.GetComponent<Button>().OnPointerClick(null);
		Player.Frame();
		Assert.False(button);
		Assert.False(File.Exists(saved.iconfile));
		Assert.Equal(new[] { older }, CharacterSystem.CharList);
		Assert.Equal(older.ToString(), File.ReadAllLines(CharacterSystem.SaveFile)[0]);
		// Another avatar with the same icon file is the same entry.
		CharacterSystem.DeleteCharacter(older.CopyTo());
		Assert.Empty(CharacterSystem.CharList);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
	}
}
