using System;
using System.IO;
using System.Threading;
using DralaTra;
using Rennerio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J37, J38: photo and video capture (Rennerio's Camera_SDK_* parts, AvatarTouchControl) and the share
// pages (Share_Page, Share_Page_Video) with Camera_SDK_Manager's saving and sharing.
public class CaptureTests : StandInTest
{
	// A new run of the app: the camera scenes' shared state afresh, and saves go under the data root, never to the device's /sdcard.
	public CaptureTests()
	{
		SingleScene.Fresh(typeof(Camera_SDK_Manager), typeof(Camera_SDK_LiveCam), typeof(Camera_SDK_Recorder));
		Camera_SDK_Manager.Save_Path = Settings.DevicePath("/sdcard/DCIM/" + Application.productName + "/");
	}

	static Button Button(Transform scene, string name) { return scene.Find("Canvas/" + name).GetComponent<Button>(); }

	/// <summary>The figure of a scanned character, in the Dress scene.</summary>
	static GameObject Figure()
	{
		CharactersTests.PackScan(Gender.Female, 1);
		CharactersTests.HairModels(1);
		CharactersTests.LoadScan();
		return GameObject.Find("Spawn");
	}

	/// <summary>
	/// A camera scene as it holds its parts: the capture camera, the live and photo images, the buttons,
	/// the image/live switch between its two ends; wire joins the controller to them.
	/// </summary>
	static Transform CameraScene(string name, string controller, string toggleType, Action<Transform, Camera, Camera_SDK_ToggleSwitch> wire)
	{
		SceneManager.LoadScene(name);
		Player.Frame();
		string[] lines =
		{
			"Main Camera: Camera", "ModelCamera: Camera", "AvatarPosition", "Controller: Rennerio." + controller + ", Rennerio.Camera_SDK_LiveCam, AudioSource",
			"Canvas/Live: RectTransform, UnityEngine.UI.RawImage", "Canvas/Photo: RectTransform, UnityEngine.UI.RawImage", "Canvas/Switch: UnityEngine.UI.Button",
			"Canvas/Album: UnityEngine.UI.Button", "Canvas/Back: UnityEngine.UI.Button", "Canvas/ToTexture: RectTransform", "Canvas/ToLive: RectTransform",
			"Canvas/Toggle: RectTransform, Rennerio." + toggleType, "Canvas/Timer: UnityEngine.UI.Text",
		};
		return DressStyleStoreTests.Scene(lines, s =>
		{
			s.Find("Main Camera").gameObject.tag = "MainCamera";
			s.Find("AvatarPosition").position = new Vector3(0, -1, 2);
			var cam = s.Find("ModelCamera").GetComponent<Camera>();
			cam.backgroundColor = new Color32(40, 80, 120, 255);
			var toggle = s.Find("Canvas/Toggle").GetComponent<Camera_SDK_ToggleSwitch>();
			toggle.Toggle_Texture_Position = (RectTransform)s.Find("Canvas/ToTexture");
			toggle.Toggle_LiveCam_Position = (RectTransform)s.Find("Canvas/ToLive");
			toggle.Toggle_Texture_Position.position = new Vector3(-100, 0, 0);
			toggle.Toggle_LiveCam_Position.position = new Vector3(100, 0, 0);
			toggle.Toggle_Move_Speed = 2000;
			toggle.Toggle_Drag_Speed = 1;
			var live = s.Find("Controller").GetComponent<Camera_SDK_LiveCam>();
			live.Cap_Cam = cam;
			live.audioSource = s.Find("Controller").GetComponent<AudioSource>();
			live.LiveUse = s.Find("Canvas/Live").GetComponent<RawImage>();
			live.PhotoUse = s.Find("Canvas/Photo").GetComponent<RawImage>();
			live.LiveUse.gameObject.SetActive(false);
			wire(s, cam, toggle);
		});
	}

	/// <summary>The Photo scene, a frame after it opens.</summary>
	static Transform PhotoScene()
	{
		Transform scene = CameraScene("Photo", "Camera_SDK_UI_Control", "Camera_SDK_ToggleSwitch_TakePhoto", (s, cam, toggle) =>
		{
			var ui = s.Find("Controller").GetComponent<Camera_SDK_UI_Control>();
			ui.modCamera = cam;
			ui.Avater_Position = s.Find("AvatarPosition");
			ui.Btn_Swith_Camera = Button(s, "Switch");
			ui.Btn_Load_Texture = Button(s, "Album");
			ui.Btn_Back = Button(s, "Back");
			ui.ToggleSwitch_ImageAndLiveCam = toggle;
		});
		Player.Frame();
		return scene;
	}

	[Fact]
	public void APhotoOfTheFigureOverTheLiveCameraIsShownSavedOnceAndShared()
	{
		GameObject spawn = Figure();
		Transform scene = PhotoScene();
		Assert.Equal(new Vector3(0, -1, 2), spawn.transform.position);
		var liveCam = Camera_SDK_LiveCam.Controller;
		var toggleSwitch = scene.Find("Canvas/Toggle").GetComponent<Camera_SDK_ToggleSwitch>();
		Assert.Equal(-100f, toggleSwitch.transform.position.x);

		// A photo from the album goes behind the figure, 1280 high.
		FaceCaptureTests.Photo(300, 400);
		Button(scene, "Album").onClick.Invoke();
		Assert.True(Player.RunUntil(() => liveCam.PhotoUse.texture != null, 5));
		Assert.Equal(300, liveCam.PhotoUse.texture.width);
		Assert.Equal(new Vector2(960, 1280), liveCam.PhotoUse.rectTransform.sizeDelta);

		// Dragged to its other end, the switch turns the back camera on; the switch button turns to the front one.
		toggleSwitch.OnDrag(new PointerEventData(null) { delta = new Vector2(3000, 0) });
		toggleSwitch.OnPointerUp(new PointerEventData(null));
		Assert.True(Player.RunUntil(() => liveCam.webCamTexture != null && liveCam.webCamTexture.isPlaying && !SceneManager.GetSceneByName("Loading").isLoaded, 120));
		Assert.Equal(Camera_Side.BackCamera, liveCam.currentCamera);
		Assert.Equal(LiveCamera_Status.LiveCam, Camera_SDK_Manager.liveCamera_Status);
		Assert.False(liveCam.PhotoUse.gameObject.activeSelf);
		Button(scene, "Switch").onClick.Invoke();
		Assert.True(Player.RunUntil(() => liveCam.currentCamera == Camera_Side.FrontCamera && !SceneManager.GetSceneByName("Loading").isLoaded, 120));

		// A tap on the switch takes the photo and opens the share page.
		toggleSwitch.OnPointerUp(new PointerEventData(null));
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Sharepage", 30));
		Assert.Equal(new Color32(40, 80, 120, 255), Camera_SDK_Manager.Cap_Photo.GetPixels32()[0]);
		Assert.True(File.Exists(Camera_SDK_Manager.photoCachePath));
		var page = new GameObject("Main Camera").AddComponent<Share_Page>();
		page.Btn_Back = new GameObject("Back").AddComponent<Button>();
		page.Btn_Share = new GameObject("Share").AddComponent<Button>();
		page.Image_ShowPlace = new GameObject("Photo").AddComponent<RawImage>();
		Player.Frame();
		Assert.False(spawn.activeSelf);
		Assert.Equal(1080, page.Image_ShowPlace.texture.width);

		// Share saves the photo first, then shares the saved file.
		page.Btn_Share.onClick.Invoke();
		string saved = Assert.Single(Directory.GetFiles(Camera_SDK_Manager.Save_Path));
		Assert.Contains("Log: [device] media scanned: " + saved, Logs);
		page.Btn_Share.onClick.Invoke();
		Assert.Single(Directory.GetFiles(Camera_SDK_Manager.Save_Path));
		Assert.Equal(2, Logs.FindAll(l => l == "Log: [device] share image " + saved + " | ").Count);
		// Files are named by the second: a second save in the same second (a small photo, at the start of a second) fails.
		Camera_SDK_Manager.Cap_Photo = new Texture2D(4, 4);
		for (int second = DateTime.Now.Second; DateTime.Now.Second == second; ) Thread.Sleep(5);
		Camera_SDK_Manager.Save_Image();
		Assert.Throws<IOException>(() => Camera_SDK_Manager.Save_Image());

		// The device's own share asks for a shortcut once, then shares the cached photo.
		page.ShareScreenshot();
		Player.Frame();
		Assert.Contains(Logs, l => l.StartsWith("Log: [device] share image/* " + Camera_SDK_Manager.photoCachePath));
		page.Btn_Back.onClick.Invoke();
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Photo", 3));
		Assert.True(spawn.activeSelf);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
	[Fact]
	public void OnADeviceWithOneCameraTheLiveModeShowsThatCamera()
	{
		Settings.WebCams = "Only Camera:back:405060";
		Figure();
		var toggleSwitch = PhotoScene().Find("Canvas/Toggle").GetComponent<Camera_SDK_ToggleSwitch>();
		toggleSwitch.OnDrag(new PointerEventData(null) { delta = new Vector2(3000, 0) });
		toggleSwitch.OnPointerUp(new PointerEventData(null));
		var liveCam = Camera_SDK_LiveCam.Controller;
		Assert.True(Player.RunUntil(() => liveCam.webCamTexture != null && liveCam.webCamTexture.isPlaying && !SceneManager.GetSceneByName("Loading").isLoaded, 120));
		Assert.Equal(new Color32(0x40, 0x50, 0x60, 255), (Color32)liveCam.webCamTexture.GetPixels()[0]);
	}

	static Touch Finger(int id, float x, float dx, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = new Vector2(x, 960), deltaPosition = new Vector2(dx, 0), phase = phase };
	}

	[Fact]
	public void OneFingerTurnsTheFigureOrPansTheCameraToItsLimitAndTwoFingersZoomWithinTheirs()
	{
		var figure = new GameObject("Spawn", typeof(BoxCollider)).AddComponent<AvatarTouchControl>();
		figure.GetComponent<BoxCollider>().center = Vector3.up;
		new GameObject("Body").transform.SetParent(figure.transform);
		Transform backdrop = new GameObject("Backdrop", typeof(BoxCollider)) { tag = "ModelCamera" }.transform;
		backdrop.position = new Vector3(0, 0, 10);
		backdrop.localScale = new Vector3(100, 100, 1);
		var camera = new GameObject("ModelCamera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 1, -5);
		// As the capture scenes set it up: no tilt, a turn of 30 degrees a second per pixel.
		figure.SetUpAvatarTouchControl(camera, 1, 0, 30, 1000);
		figure.setUpViewOutline(1, 1.3f, 2);

		Input.StandInTouches(new Touch { position = new Vector2(540, 960), deltaPosition = new Vector2(20, 40), phase = TouchPhase.Moved });
		Player.Frame();
		Assert.Equal(340f, figure.transform.localEulerAngles.y, 3);
		Assert.Equal(0f, figure.transform.localEulerAngles.x, 3);
		Input.StandInTouches();
		Player.Frame();

		// Off the figure the finger pans the camera the other way, 6 pixels' worth a frame, up to its limit.
		Input.StandInTouches(Finger(0, 100, -30, TouchPhase.Moved));
		Player.Frames(6);
		Assert.Equal(new Vector3(1, 1, -5), camera.transform.position);

		// Already at its farthest, the camera does not zoom out; zooming in narrows the pan limits.
		Input.StandInTouches(Finger(0, 400, 0, TouchPhase.Began), Finger(1, 680, 0, TouchPhase.Began));
		Player.Frame();
		Input.StandInTouches(Finger(0, 450, 50, TouchPhase.Moved), Finger(1, 630, -50, TouchPhase.Moved));
		Player.Frame();
		Assert.Equal(new Vector3(1, 1, -5), camera.transform.position);
		Input.StandInTouches(Finger(0, 300, -100, TouchPhase.Moved), Finger(1, 780, 100, TouchPhase.Moved));
		Player.Frame();
		Assert.Equal(-4.92f, camera.transform.position.z, 4);
		Assert.Equal(0.976f, camera.transform.position.x, 4);
		// Up, the camera stops once past its top, 1.3 above the figure.
		Input.StandInTouches(new Touch { position = new Vector2(100, 960), deltaPosition = new Vector2(0, -12), phase = TouchPhase.Moved });
		Player.Frames(3);
		Assert.Equal(1.4f, camera.transform.position.y, 4);

		// A touch control with the settings it comes with zooms as gently.
		figure.enabled = false;
		new GameObject("Other").AddComponent<AvatarTouchControl>().Capture_Camera = camera;
		Input.StandInTouches(Finger(0, 400, 0, TouchPhase.Began), Finger(1, 680, 0, TouchPhase.Began));
		Player.Frame();
		Input.StandInTouches(Finger(0, 300, -100, TouchPhase.Moved), Finger(1, 780, 100, TouchPhase.Moved));
		Player.Frame();
		Assert.Equal(-4.84f, camera.transform.position.z, 4);
	}

	[Fact]
	public void ARecordingPlaysOnItsSharePageIsSavedOnceAndSharedAndTheVideoSceneStagesTheFigure()
	{
		GameObject spawn = Figure();
		// A recording of three seconds, as the iVid recorder leaves it.
		var recorder = new GameObject("RecordCamera").AddComponent<iVid>();
		recorder.StartVideoRecording("DralaTra_2017_01_02 03 04 05");
		Player.Frames(90);
		recorder.StopAndSave();
		string recording = Camera_SDK_Manager.Get_Video_CacheFile_Path();
		SceneManager.LoadScene("Sharepage");
		Player.Frame();
		Sprite replay = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero), pause = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
		var page = DressStyleStoreTests.Scene(new[] { ".: Rennerio.Share_Page_Video, MediaPlayerCtrl", "Share: UnityEngine.UI.Button", "Back: UnityEngine.UI.Button",
			"PlayOrPause: UnityEngine.UI.Button, UnityEngine.UI.Image", "Video: RectTransform, UnityEngine.UI.RawImage" }, s =>
		{
			var p = s.GetComponent<Share_Page_Video>();
			p.MediaPlayerController = s.GetComponent<MediaPlayerCtrl>();
			p.Btn_Share = s.Find("Share").GetComponent<Button>();
			p.Btn_Back = s.Find("Back").GetComponent<Button>();
			p.Btn_PlayOrPause = s.Find("PlayOrPause").GetComponent<Button>();
			p.Btn_PlayOrPause.gameObject.SetActive(false);
			p.Image_ShowPlace = s.Find("Video").GetComponent<RawImage>();
			p.replayTexture = replay;
			p.pauseTexture = pause;
		}).GetComponent<Share_Page_Video>();
		Image button = page.Btn_PlayOrPause.GetComponent<Image>();

		// Behind the loading overlay it shows the first frame, then offers to play.
		Player.Frame();
		Assert.True(SceneManager.GetSceneByName("Loading").isLoaded);
		Assert.True(Player.RunUntil(() => page.Btn_PlayOrPause.gameObject.activeSelf, 90));
		Assert.False(SceneManager.GetSceneByName("Loading").isLoaded || spawn.activeSelf);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, page.MediaPlayerController.GetCurrentState());
		page.Btn_PlayOrPause.onClick.Invoke();
		Assert.Same(pause, button.sprite);
		Assert.True(Player.RunUntil(() => button.sprite == replay, 90));
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.END, page.MediaPlayerController.GetCurrentState());

		// Share moves the recording into the saved videos, then shares the saved file.
		page.Btn_Share.onClick.Invoke();
		string saved = Assert.Single(Directory.GetFiles(Camera_SDK_Manager.Save_Path));
		Assert.False(File.Exists(recording));
		Assert.Equal(3f, Video.Seconds(saved), 1);
		page.Btn_Share.onClick.Invoke();
		Assert.Equal(2, Logs.FindAll(l => l == "Log: [device] share video " + saved + " | ").Count);

		// Back in the Video scene the figure stands where the scene puts it, and is put back on the way out.
		page.Btn_Back.onClick.Invoke();
		Transform scene = CameraScene("Video", "Camera_SDK_Recorder", "Camera_SDK_ToggleSwitch_RecordVideo", (s, cam, toggle) =>
		{
			var video = s.Find("Controller").GetComponent<Camera_SDK_Recorder>();
			video.modCamera = cam;
			video.Avater_Position = s.Find("AvatarPosition");
			video.Record_timer = s.Find("Canvas/Timer").GetComponent<Text>();
			video.Btn_Switch_Camera = Button(s, "Switch");
			video.Btn_Load_Texture = Button(s, "Album");
			video.Btn_Back = Button(s, "Back");
			video.toggleSwitch = toggle;
		});
		Player.Frame();
		Assert.True(spawn.activeSelf);
		Assert.Equal(new Vector3(0, -1, 2), spawn.transform.position);
		Player.Pause(true);
		Assert.True(Camera_SDK_Recorder.isApplicationPause);
		Button(scene, "Back").onClick.Invoke();
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Dress", 3));
		Assert.Equal(Vector3.zero, spawn.transform.position);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}
