/*
 * Launches the Android start-up controller again and again in a fresh Logo scene and reads what
 * happened from the device log. It checks the dialogs raised, the scene the app moved to, whether
 * it quit, and what it downloaded. Answers given on one launch carry into the next, so the tests
 * check both first and later runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Android;
using DralaTra;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// J01: the start of the Android version (LogoController), driven as the host example drives it.
public class StartTests : StandInTest
{
	/// <summary>A launch of the app: scene Logo with the objects LogoController looks up; runs until it leaves Logo or quits.</summary>
	void Launch()
	{
		Player.Reset("Logo");
		Logs.Clear();
		// The controller is added by its name from the game assembly.
		new GameObject("Controller").AddComponent(Type.GetType("LogoController, Assembly-CSharp"));
		new GameObject("MenuBackground");
		new GameObject("DressBackground");
		// Runs up to 300 frames, stopping early on a quit or a scene change.
		Player.RunUntil(() => Player.QuitRequested || SceneManager.GetActiveScene().name != "Logo", 300);
	}

	int Dialogs() { return Logs.Count(l => l.StartsWith("Log: [device] dialog:")); }

	[Fact]
	public void TheFirstRunAsksAndFetchesTheCatalogueTheNextGoesStraightToTheMenu()
	{
		using (var cdn = new LoopbackServer())
		{
			Settings.Hosts["content-cdn.example"] = cdn.Address;
			cdn.Files["/IAP_information.yaml"] = Encoding.UTF8.GetBytes("Packs: []\n");
			Launch();
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			// A first run raises three device dialogs and still ends in Menu.
			Assert.Equal(3, Dialogs());
			// The catalogue download may finish after the scene change, so its file is waited for
			// separately.
			Assert.True(Player.RunUntil(() => File.Exists(Path.Combine(Application.persistentDataPath, "IAP_information.yaml")), 60));
		}
		// The second launch runs after the server is closed and asks nothing.
		Launch();
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Equal(0, Dialogs());
	}

	[Fact]
	public void RefusingTheNetworkSkipsTheCatalogueAndIsAskedAgainButTheDisclaimerIsNot()
	{
		// Storage is already granted, so only the network question can appear.
		Device.SetState(Util.PERMISSION_WRITE_EXTERNAL_STORAGE, "granted");
		Device.DialogAnswer = "no";
		Launch();
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Log: ConnectStatus"));
		Launch();
		// The refused network question is asked again on the next launch, while the disclaimer,
		// already shown, is not.
		Assert.Equal(1, Dialogs());
		Assert.Contains(Logs, l => l.StartsWith("Log: [device] dialog: Network access"));
	}

	[Fact]
	public void RefusingStorageEndsTheApp()
	{
		Device.DialogAnswer = "no";
		Launch();
		// Without storage the app quits and never leaves Logo.
		Assert.True(Player.QuitRequested);
		Assert.Equal("Logo", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AnIntentWithA3DFileOpensItInDress()
	{
		CharactersTests.PackScan(Gender.Female, 1);
		CharactersTests.HairModels(1);
		Device.Intent = CharactersTests.Scan;
		Launch();
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Dress"));
		// The main character's id is the device path of the scanned file.
		Assert.Equal(Settings.DevicePath(CharactersTests.Scan), CharacterSystem.MainCharacter.id);
	}
}
