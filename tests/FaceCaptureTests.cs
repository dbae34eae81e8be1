/*
 * Runs the face-capture paths end to end against local HTTP servers. It covers the single-scene
 * face scan (photo check, gender choice, avatar service, dressing page), the Capture scene's
 * CaptureController with its failing-upload retries, the Android camera controller's photo, cancel
 * and error outcomes, and the webcam picture components with their uploads and face-texture
 * download. Photo and FaceScanScene prepare a device photo and a wired scene. Every server is
 * opened in a using block around the waits that need it, and most tests end by checking that no
 * exception was logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using BrileRa;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J24, J42, J43, J47: the face scan of the single-scene version, the capture flow of the Android
// version, the device camera shot and the webcam pictures.
public class FaceCaptureTests : StandInTest
{
	/// <summary>A photo on the device, the one its camera or album hands back.</summary>
	internal static void Photo(int width, int height)
	{
		// The image is written where the device path maps to, and Device.Picked points at it, so
		// the next camera or album request returns a picture of exactly this width and height.
		string path = Settings.DevicePath("/sdcard/DCIM/Camera/face.jpg");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, new Texture2D(width, height).EncodeToJPG());
		Device.Picked = path;
	}

	/// <summary>The single-scene version with its face scan parts and the dialog.</summary>
	Transform FaceScanScene(out DieLog dialog)
	{
		// The dialog is built before the scene, so it already exists when an error path shows it.
		dialog = DialogTests.Dialog();
		PlayerPrefs.SetInt(Android.Util.PREF_NETWORK_GRANTED, 1);
		Transform scene = SingleScene.Build();
		Transform canvas = scene.Find("Main Camera/Canvas"), check = canvas.Find("PhotoCheck");
		scene.Find("Main Camera/mod").gameObject.tag = "Player";
		check.gameObject.AddComponent<UI_PhotoCheck>();
		canvas.Find("Main").gameObject.AddComponent<UI_Main>();
		// The photo check page gets its view, a button row and two gender buttons, all named as
		// the page finds them.
		OutputPageTests.Node(check, "PhotoView", typeof(RectTransform), typeof(RawImage));
		GameObject buttons = OutputPageTests.Node(check, "PhotoCheckPageButtonCtrl", typeof(UTweenPosition), typeof(UTweenPosition));
		// The row's two tweens are turned off so that no movement runs during the test.
		foreach (UTweenPosition tween in buttons.GetComponents<UTweenPosition>()) tween.enabled = false;
		OutputPageTests.Node(buttons.transform, "B_Female", typeof(Button));
		OutputPageTests.Node(buttons.transform, "B_Male", typeof(Button));
		canvas.gameObject.AddComponent<FaceKit.ClientRequest>();
		// The scene leaves FaceScan's clientRequest empty: FaceScan fetches it before its first OnEnable subscribes.
		canvas.gameObject.AddComponent<FaceScan>();
		// The photo is placed before the frame in which the newly added components set themselves
		// up.
		Photo(300, 400);
		Player.Frame();
		// Setup must log no exception; the logs are then cleared so that each test sees only its
		// own lines.
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
		Logs.Clear();
		return scene;
	}

	[Fact]
	public void APhotoAndAGenderMakeTheCharacterNamedByTheServiceWithItsHeadTextureAndOpenTheDressingPage()
	{
		DieLog dialog;
		Transform canvas = FaceScanScene(out dialog).Find("Main Camera/Canvas");
		using (var service = new AvatarService())
		{
			Settings.Hosts[AvatarService.Host] = service.Address;
			// This asks the device for a photo; the wait ends when the 300x400 picture is shown
			// and the page manager can change page again.
			canvas.Find("Main").GetComponent<UI_Main>().DoTakePhotoMainPage();
			RawImage view = canvas.Find("PhotoCheck/PhotoView").GetComponent<RawImage>();
			Assert.True(Player.RunUntil(() => view.texture != null && PageManager.m_PageManager.canChangePage, 60));
			Assert.Equal("PhotoCheck", PageManager.m_PageManager.nowPage.name);
			Assert.Equal(300, view.texture.width);

			// GenderCheck(0) sends the photo to the service; up to 300 frames are allowed for the
			// dressing view to open with the loading overlay idle.
			canvas.Find("PhotoCheck").GetComponent<UI_PhotoCheck>().GenderCheck(0);
			Assert.True(Player.RunUntil(() => PageManager.m_PageManager.nowPage.name == "Dressingview" && !UI_Loading.isBusy, 300));
		}
		// The character's 32-character id also names the body object and the saved _RefInfo.txt
		// file.
		string id = CharacterSystem.MainCharacter.id;
		Assert.Equal(32, id.Length);
		GameObject body = AvatarTools.GetMainBody();
		Assert.Equal(id, body.name);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, id + "_RefInfo.txt")));
		Assert.Equal(1024, body.transform.Find("Head").GetComponent<Renderer>().material.mainTexture.width);
		Assert.Equal(RefInfo.VertexCount, body.transform.Find("Head").GetComponent<SkinnedMeshRenderer>().sharedMesh.vertexCount);
		// The body, hair and accessory codes the character ends with must match the objects built
		// under the body: the _3 body piece and the Accessories node under SingleScene.Head.
		Assert.Equal(new[] { "A_Q3_F_S_3002", "H_Q3_F_Hr_5000", "B_Q3_F_Acc_0000" },
			new[] { CharacterSystem.MainCharacter.body, CharacterSystem.MainCharacter.hair, CharacterSystem.MainCharacter.accessories });
		Assert.NotNull(body.transform.Find("A_Q3_F_S_3002_3"));
		Assert.NotNull(body.transform.Find(SingleScene.Head + "Accessories"));
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void AServerErrorShowsItsDialogWhoseOkGivesTheGenderButtonsBack()
	{
		DieLog dialog;
		Transform canvas = FaceScanScene(out dialog).Find("Main Camera/Canvas"), check = canvas.Find("PhotoCheck");
		Button female = check.Find("PhotoCheckPageButtonCtrl/B_Female").GetComponent<Button>();
		Text text = dialog.transform.Find("Text").GetComponent<Text>();
		using (var service = new AvatarService())
		{
			Settings.Hosts[AvatarService.Host] = service.Address;
			// Back from the photo check: the camera again.
			new GameObject("Back").AddComponent<UI_PhotoCheck_BackButton>().DoBack();
			Assert.True(Player.RunUntil(() => check.Find("PhotoView").GetComponent<RawImage>().texture != null && PageManager.m_PageManager.canChangePage, 60));
			// Each case pairs a failing status with its expected message: 400 gives PHOTO_ERROR,
			// while 504 and 500 both give SERVER_BUSY.
			foreach (var error in new[] { new { Status = 400, Text = Message.PHOTO_ERROR }, new { Status = 504, Text = Message.SERVER_BUSY }, new { Status = 500, Text = Message.SERVER_BUSY } })
			{
				// This is set before GenderCheck, so the request that the call sends fails with
				// this status.
				service.FailWith = error.Status;
				check.GetComponent<UI_PhotoCheck>().GenderCheck(0);
				// The gender buttons are disabled synchronously, before any frame runs or any
				// reply arrives.
				Assert.False(female.enabled);
				Assert.True(Player.RunUntil(() => text.text == error.Text && dialog.transform.Find("UI3").gameObject.activeSelf, 60));
				// Clicking OK enables the buttons again within the same call.
				dialog.ClickOk();
				Assert.True(female.enabled);
				// The text is cleared because 504 and 500 share a message, and a stale SERVER_BUSY
				// would otherwise let the next wait pass at once.
				text.text = "";
				// Waiting for the dialog to close and the loader to go idle keeps one case from
				// running into the next.
				Assert.True(Player.RunUntil(() => !dialog.transform.Find("UI3").gameObject.activeSelf && !UI_Loading.isBusy, 60));
			}
		}
		// After all three failures the user is still on the photo check page.
		Assert.Equal("PhotoCheck", PageManager.m_PageManager.nowPage.name);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
	}

	/// <summary>
	/// Sets a public instance field by reflection; CaptureController is looked up by name at run
	/// time, so there is no typed reference to set its fields through.
	/// </summary>
	static void Set(Component c, string field, object value) { c.GetType().GetField(field).SetValue(c, value); }

	[Fact]
	public void TheCaptureFlowShowsThePhotoTheTutorialAndTheAlertThenAGenderOpensTheDressWithTheNamedCharacter()
	{
		CharactersTests.ScanInto(Path.Combine(Android.Util.GetFilesPath(), "0"));
		Photo(640, 480);
		// The scene gets one frame to load before the controller is added to it.
		SceneManager.LoadScene("Capture");
		Player.Frame();
		GameObject toolbar = new GameObject("Toolbar", typeof(UTweenPosition), typeof(UTweenPosition));
		// The toolbar's tweens are turned off, as with the button row above.
		foreach (UTweenPosition tween in toolbar.GetComponents<UTweenPosition>()) tween.enabled = false;
		GameObject photoView = new GameObject("PhotoView", typeof(RectTransform), typeof(RawImage)), instructions = new GameObject("Instructions");
		var capture = (MonoBehaviour)new GameObject("Controller").AddComponent(Assets.FindType("CaptureController"));
		// All three fields are filled before the next frame, so they are already set when the
		// controller's Start runs.
		Set(capture, "Toolbar", toolbar);
		Set(capture, "photoView", photoView);
		Set(capture, "instructions", instructions);
		Player.Frame();
		using (var service = new AvatarService())
		{
			Settings.Hosts[AvatarService.Host] = service.Address;
			// The 640x480 photo appears first, while the tutorial is still hidden.
			Assert.True(Player.RunUntil(() => photoView.activeSelf, 60));
			Assert.Equal(640, photoView.GetComponent<RawImage>().texture.width);
			Assert.False(instructions.activeSelf);
			// The tutorial comes half a second later, the first time only.
			Assert.True(Player.RunUntil(() => instructions.activeSelf, 16));
			// A tap hides the tutorial in the same call.
			capture.SendMessage("Tap");
			Assert.False(instructions.activeSelf);
			Player.Frames(2);
			// An upload answered 404 with no body, then a lookup answered 200 whose status is 202: each
			// shows its error alert, whose retry takes the photo again and comes back to the gender.
			int confirmed = 1;
			// A null lookup serves nothing, so the upload fails and logs status 0; the second
			// lookup is served and logs status 202.
			foreach (string lookup in new[] { null, "{\"status\":202,\"message\":\"Processing\"}" })
				using (var failing = new LoopbackServer())
				{
					// Each failing round uses its own server, and the host is pointed back at the
					// working service after the loop.
					Settings.Hosts[AvatarService.Host] = failing.Address;
					if (lookup != null)
					{
						// The location names the real AvatarService.Host, so the lookup also goes
						// through the host map and reaches this failing server.
						failing.Files["/v3/avatar"] = Encoding.UTF8.GetBytes("{\"status\":201,\"avatar_id\":\"a\",\"location\":\"https://" + AvatarService.Host + "/v3/avatar/a\"}");
						failing.Files["/v3/avatar/a"] = Encoding.UTF8.GetBytes(lookup);
					}
					capture.SendMessage("checkSex", 0);
					Assert.True(Player.RunUntil(() => Logs.Contains("Log: Other error. Status Code: " + (lookup == null ? 0 : 202)), 60));
					confirmed += 2;
					Assert.True(Player.RunUntil(() => Logs.FindAll(l => l == "Log: Alert confirmed.").Count == confirmed, 90));
				}
			Settings.Hosts[AvatarService.Host] = service.Address;
			// The same gender call, now against the working service, reaches the Dress scene.
			capture.SendMessage("checkSex", 0);
			Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Dress", 300));
		}
		DralaTra.Character character = DralaTra.CharacterSystem.MainCharacter;
		// The 0 passed to checkSex comes out as Female.
		Assert.Equal(DralaTra.Gender.Female, character.gender);
		Assert.Equal(32, character.id.Length);
		// Dress has its Spawn object, and the first-time flag is stored as 0, so the tutorial
		// delay does not apply again.
		Assert.NotNull(GameObject.Find("Spawn"));
		Assert.Equal(0, PlayerPrefs.GetInt("Capture First-Time Use", 1));
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
	}

	/// <summary>What the camera controller broadcasts to the components under it.</summary>
	class PhotoReceiver : MonoBehaviour
	{
		/// <summary>
		/// Photo keeps the last texture passed to OnPhotoLoaded, and Cancels counts CameraCancelled
		/// messages, so a test can tell one cancel from a repeat.
		/// </summary>
		public Texture2D Photo;
		public int Cancels;
		void OnPhotoLoaded(Texture2D texture) { Photo = texture; }
		void CameraCancelled() { Cancels++; }
	}

	[Fact]
	public void TheDeviceCameraShotBroadcastsThePhotoOrTheCancelAndAnErrorGoesBackToTheMenu()
	{
		// The listener object is created first, so it exists when Init runs.
		new GameObject("CameraShotEventListener").AddComponent<CameraShotEventListener>();
		var controller = new GameObject("Camera", typeof(PhotoReceiver)).AddComponent<AndroidCameraController>();
		Photo(48, 64);
		// Init returns true and the photo arrives by broadcast; a height of 64 shows that width
		// and height were not swapped.
		Assert.True(controller.Init());
		Assert.True(Player.RunUntil(() => controller.GetComponent<PhotoReceiver>().Photo != null, 30));
		Assert.Equal(64, controller.GetComponent<PhotoReceiver>().Photo.height);
		// The first controller is destroyed and a frame is run, so it cannot broadcast to the
		// second receiver.
		Object.Destroy(controller.gameObject);
		Player.Frame();

		controller = new GameObject("Camera", typeof(PhotoReceiver)).AddComponent<AndroidCameraController>();
		PhotoReceiver receiver = controller.GetComponent<PhotoReceiver>();
		// An empty pick counts as a cancel and must produce exactly one CameraCancelled.
		Device.Picked = "";
		controller.Init();
		Assert.True(Player.RunUntil(() => receiver.Cancels == 1, 30));
		// A path to a missing file takes the error path to the Menu scene, and Cancels stays at 1,
		// so the error is not reported as a cancel.
		Device.Picked = "/sdcard/DCIM/Camera/gone.jpg";
		controller.Init();
		Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 30));
		Assert.Equal(1, receiver.Cancels);
	}

	/// <summary>A server on loopback that keeps the requests it is sent (path and body as text) and answers 200.</summary>
	sealed class UploadServer : LoopbackHttpServer
	{
		/// <summary>
		/// Answer may run off the test's thread, so additions to Requests are made under a lock.
		/// </summary>
		public readonly List<string> Requests = new List<string>();
		protected override void Answer(HttpListenerContext context)
		{
			// ISO-8859-1 maps every byte to one char, so a multipart body holding JPEG data reads
			// back without decoding errors and its text headers stay searchable.
			using (var body = new StreamReader(context.Request.InputStream, Encoding.GetEncoding("ISO-8859-1")))
				lock (Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body.ReadToEnd());
			// Closing the response with nothing written sends the default 200 with an empty body.
			context.Response.Close();
		}
	}

	/// <summary>
	/// The renderer with a Standard material matters because the tests read every picture back from
	/// material.mainTexture.
	/// </summary>
	static T Plane<T>() where T : Component
	{
		var plane = new GameObject("Plane", typeof(MeshRenderer));
		plane.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		return plane.AddComponent<T>();
	}

	[Fact]
	public void WebcamPicturesShowTheChosenCameraAndUploadTheSnapAndTheModelGetsItsFaceTexture()
	{
		using (var uploads = new UploadServer())
		using (var assets = new LoopbackServer())
		{
			Settings.Hosts["upload.example"] = uploads.Address;
			Settings.Hosts["assets.example"] = assets.Address;
			var picture = Plane<RenbeToTakePicture>();
			picture.gameObject.SetActive(false);
			// ActivateCamera turns the inactive object on and starts a webcam texture on its
			// material.
			picture.ActivateCamera();
			Assert.True(picture.gameObject.activeSelf);
			Assert.True(((WebCamTexture)picture.GetComponent<Renderer>().material.mainTexture).isPlaying);
			// After the camera switch, TakePhoto replaces the material's texture with a 640-wide
			// snapshot whose first pixel has the colour expected from the other camera.
			picture.SwitchCameraMode();
			picture.TakePhoto();
			var snap = (Texture2D)picture.GetComponent<Renderer>().material.mainTexture;
			Assert.Equal(new Color32(0x70, 0x80, 0x90, 255), (Color32)snap.GetPixel(0, 0));
			Assert.Equal(640, snap.width);

			// TakePicture plays the front camera from its Start.
			var take = Plane<TakePicture>();
			Player.Frame();
			take.TakePhoto();
			Assert.Equal(new Color32(0xC8, 0xA0, 0x8C, 255), (Color32)((Texture2D)take.GetComponent<Renderer>().material.mainTexture).GetPixel(0, 0));
			// Two POSTs to /post, one for each TakePhoto call, each carrying a multipart part
			// named photo with the file name screenShot.jpg.
			Assert.Equal(2, uploads.Requests.Count);
			Assert.All(uploads.Requests, r => Assert.StartsWith("POST /post ", r));
			Assert.All(uploads.Requests, r => Assert.Contains("name=\"photo\"; filename=\"screenShot.jpg\"", r));

			// httpGetModel fetches /sample_Hd.jpg from the assets host; a height of 7 tells the
			// served 5x7 image apart from any default texture.
			assets.Files["/sample_Hd.jpg"] = new Texture2D(5, 7).EncodeToJPG();
			var model = Plane<httpGetModel>();
			model.ChangeFaceTexture();
			Assert.True(Player.RunUntil(() => model.GetComponent<Renderer>().material.mainTexture != null, 30));
			Assert.Equal(7, model.GetComponent<Renderer>().material.mainTexture.height);
		}
	}
}
