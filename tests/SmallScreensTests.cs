/*
 * Covers small single-purpose components by building each one in an empty scene, setting its
 * fields by hand and stepping frames. The cases are scene loading with an object kept across
 * loads, quitting on Escape, a sum computed two ways, a build-info label, 3D customisation panels
 * driven through animator parameters, a style and motion switcher, and buttons that show a pressed
 * image while held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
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
		// The first frame runs SceneSetting, which sets the target frame rate to 60.
		Player.Frame();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(Player.QuitRequested);

		demo.LoadGroupMode();
		Player.Frame();
		Assert.Equal("4in1", SceneManager.GetActiveScene().name);
		// Loading the scene destroys demo, which then compares equal to null, while kept survives
		// the load.
		Assert.True(demo == null, "demo");
		Assert.True(kept != null, "kept");

		// A second scene load starts from the menu button in the newly loaded scene.
		new GameObject("menu").AddComponent<MainMenuHandler>().StartPressed();
		Player.Frame();
		Assert.Equal("20 Avatar View", SceneManager.GetActiveScene().name);

		new GameObject("keys").AddComponent<KeyController>();
		Player.Frame();
		Assert.False(Player.QuitRequested);
		Input.StandInPressKey(KeyCode.Escape);
		// The quit request is raised only on the frame after Escape is pressed.
		Player.Frame();
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void PowerTestLogsTheSameSumBothWays()
	{
		// PowerTest logs its total both by summing and by formula, and both must give 63.
		new GameObject("p").AddComponent<PowerTest>();
		Player.Frame();
		Assert.Contains("Log: total sum: 63", Logs);
		Assert.Contains("Log: PowerFormula: 63", Logs);
	}

	[Fact]
	public void ShowInfoShowsTheBuildFile()
	{
		var info = new GameObject("info", typeof(Text)).AddComponent<ShowInfo>();
		Player.Frame();
		// The label text is put together from the fields of the build file.
		Assert.Equal("Version: 1.0 , Build: 1 , PR: #58 , SHA: c756b49", info.GetComponent<Text>().text);
	}

	[Fact]
	public void Spe3DPanelsSetTheirAnimatorsAndTurnTheOrbitOff()
	{
		var ui = new GameObject("ui").AddComponent<Spe3DUIManager>();
		// Only the toolbar, skin and accessory panels carry Animators; the other panels are
		// switched by their active state.
		ui.toolbarPanel = new GameObject("toolbar", typeof(Animator));
		ui.skinPanel = new GameObject("skin", typeof(Animator));
		ui.accessoryPanel = new GameObject("accessory", typeof(Animator));
		ui.changeAnimPanel = new GameObject("anim");
		ui.changeFacialPanel = new GameObject("facial");
		ui.changeHairPanel = new GameObject("hair");
		ui.changeRightHandPanel = new GameObject("hand");
		ui.cameraCanvas = new GameObject("cameraCanvas");
		// The shutter Animator sits under the camera canvas, which has none itself, so
		// GetComponentInChildren finds the shutter.
		new GameObject("shutter", typeof(Animator)).transform.SetParent(ui.cameraCanvas.transform);
		// The orbit script on the main camera is turned off while a panel is open and back on when
		// the camera view is cancelled.
		ui.mainCamera = new GameObject("cam", typeof(Camera), typeof(RenbeToMouseOrbit)).GetComponent<Camera>();
		ui.cameraPlane = new GameObject("plane");
		Player.Frame();
		Assert.False(ui.skinPanel.activeSelf);

		ui.ClickChangeAccessaryBtn();
		// Opening accessories shows that panel and hides the toolbar through the "show" bool.
		Assert.True(ui.accessoryPanel.GetComponent<Animator>().GetBool("show"));
		Assert.False(ui.toolbarPanel.GetComponent<Animator>().GetBool("show"));
		Assert.False(ui.mainCamera.GetComponent<RenbeToMouseOrbit>().enabled);
		ui.ClickHairBtn();
		// The hair and motion panels are exclusive: opening one hides the other.
		Assert.True(ui.changeHairPanel.activeSelf);
		Assert.False(ui.changeAnimPanel.activeSelf);

		ui.ClickCameraBtn();
		var shutter = ui.cameraCanvas.GetComponentInChildren<Animator>();
		// panelStatus becomes 1 when the camera opens and 2 when it is cancelled.
		Assert.Equal(1, shutter.GetInteger("panelStatus"));
		ui.ClickCancelCameraBtn();
		Assert.Equal(2, shutter.GetInteger("panelStatus"));
		Assert.False(ui.accessoryPanel.GetComponent<Animator>().GetBool("show"));
		Assert.True(ui.toolbarPanel.GetComponent<Animator>().GetBool("show"));
		Assert.True(ui.mainCamera.GetComponent<RenbeToMouseOrbit>().enabled);
		Assert.False(ui.cameraPlane.activeSelf);
	}

	[Fact]
	public void StyleViewSwitchesStyleAndMotion()
	{
		var view = new GameObject("view").AddComponent<StyleViewController>();
		view.stylePanel = new GameObject("panel");
		view.elvisStyle = new GameObject("elvis");
		view.elvisStyle1 = new GameObject("elvis1");
		view.swimStyle = new GameObject("swim");
		view.swimStyle1 = new GameObject("swim1");
		// New objects start active, so one toggle hides the panel.
		view.ToggleStylePanel();
		Assert.False(view.stylePanel.activeSelf);

		view.SwitchToSwim();
		view.SwitchToMotion1();
		Assert.True(view.swimStyle1.activeSelf);
		// Style and motion together pick one of four objects; all the others are turned off.
		Assert.False(view.swimStyle.activeSelf || view.elvisStyle.activeSelf || view.elvisStyle1.activeSelf);
		view.SwitchToElvis();
		Assert.True(view.elvisStyle.activeSelf);
		Assert.False(view.swimStyle1.activeSelf);
		view.SwitchToMotion1();
		Assert.True(view.elvisStyle1.activeSelf && !view.elvisStyle.activeSelf);
		// Choosing the style again goes back to its motion 0.
		view.SwitchToElvis();
		Assert.True(view.elvisStyle.activeSelf && !view.elvisStyle1.activeSelf);
	}

	[Fact]
	public void PressedImagesShowOnlyWhileTheButtonIsHeld()
	{
		var data = new PointerEventData(null);
		var go = new GameObject("settings");
		// Components added to an inactive object don't start until it is activated, so the pressed
		// image is assigned first.
		go.SetActive(false);
		var settings = go.AddComponent<SettingsButton>();
		settings.pressedSprite = new GameObject("pressed", typeof(Image)).GetComponent<Image>();
		go.SetActive(true);
		Assert.False(settings.pressedSprite.enabled);
		settings.OnPointerDown(data);
		Assert.True(settings.pressedSprite.enabled);
		settings.OnPointerExit(data);
		Assert.False(settings.pressedSprite.enabled);

		var export = new GameObject("export");
		new GameObject("RawImage").transform.SetParent(export.transform);
		export.AddComponent<B_PhotoExport>();
		GameObject press = export.transform.Find("RawImage").gameObject;
		press.SetActive(false);
		// B_PhotoExport brings an EventTriggerListener onto its object, and that listener drives
		// the child named RawImage.
		var pointer = export.GetComponent<EventTriggerListener>();
		((IPointerDownHandler)pointer).OnPointerDown(data);
		Assert.True(press.activeSelf);
		((IPointerUpHandler)pointer).OnPointerUp(data);
		Assert.False(press.activeSelf);
	}
}
