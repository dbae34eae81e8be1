/*
 * Preview and share page for a captured photo. Start hides Spawn, subscribes to the manager's
 * static SaveFileDone and shows the photo bytes stored in the manager. The first Share press saves
 * through the manager, which also shares and then raises SaveFileDone; that records the path, so
 * later presses share it directly. A second flow through Android.Util asks for a shortcut first,
 * and both answers end in DoShare.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

namespace Rennerio
{
	public class Share_Page : MonoBehaviour
	{

		public Button Btn_Share;
		public Button Btn_Back;
		public RawImage Image_ShowPlace;
		private bool Image_isSaved = false;
		private GameObject Spawn_Object;
		private string SavePath;
		private string lastMessage = string.Empty;

		void Start ()
		{
			Spawn_Object = GameObject.Find ("Spawn");
			// There is no null check here, so an active object named "Spawn" must exist.
			Spawn_Object.SetActive (false);

			Camera_SDK_Manager.SaveFileDone += Camera_SDK_Manager_SaveFileDone;
			Btn_Share.onClick.AddListener (() => onClick_Btn_Share ());
			Btn_Back.onClick.AddListener (() => onClick_Btn_Back ());

			// The starting size is only a placeholder: LoadImage resizes the texture to the
			// decoded image, so byte_Photo must hold PNG or JPG data.
			Texture2D whiteTexture = new Texture2D (Camera_SDK_Manager.Cap_Photo.width, Camera_SDK_Manager.Cap_Photo.height);
			whiteTexture.LoadImage (Camera_SDK_Manager.byte_Photo);
			Image_ShowPlace.texture = whiteTexture;
		}

		void OnDisable ()
		{
			// SaveFileDone is static, so leaving the handler attached would keep calling into a
			// disabled page.
			Camera_SDK_Manager.SaveFileDone -= Camera_SDK_Manager_SaveFileDone;
			Spawn_Object.SetActive (true);
		}

		/// <summary>
		/// Cameras the SD k_ manager_ save file done.
		/// </summary>
		/// <param name="_SavePath">Saved file path.</param>
		void Camera_SDK_Manager_SaveFileDone (string _SavePath)
		{	
			Image_isSaved = true;
			SavePath = _SavePath;

		}

		void onClick_Btn_Share ()
		{	
			string filePath = Path.Combine (Application.temporaryCachePath, "ScreenShot.png");
			// The cache copy is rewritten on every press.
			File.WriteAllBytes (filePath, Camera_SDK_Manager.byte_Photo);

			print ("Save screenshot to " + filePath);

			// Save_Image already shares after saving, so the first press both saves and shares,
			// and its SaveFileDone sets Image_isSaved.
			if (Image_isSaved)
				Camera_SDK_Manager.ShareImage (SavePath);
			else {
				Camera_SDK_Manager.Save_Image ();
			}

		}

		/// <summary>
		/// Saves the screenshot.
		/// </summary>
		public void SaveScreenshot ()
		{	
			//Check screenshot file existence
			string screenshotFile = Path.Combine (Android.Util.GetScreenshotsPath (), Camera_SDK_Manager.photoName);
			File.Copy (Camera_SDK_Manager.photoCachePath, screenshotFile);
			Android.Util.UpdateMediaStore (screenshotFile);
			Android.Util.ShowLongToast (screenshotFile);
		}

		/// <summary>
		/// Shares the screenshot.
		/// </summary>
		public void ShareScreenshot ()
		{	
			if (!Android.Util.ShortcutAdded ()) {
				// The last two arguments match the public method names below; renaming those
				// methods breaks the link.
				Android.Util.AskForShortcut ("Main Camera", "CreateShortcutPositive", "CreateShortcutNegative");
			} else {
				DoShare ();
			}
		}

		/// <summary>
		/// Dos the share.
		/// </summary>
		void DoShare ()
		{
			Android.Util.Share (Camera_SDK_Manager.photoCachePath, Android.Util.TYPE_IMAGE_ALL, "Share to...", "");
		}

		/// <summary>
		/// Creates the shortcut positive.
		/// </summary>
		public void CreateShortcutPositive ()
		{	
			Android.Util.AddShortcut (Application.productName);
			DoShare ();
		}

		/// <summary>
		/// Creates the shortcut negative.
		/// </summary>
		public void CreateShortcutNegative ()
		{	
			DoShare ();
		}

		void onClick_Btn_Back ()
		{	
			SceneManager.LoadScene ("Photo", LoadSceneMode.Single);
		}

		public void OKReceived(){
			Debug.Log("OKReceived");
		}

		void Update ()
		{
			if (Application.platform == RuntimePlatform.Android)
				if (Input.GetKeyUp (KeyCode.Escape)) {
					onClick_Btn_Back ();
				}
		}


	}//Class Share_Page
}
