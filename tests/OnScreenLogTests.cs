/*
 * Drives the two on-screen logs through the test player: ShowLog writes into a Text through
 * WhileText, and DebugMessage writes into a TextMesh that can be dragged with the mouse and clears
 * itself after a while.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J15: the on-screen logs, ShowLog with WhileText and 002's DebugMessage.
public class OnScreenLogTests : StandInTest
{
	[Fact]
	public void ShowLogKeepsTheTwentyNewestLinesNewestFirst()
	{
		var text = new GameObject("log", typeof(Text)).AddComponent<WhileText>().GetComponent<Text>();
		ShowLog.isEnabled = true;
		// Twenty-five lines are logged while ShowLog is enabled, but only the 20 newest stay, with
		// the newest on top.
		for (int i = 1; i <= 25; i++) ShowLog.Log("line " + i);
		ShowLog.isEnabled = false;
		ShowLog.Log("hidden");
		string[] lines = text.text.Split('\n');
		// The 20 kept lines end in a line break, so Split yields 21 parts; "hidden" was logged
		// while disabled and is absent.
		Assert.Equal(21, lines.Length);
		Assert.Equal("line 25", lines[0]);
		Assert.Equal("line 6", lines[19]);
	}

	[Fact]
	public void DebugMessageShowsLinesFollowsADragAndClearsAfterFiveSeconds()
	{
		var cam = new GameObject("cam").AddComponent<Camera>();
		cam.orthographic = true;
		var go = new GameObject("debug");
		// The object stays inactive until its fields are set, so its startup code already sees the
		// camera and the text.
		go.SetActive(false);
		var debug = go.AddComponent<DebugMessage>();
		debug.messageText = go.AddComponent<TextMesh>();
		debug.mainCamera = cam;
		debug.kind = show_kind.BOTH;
		go.SetActive(true);

		DebugMessage.Log("hello");
		DebugMessage.error("bad");
		Assert.Equal("\nhello\n█error█bad", debug.messageText.text);
		Assert.Contains("Log: hello", Logs);
		Assert.Contains("Error: bad", Logs);

		// 192 pixels are one world unit for an orthographic size of 5 on a 1080x1920 screen.
		Input.mousePosition = new Vector3(500, 500, 0);
		Input.StandInMouseButton(0, true);
		Player.Frame();
		// Moving the mouse 192 pixels to the right drags the message one world unit, to x = 1.
		Input.mousePosition = new Vector3(692, 500, 0);
		Player.Frame();
		Assert.Equal(1f, go.transform.position.x, 3);
		// At the player's 30 frames a second, five seconds are 150 frames, inside the 200 allowed;
		// clearing also puts the message back at x = 0.
		Assert.True(Player.RunUntil(() => debug.messageText.text == "", 200));
		Assert.Contains("Log: clear msg 3", Logs);
		Assert.Equal(0f, go.transform.position.x);
	}
}
