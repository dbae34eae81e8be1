// The start of the Android version, as Unity starts it: the player loop boots scene "Logo" with the
// objects LogoController looks up by name ("Controller" carrying LogoController, "MenuBackground",
// "DressBackground"), then runs frames. What the app logs and the device shows is printed; the
// device's dialogs are answered from standard input (unless UNITY_DIALOG_ANSWER says otherwise).
// It ends when the app quits, when input ends, or when the app rests in a scene.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

static class Program
{
	static int Main()
	{
		Device.DialogAnswer = Settings.Env("UNITY_DIALOG_ANSWER", "ask");
		Console.WriteLine("[host] data root " + Settings.DataRoot);
		// Photos and videos are saved to Camera_SDK_Manager.Save_Path, a device path the app writes itself: it goes under the data root.
		Rennerio.Camera_SDK_Manager.Save_Path = Settings.DevicePath(Rennerio.Camera_SDK_Manager.Save_Path);
		Player.Reset("Logo");
		new GameObject("Controller").AddComponent(Type.GetType("LogoController, Assembly-CSharp", true));
		new GameObject("MenuBackground");
		new GameObject("DressBackground");

		string scene = null;
		int still = 0;
		while (!Player.QuitRequested && !Device.InputEnded && still < 90)
		{
			Player.Frame();
			string now = SceneManager.GetActiveScene().name;
			bool busy = now == "Logo" || now != scene || SceneManager.GetSceneByName("Loading").isLoaded || SceneManager.GetSceneByName("Saving").isLoaded;
			still = busy ? 0 : still + 1;
			scene = now;
		}
		// Android saves the app's preferences when it leaves the screen.
		Player.Pause(true);
		Console.WriteLine("[host] " + (Player.QuitRequested ? "the app quit" : Device.InputEnded ? "input ended" : "the app rests in scene " + scene));
		return 0;
	}
}
