/*
 * Records the screen in two ways through a ScreenRecorder on a camera and measures each resulting
 * mp4 by its length. ButtonHandler toggles a label between start and stop and writes one fixed
 * file. VideoRecorder swaps button sprites, counts a mm:ss timer, reveals a share button and ends
 * the recording when the app is paused. Frames advance at 30 a second, so a count of frames maps
 * to seconds of video.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J40: screen recording through the device's ScreenRecorder: VideoRecorder and ButtonHandler.ToggleRecording.
public class ScreenRecordingTests : StandInTest
{
	[Fact]
	public void TheTestScreensRecordButtonRecordsUntilPressedAgainAndOverwritesItsOneFile()
	{
		new GameObject("Main Camera").AddComponent<ScreenRecorder>();
		var label = new GameObject("Label").AddComponent<Text>();
		// ButtonHandler finds the label under an object named RecordButton, so these object names
		// matter.
		label.transform.SetParent(new GameObject("RecordButton").transform);
		var handler = new GameObject("ButtonHandler").AddComponent<ButtonHandler>();
		// One frame lets the handler run its startup lookups before the first toggle.
		Player.Frame();
		string file = Path.Combine(Android.Util.GetScreenshotsPath(), "recording.mp4");
		// Recording 2 s and then 1 s into the same path, and reading 1 s back, shows that the
		// second run replaced the first file.
		for (int seconds = 2; seconds >= 1; seconds--)
		{
			handler.ToggleRecording();
			Assert.Equal("Stop Recording", label.text);
			Player.Frames(30 * seconds);
			handler.ToggleRecording();
			Assert.Equal("Start Recording", label.text);
			Assert.Equal(seconds, Video.Seconds(file), 1);
		}
		Assert.Contains("Log: [device] toast: Check file at " + file, Logs);
	}

	[Fact]
	public void TheVideoSceneRecordsWithATimerSharesTheFileAndStopsWhenTheAppLeavesTheScreen()
	{
		var camera = new GameObject("RecordingCamera").AddComponent<Camera>();
		camera.gameObject.AddComponent<ScreenRecorder>();
		var video = new GameObject("VideoRecorder").AddComponent<VideoRecorder>();
		video.recordingCamera = camera;
		video.shareButton = new GameObject("Share");
		video.shareButton.SetActive(false);
		video.recordingButton = new GameObject("Record").AddComponent<Image>();
		video.Record_timer = new GameObject("Timer").AddComponent<Text>();
		video.startRecording = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
		video.stopRecording = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
		Player.Frame();

		video.ToggleRecording();
		Assert.Same(video.stopRecording, video.recordingButton.sprite);
		// 75 frames are 2.5 s; the timer shows only whole seconds, so it reads "00:02".
		Player.Frames(75);
		Assert.Equal("00:02", video.Record_timer.text);
		video.ToggleRecording();
		Assert.Same(video.startRecording, video.recordingButton.sprite);
		Assert.False(video.Record_timer.gameObject.activeSelf);
		Assert.True(video.shareButton.activeSelf);
		// Exactly one mp4 exists in the screenshots folder, and its length matches the 2.5 s
		// recorded.
		string file = Assert.Single(Directory.GetFiles(Android.Util.GetScreenshotsPath(), "*.mp4"));
		Assert.Equal(2.5f, Video.Seconds(file), 1);
		Assert.Contains("Log: [device] toast: Check file at " + file, Logs);
		video.ShareVideo();
		Player.Frame();
		Assert.Contains("Log: [device] share video/mp4 " + file + " | Share to... | ", Logs);

		// A new recording's timer starts from 00:00; leaving the app mid-recording ends the file there.
		File.Delete(file);
		video.ToggleRecording();
		Assert.Equal("00:00", video.Record_timer.text);
		// 31 frames pass just over one second, so the timer turns to "00:01".
		Player.Frames(31);
		Assert.Equal("00:01", video.Record_timer.text);
		// Pausing the player stops the recording as a toggle would, restoring the start sprite and
		// resetting the timer.
		Player.Pause(true);
		Assert.Same(video.startRecording, video.recordingButton.sprite);
		Assert.Equal("00:00", video.Record_timer.text);
		Assert.Equal(1f, Video.Seconds(Assert.Single(Directory.GetFiles(Android.Util.GetScreenshotsPath(), "*.mp4"))), 1);
	}
}
