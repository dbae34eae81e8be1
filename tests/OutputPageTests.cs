using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J25: the single-scene version's output page: UI_DressView's photo and video modes, AlbumPhoto,
// UI_OutPutMode_Photo and UI_OutPutMode_Live (webcam), UI_RecordButton with Pref_RecordButton (iVid),
// UI_OutputBackground, CameraOpen.
public class OutputPageTests : StandInTest
{
	/// <summary>The node at path below root (made where missing) with the components added.</summary>
	internal static GameObject Node(Transform root, string path, params Type[] types)
	{
		Transform t = root;
		foreach (string part in path.Split('/'))
		{
			Transform next = t.Find(part);
			if (next == null) (next = new GameObject(part).transform).SetParent(t, false);
			t = next;
		}
		foreach (Type type in types) t.gameObject.AddComponent(type);
		return t.gameObject;
	}

	[Fact]
	public void TheVideoPageFilmsTheWebcamUntilATapOnTheRecordColliderSavesTheRecording()
	{
		Transform scene = SingleScene.Build(), view = scene.Find("Main Camera/Canvas/Dressingview");
		// The page's own parts: its mode and record buttons, the webcam view, the colliders, the shadow and motion arrows.
		Node(view, "VideoOutputMode/B_ChangeBG", typeof(Image), typeof(Button));
		Node(view, "VideoOutputMode/B_ChangeCamera", typeof(Image), typeof(Button));
		Node(view, "VideoOutputMode/B_Photo", typeof(UI_OutPutMode_Photo));
		var live = Node(view, "VideoOutputMode/B_Live", typeof(UI_OutPutMode_Live)).GetComponent<UI_OutPutMode_Live>();
		GameObject cameraView = Node(view, "V_CameraView", typeof(MeshRenderer), typeof(UI_V_CameraView));
		cameraView.GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));
		GameObject stop = Node(view, "C_RecordColider", typeof(BoxCollider)), rotate = Node(view, "DressingViewPageTouchCtrl/RotateCollider", typeof(BoxCollider));
		stop.SetActive(false);
		stop.transform.position = new Vector3(0, 0, 50);
		GameObject shadow = Node(view, "TopShadow", typeof(UI_TopShadow));
		Node(view, "MotionLeft", typeof(UI_ChangeMotionLeft));
		Node(view, "MotionRight", typeof(UI_ChangeMotionRight));
		var recordCamera = Node(scene, "RecordCamera", typeof(Camera), typeof(iVid)).GetComponent<Camera>();
		GameObject record = Node(view, "VideoOutputMode/B_Record", typeof(UTweenPosition), typeof(UTweenPosition), typeof(Image), typeof(UI_RecordButton));
		record.SetActive(false);
		record.AddComponent<Pref_RecordButton>().record_camera = recordCamera;
		record.SetActive(true);
		// The curtain, up, lies above the screen.
		view.Find("CurtainsBody").GetComponent<BoxCollider>().size = new Vector3(640, 1136, 1);
		Player.Frame();
		Assert.False(cameraView.activeSelf);

		EventTriggerListener.Get(view.Find("DressingViewPageButtonCtrl/B_Next").gameObject).OnPointerUp(null);
		Assert.True(Player.RunUntil(() => !UI_Loading.isBusy, 30));
		// The export page moves the background overlay down to just before the buttons.
		Assert.Equal(view.Find("DressingViewPageButtonCtrl").GetSiblingIndex() - 1, view.Find("OutputBackground").GetSiblingIndex());
		live.AfterClick();
		UI_DressView.Instance.ToVideoOutputPage();
		Assert.Equal(1, UI_VideoOutPutMode.NowMode);
		Assert.True(cameraView.activeSelf);
		Assert.False(shadow.activeSelf);
		var webcam = (WebCamTexture)cameraView.GetComponent<Renderer>().material.mainTexture;
		Assert.True(webcam.isPlaying);
		Assert.Equal(new Color(0, 0, 0, 1), UI_DressView.Instance.m_cmr.backgroundColor);
		Assert.True(Player.RunUntil(() => !UI_Loading.isBusy, 60));
		Player.Frames(20);
		Assert.Equal(new Vector3(0, 0, 14000), view.Find("OutputBackground").localPosition);

		record.GetComponent<UI_RecordButton>().AfterClick();
		Player.Frames(2);
		Assert.True(recordCamera.gameObject.activeSelf && stop.activeSelf);
		Assert.False(rotate.activeSelf);
		Player.Frames(60);
		Input.mousePosition = new Vector3(540, 960, 0);
		Input.StandInMouseButton(0, true);
		Player.Frame();
		Input.StandInMouseButton(0, false);
		Assert.False(recordCamera.gameObject.activeSelf || stop.activeSelf);
		Assert.True(rotate.activeSelf);
		string[] videos = Directory.GetFiles(Path.Combine(Application.temporaryCachePath, "sessions"), "DralaTra_*.mp4", SearchOption.AllDirectories);
		Assert.InRange(Video.Seconds(Assert.Single(videos)), 2f, 2.2f);

		// Photo mode puts the webcam away and gives the background button back.
		view.Find("VideoOutputMode/B_Photo").GetComponent<UI_OutPutMode_Photo>().AfterClick();
		Assert.Equal(0, UI_VideoOutPutMode.NowMode);
		Assert.False(cameraView.activeSelf);
		Assert.True(view.Find("VideoOutputMode/B_ChangeBG").GetComponent<Button>().enabled && shadow.activeSelf);
		// Live mode again plays a new webcam and stops the one it left.
		live.AfterClick();
		Assert.False(webcam.isPlaying);
		Assert.True(((WebCamTexture)cameraView.GetComponent<Renderer>().material.mainTexture).isPlaying);
		view.Find("VideoOutputMode/B_Photo").GetComponent<UI_OutPutMode_Photo>().AfterClick();
		// The background button picks an album photo; backing out keeps the background.
		RawImage background = view.Find("OutputBackground/Photo").GetComponent<RawImage>();
		Texture before = background.texture;
		UI_DressView.Instance.change_BG();
		Player.Frames(2);
		Assert.Same(before, background.texture);
		FaceCaptureTests.Photo(6, 8);
		UI_DressView.Instance.change_BG();
		Assert.True(Player.RunUntil(() => background.texture != before, 30));
		Assert.Equal(6, background.texture.width);
		// A shot shows the model camera alone for a frame and keeps that frame as a picture.
		UI_DressView.Instance.shot_photo();
		Assert.True(scene.Find("ModelCamera").gameObject.activeSelf && Camera.main == null);
		Player.Frame();
		Assert.False(scene.Find("ModelCamera").gameObject.activeSelf || Camera.main == null);
		Assert.Single(Directory.GetFiles(Application.persistentDataPath, "DralaTra_*.png"));
		UI_DressView.Instance.DoOutOfOutPutPage();
		Assert.True(Player.RunUntil(() => !UI_Loading.isBusy, 60));
		Assert.Equal(new Color(0, 0, 0, 0), UI_DressView.Instance.m_cmr.backgroundColor);
		Assert.False(cameraView.activeSelf);
		Assert.True(shadow.activeSelf);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}

	static GameObject Screen(string name)
	{
		var screen = new GameObject(name, typeof(MeshRenderer)) { tag = "Target" };
		screen.GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));
		return screen;
	}

	[Fact]
	public void CameraOpenShowsTheWebcamAndASnapshotAfterTheFrameIsDrawn()
	{
		Settings.WebCams = "Front:front:FF0000;Back:back:0000FF";
		var open = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.AddComponent<CameraOpen>();
		open.m_CameraView = Screen("CameraView");
		open.m_PhotoView = Screen("PhotoView");
		open.OpenCamera();
		Assert.True(((WebCamTexture)open.m_CameraView.GetComponent<Renderer>().material.mainTexture).isPlaying);
		open.GetTextureSwitch();
		Player.Frame();
		Assert.Same(open.m_View, open.m_PhotoView.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(new Color32(255, 0, 0, 255), open.m_View.GetPixels32()[0]);

		// The other camera's picture is shown mirrored the other way.
		open.ChangeCamera();
		Assert.Equal(new Vector3(64, 1, -48), open.m_PhotoView.transform.localScale);
		open.GetTextureSwitch();
		Player.Frame();
		Assert.Equal(new Color32(0, 0, 255, 255), open.m_View.GetPixels32()[0]);

		// On a device with one camera a switch keeps showing it.
		Settings.WebCams = "Front:front:FF0000";
		open.ChangeCamera();
		open.ChangeCamera();
		Assert.True(((WebCamTexture)open.m_CameraView.GetComponent<Renderer>().material.mainTexture).isPlaying);
	}
}
