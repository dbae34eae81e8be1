using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// J14: the small screens of the core.
public class SmallScreensTests : StandInTest
{
	[Fact]
	public void EscapeQuitsAndSceneButtonsLoadTheirScenes()
	{
		var kept = new GameObject("kept").AddComponent<DontDestory>();
		new GameObject("setting").AddComponent<SceneSetting>();
		var demo = new GameObject("demo").AddComponent<DemoScript>();
		Player.Frame();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(Player.QuitRequested);

		demo.LoadGroupMode();
		Player.Frame();
		Assert.Equal("4in1", SceneManager.GetActiveScene().name);
		Assert.True(demo == null, "demo");
		Assert.True(kept != null, "kept");

		new GameObject("menu").AddComponent<MainMenuHandler>().StartPressed();
		Player.Frame();
		Assert.Equal("20 Avatar View", SceneManager.GetActiveScene().name);

		new GameObject("keys").AddComponent<KeyController>();
		Player.Frame();
		Assert.False(Player.QuitRequested);
		Input.StandInPressKey(KeyCode.Escape);
		Player.Frame();
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void PowerTestLogsTheSameSumBothWays()
	{
		new GameObject("p").AddComponent<PowerTest>();
		Player.Frame();
		Assert.Contains("Log: total sum: 63", Logs);
		Assert.Contains("Log: PowerFormula: 63", Logs);
	}
}
