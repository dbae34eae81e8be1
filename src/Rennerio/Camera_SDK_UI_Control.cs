/*
 * Sets up the capture screen. On Start it moves the active "Spawn" object to a marker and sets up
 * its touch control, using fixed values when isGIFScene is set. It then sets the toggle from the
 * stored camera status and wires the buttons to the shared live-camera controller. Leaving through
 * Back or the Android Escape key closes the webcam, resets the stored status to Image and loads
 * Dress. OnDisable restores Spawn's transform and needs Spawn to have at least one child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Rennerio
{
	public class Camera_SDK_UI_Control : MonoBehaviour
	{
		public bool isGIFScene = false;
		public Camera modCamera;
		public Button Btn_Swith_Camera, Btn_Load_Texture, Btn_Back;
		public Camera_SDK_ToggleSwitch ToggleSwitch_ImageAndLiveCam;
		public Transform Avater_Position;
		private Quaternion OriginalAvater_Quaternion;
		private GameObject Spawn_Object;

		void Start ()
		{
			Spawn_Object = GameObject.Find ("Spawn");
			if (Spawn_Object != null) {
				OriginalAvater_Quaternion = Spawn_Object.transform.rotation;
				Spawn_Object.transform.position = Avater_Position.position;
				Spawn_Object.transform.rotation = Avater_Position.rotation;
				Spawn_Object.transform.localScale = Avater_Position.localScale;
				AvatarTouchControl avatarTouchControl = Spawn_Object.GetComponent<AvatarTouchControl> ();
				// GIF scenes get a fixed avatar offset and all-zero touch parameters. Other scenes
				// get the same setup as the recording screen.
				if (isGIFScene) {
					avatarTouchControl.SetAvatarPosition (new Vector3 (0, -0.5f, 0));
					avatarTouchControl.SetUpAvatarTouchControl (modCamera, 0, 0, 0, 0);
				} else {
					avatarTouchControl.SetUpAvatarTouchControl (modCamera, 1, 0, 30, 1000);
					avatarTouchControl.setUpViewOutline (1, 1.3f, 2);
				}
			}

			// The static status outlives scene loads. Only the back path below resets it, so
			// re-entering by another route keeps the last camera choice.
			ToggleSwitch_ImageAndLiveCam.Set_StartUp_Position (Camera_SDK_Manager.liveCamera_Status);
			Btn_Back.onClick.AddListener (() => OnClick_Btn_Back ());
			Btn_Swith_Camera.onClick.AddListener (() => Camera_SDK_LiveCam.Controller.Switch_Camera ());
			Btn_Load_Texture.onClick.AddListener (() => Camera_SDK_LiveCam.Controller.LoadTexture ());
		}

		void OnClick_Btn_Back ()
		{
			// The webcam is closed before the scene changes, and the status is reset so the next
			// entry starts on the texture side.
			Camera_SDK_LiveCam.Controller.Close_Webcam_For_ChangeScene ();
			Camera_SDK_Manager.liveCamera_Status = LiveCamera_Status.Image;
			SceneManager.LoadScene ("Dress", LoadSceneMode.Single);
		}

		void OnDisable ()
		{
			if (Spawn_Object != null) {
				Spawn_Object.transform.position = Vector3.zero;
				Spawn_Object.transform.rotation = OriginalAvater_Quaternion;
				Spawn_Object.transform.localScale = Vector3.one;
				Spawn_Object.transform.GetChild (0).localPosition = Vector3.zero;
			}
		}

		void Update ()
		{
			if (Application.platform == RuntimePlatform.Android) {
				if (Input.GetKeyUp (KeyCode.Escape)) {
					OnClick_Btn_Back ();
				}
			}
		}
	}//Class Camera_SDK_UI_Control
}
