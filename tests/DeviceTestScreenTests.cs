/*
 * Runs the device test screen's actions in turn against a packed 3D file and hair model 3,
 * checking the toasts and logs each one writes. The order matters: Unpack must come first, because
 * TestHair reads the unpacked folder and TestPackingUnpacking repacks it. DownloadAssets then
 * fetches two thumbnails from a local loopback server.
 */
using System.IO;
using co.renbeto.paipai_galvorio;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J44: the device test screen (ButtonHandler) over the device stand-in.
public class DeviceTestScreenTests : StandInTest
{
	[Fact]
	public void TheTestScreenUnpacksMorphsTheHairRoundTripsA3DFileAndDownloads()
	{
		string dir = Settings.DevicePath("/sdcard/scan");
		Directory.CreateDirectory(Path.Combine(dir, "seg3DHead"));
		File.WriteAllText(Path.Combine(dir, "seg3DHead/head.obj"), "v 0 2 0\n");
		File.WriteAllText(Path.Combine(dir, "character"), "scanned\n");
		FilePacker.StandInPack(dir, 1, 0, 3, "/sdcard/DCIM/3D/a.3d");
		CharactersTests.HairModels(3);
		var label = new GameObject("Label").AddComponent<Text>();
		label.transform.SetParent(new GameObject("RecordButton").transform);
		var handler = new GameObject("ButtonHandler").AddComponent<ButtonHandler>();
		Player.Frame();
		// The handler finds the record button's label on its first frame and sets its text.
		Assert.Equal("Start Recording", label.text);

		// Unpacking asks for the read permission first and goes on once it is granted.
		handler.Unpack();
		Player.Frame();
		Assert.Contains("Log: [device] toast: Done unpacking!", Logs);
		handler.TestHair();
		Assert.Contains("Log: [device] toast: Done hair morph!", Logs);
		// The unpacked folder is named after the file's id under the files path; model 3's first
		// vertex, written as (3,0,0), is saved fitted as (3,1,0).
		string unpacked = Path.Combine(Android.Util.GetFilesPath(), Device.FileId(Settings.DevicePath("/sdcard/DCIM/3D/a.3d")).ToString());
		Assert.Equal("v 3 1 0", File.ReadAllLines(Path.Combine(unpacked, "hair_out_3.obj"))[0]);
		handler.TestPackingUnpacking();
		Assert.Equal("Log: done", Logs[Logs.Count - 1]);

		using (var cdn = new LoopbackServer())
		{
			// Mapping the host to the loopback server serves both downloads locally; the test
			// waits for the second one's 4 bytes, then checks the first one's 3.
			Settings.Hosts["content.example"] = cdn.Address;
			cdn.Files["/Android/thumbnail_back+to+school_b_01"] = new byte[3];
			cdn.Files["/Android/thumbnail_office_b_01"] = new byte[4];
			handler.DownloadAssets();
			Assert.True(Player.RunUntil(() => Logs.Contains("Log: 2. got 4 bytes!"), 300));
		}
		Assert.Contains("Log: 1. got 3 bytes!", Logs);
	}
}
