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
		label.transform.SetParent(new GameObject("RecordButton").transform);
		var handler = new GameObject("ButtonHandler").AddComponent<ButtonHandler>();
		Player.Frame();
		string file = Path.Combine(Android.Util.GetScreenshotsPath(), "recording.mp4");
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
}
