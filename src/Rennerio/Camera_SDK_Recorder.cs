/*
 * Sets up a recording screen. On Start it moves the active object named "Spawn" to a marker
 * transform, sets up its touch control against this camera, and wires the buttons to the shared
 * live-camera controller. It also places the toggle from the stored camera status, which persists
 * across scene loads. OnDisable puts Spawn back at the origin with its saved rotation and unit
 * scale, so the next scene gets it unmoved. The Back button and the Android Escape key both load
 * the Dress scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;


namespace Rennerio
{
	public class Camera_SDK_Recorder : MonoBehaviour
	{
		public Camera modCamera;
		public Text Record_timer;
		public Button Btn_Switch_Camera, Btn_Load_Texture, Btn_Back;
		public Camera_SDK_ToggleSwitch toggleSwitch;

		private int time_Counter = 0;
		public static bool isApplicationPause = false;
		public bool isBackPage = false;
		private GameObject Spawn_Object;
		public Transform Avater_Position;
		private Quaternion OriginalAvater_Quaternion;


		void Start ()
		{

			Spawn_Object = GameObject.Find ("Spawn");
			if (Spawn_Object != null) {
				// Only the rotation is saved before it is overwritten; OnDisable resets position
				// and scale to fixed values instead.
				OriginalAvater_Quaternion = Spawn_Object.transform.rotation;
				Spawn_Object.transform.position = Avater_Position.position;
				Spawn_Object.transform.rotation = Avater_Position.rotation;
				Spawn_Object.transform.localScale = Avater_Position.localScale;
				AvatarTouchControl avatarTouchControl = Spawn_Object.GetComponent<AvatarTouchControl> ();
				avatarTouchControl.SetUpAvatarTouchControl (modCamera, 1, 0, 30, 1000);
				avatarTouchControl.setUpViewOutline (1, 1.3f, 2);
			}

			Btn_Switch_Camera.onClick.AddListener (() => Camera_SDK_LiveCam.Controller.Switch_Camera ());
			Btn_Back.onClick.AddListener (() => onClick_Btn_Back ());
			toggleSwitch.Set_StartUp_Position (Camera_SDK_Manager.liveCamera_Status);
			Btn_Load_Texture.onClick.AddListener (() => Camera_SDK_LiveCam.Controller.LoadTexture ());
		}

		void OnDisable ()
		{
			Debug.Log ("[Camera_SDK_Recorder] OnDisable");
			if (Spawn_Object != null) {
				Spawn_Object.transform.position = Vector3.zero;
				Spawn_Object.transform.rotation = OriginalAvater_Quaternion;
				Spawn_Object.transform.localScale = Vector3.one;
				// Spawn needs at least one child, or GetChild(0) throws.
				Spawn_Object.transform.GetChild (0).localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Handles the btn back.
		/// </summary>
		void onClick_Btn_Back ()
		{
			// The flag is set before LoadScene, so it is already true while this scene is being
			// torn down.
			isBackPage = true;
			SceneManager.LoadScene ("Dress");
		}

		IEnumerator Timer_Counting ()
		{
			yield return new WaitForSeconds (1);
		}


		void Update ()
		{
			// Escape reports the Android back key, and the platform check limits it to Android so
			// the key does nothing in the editor.
			if (Application.platform == RuntimePlatform.Android)
				if (Input.GetKeyUp (KeyCode.Escape)) {
					onClick_Btn_Back ();
				}

		}



	}//Class Camera_SDK_Recorder
}
