/*
 * Runs both GIF recorders in a scene built from named objects and checks the recorded file, the
 * preview, and the download, share and alert outcomes. GIFController2 works from objects it is
 * never given (buttons, spinner, preview, progress text and the Avatar-tagged Spawn).
 * GIFController has its parts assigned while its page is inactive and starts when the page is
 * turned on.
 */
using System.IO;
using AppAdvisory.VSGIF;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J39: GIF capture: GIFController2 (the Moments recorder on its camera, the GIF file, the preview loop,
// download and share) and GIFController (VSGIF).
public class GifTests : StandInTest
{
	[Fact]
	public void TheGifCameraRecordsThreeSecondsLoopsThemAndDownloadsTheGifOnce()
	{
		// None of these are assigned to the controller, which has to find them by name, and the
		// Spawn by its Avatar tag.
		GameObject share = new GameObject("ShareButton"), download = new GameObject("DownloadButton"), spinner = new GameObject("Spinner");
		new GameObject("Backdrop");
		var preview = new GameObject("Preview", typeof(RectTransform)).AddComponent<RawImage>();
		var progress = new GameObject("Progress").AddComponent<Text>();
		var avatar = new GameObject("Spawn") { tag = "Avatar" };
		var camera = new GameObject("Gif Camera").AddComponent<Camera>();
		// The red background is what the recorded frames and the preview show, and it is checked
		// at the first pixel.
		camera.backgroundColor = Color.red;
		var gif = camera.gameObject.AddComponent<GIFController2>();
		// Right after AddComponent everything is hidden, and the camera renders into a 512-wide
		// target.
		Assert.False(preview.enabled || share.activeSelf || download.activeSelf);
		Assert.Equal(512, camera.targetTexture.width);

		// When recording ends, the preview is on, the progress text reads Done!, and the spinner
		// and avatar are hidden.
		Assert.True(Player.RunUntil(() => preview.enabled, 200));
		Assert.StartsWith("Done!", progress.text);
		Assert.True(share.activeSelf && download.activeSelf);
		Assert.False(spinner.activeSelf || avatar.activeSelf);
		// Exactly one .gif is written; its 60 frames over three seconds make 20 per second.
		string file = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "*.gif"));
		using (var image = SixLabors.ImageSharp.Image.Load(file)) Assert.Equal(60, image.Frames.Count);
		Player.Frame();
		var shown = (Texture2D)preview.texture;
		Assert.Equal(new Color32(255, 0, 0, 255), shown.GetPixels32()[0]);

		// The first Download copies the file into the screenshots folder and toasts its path; the
		// second only toasts File already saved!.
		gif.Download();
		gif.Download();
		string saved = Path.Combine(Android.Util.GetScreenshotsPath(), Path.GetFileName(file));
		Assert.True(File.Exists(saved));
		Assert.Contains("Log: [device] toast: Check file at " + saved, Logs);
		Assert.Contains("Log: [device] toast: File already saved!", Logs);

		// Sharing asks once for a home-screen shortcut, then shares the recorded file.
		gif.Share();
		// One frame runs so that the share request appears in the logs.
		Player.Frame();
		Assert.Contains(Logs, l => l.StartsWith("Log: [device] share image/* " + file));
		Assert.True(Android.Util.ShortcutAdded());
	}

	[Fact]
	public void TheVsgifControllerRecordsFiveSecondsThenOffersTheFileAndAsksForANetworkToShare()
	{
		var spawn = new GameObject("Spawn");
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var page = new GameObject("Page");
		page.SetActive(false);
		// The fields are assigned while the page is inactive, so they are all set before the
		// controller starts on activation.
		var gif = page.AddComponent<GIFController>();
		gif.gifElement = page.AddComponent<GIFElement>();
		gif.processing = new GameObject("Processing").AddComponent<Canvas>();
		gif.share = new GameObject("Share").AddComponent<Canvas>();
		gif.share.gameObject.SetActive(false);
		page.SetActive(true);

		// Share appears between 5 and 5.2 seconds of game time, and the Spawn stays hidden while
		// recording.
		Assert.True(Player.RunUntil(() => gif.share.gameObject.activeSelf, 200));
		Assert.InRange(Time.time, 5f, 5.2f);
		Assert.False(gif.processing.gameObject.activeSelf || spawn.activeSelf);
		// About 50 frames are recorded in five seconds (49 to 51 are allowed), so roughly 10 per
		// second.
		using (var image = SixLabors.ImageSharp.Image.Load(gif.gifElement.GetGifPath())) Assert.InRange(image.Frames.Count, 49, 51);
		gif.DownloadGIF();
		Assert.True(File.Exists(Path.Combine(Android.Util.GetScreenshotsPath(), gif.gifElement.GetGifName())));

		// Without the network (or its granted use) the user is told to go online.
		gif.ShareGIF();
		Assert.Contains(Logs, l => l.StartsWith("Log: [device] dialog: " + Message.ALERT));
		// Turning the page off shows the Spawn again after recording had hidden it.
		page.SetActive(false);
		Assert.True(spawn.activeSelf);
	}
}
