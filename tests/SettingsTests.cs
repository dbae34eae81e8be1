/*
 * Exercises SettingsController. On creation it writes the version into the Text named "Version
 * Number Text", and resetting the tutorials sets a first-use pref back to 1. The version check
 * reads a text file over the network only once network consent is stored, then answers with a
 * dialog or opens the store.
 */
using System.Text;
using Android;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J41: the settings screen (SettingsController): version shown, tutorials reset, version check.
public class SettingsTests : StandInTest
{
	[Fact]
	public void SettingsShowTheVersionResetTheTutorialsAndCheckTheServersVersion()
	{
		var version = new GameObject("Version Number Text").AddComponent<Text>();
		var settings = new GameObject("Controller").AddComponent<SettingsController>();
		Assert.Equal("1.0", version.text);
		settings.ResetToturials();
		Assert.Equal(1, PlayerPrefs.GetInt("Dress First-Time Use"));

		// Without network consent nothing is fetched.
		settings.CheckVersion();
		// Without the consent pref the check fails at once and reports it in a dialog.
		Player.Frames(2);
		Assert.Contains(Logs, l => l.StartsWith("Log: [device] dialog: Version check failed"));
		PlayerPrefs.SetInt(Util.PREF_NETWORK_GRANTED, 1);
		using (var server = new LoopbackServer())
		{
			Settings.Hosts["content.example"] = server.Address;
			// The trailing newline still matches the running "1.0", so the check reports that the
			// app is up to date.
			server.Files["/version.txt"] = Encoding.UTF8.GetBytes("1.0\n");
			settings.CheckVersion();
			Player.Frames(2);
			Assert.Contains(Logs, l => l.StartsWith("Log: [device] dialog: Up to date"));
			// A newer server version makes the check open the store page, which becomes the last
			// url opened.
			server.Files["/version.txt"] = Encoding.UTF8.GetBytes("1.1");
			settings.CheckVersion();
			Player.Frames(3);
		}
		Assert.Equal(SettingsController.store_url, Application.StandInOpenedUrls[Application.StandInOpenedUrls.Count - 1]);
	}
}
