/*
 * Preview and share page for a recorded video. Awake adds the Loading scene, loads the first mp4
 * in the first cached sessions folder and starts Play. Play waits until the player is ready, plays
 * briefly to show a frame, pauses, then removes Loading and shows the play button. Sharing works
 * like the photo page: the first press moves the cache file into the gallery through Save_Video,
 * which shares and raises SaveFileDone, and later presses share the saved path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Rennerio
{
	public class Share_Page_Video : MonoBehaviour
	{   
		public Button Btn_Share, Btn_Back, Btn_PlayOrPause;
		public RawImage Image_ShowPlace;
		public MediaPlayerCtrl MediaPlayerController;
		private bool Video_isSaved = false;
		private GameObject Spawn_Object;
		private string SavePath;
		public Sprite replayTexture;
		public Sprite pauseTexture;

		void Awake ()
		{	
			SceneManager.LoadScene ("Loading", LoadSceneMode.Additive);
			// StartCoroutine runs Play up to its first yield at once; its wait loop then polls
			// every frame while the Load below gets ready.
			StartCoroutine (Play ());
			MediaPlayerController.Load ("file://" + Camera_SDK_Manager.Get_Video_CacheFile_Path ());

            
			// These two model strings get a 180-degree turn about z; every other device gets the
			// identity rotation.
			if (SystemInfo.deviceModel.CompareTo ("iPhone5,1") == 0 || SystemInfo.deviceModel.CompareTo ("iPhone5,2") == 0)
			{
				Image_ShowPlace.rectTransform.rotation = new Quaternion (0, 0, 1, 0);
			}
            else
			{
				Image_ShowPlace.rectTransform.rotation = new Quaternion (0, 0, 0, 1);

			}
		}

		void Start ()
		{
			Spawn_Object = GameObject.Find ("Spawn");
			Spawn_Object.SetActive (false);

			Camera_SDK_Manager.SaveFileDone += Camera_SDK_Manager_SaveFileDone;
			Btn_Share.onClick.AddListener (() => onClick_Btn_Share ());
			Btn_Back.onClick.AddListener (() => onClick_Btn_Back ());
			Btn_PlayOrPause.onClick.AddListener (() => onCLick_Btn_PlayOrPause ());
			Debug.Log ("[Share_Page_Video] " + MediaPlayerController.m_strFileName);
		}

		void OnDisable ()
		{
			Camera_SDK_Manager.SaveFileDone -= Camera_SDK_Manager_SaveFileDone;
			Spawn_Object.SetActive (true);
		}

		/// <summary>
		/// Cameras the SD k_ manager_ save file done.
		/// </summary>
		/// <param name="_SavePath">Saved file path.</param>
		void Camera_SDK_Manager_SaveFileDone (string _SavePath)
		{	
			Video_isSaved = true;
			SavePath = _SavePath;
		}

		void Update ()
		{   
			// Checked every frame, so the replay icon stays while playback sits at its end.
			if (MediaPlayerController.GetCurrentState () == MediaPlayerCtrl.MEDIAPLAYER_STATE.END) {	
				Btn_PlayOrPause.GetComponent<Image> ().sprite = replayTexture;
			}

			if (Application.platform == RuntimePlatform.Android) {
				if (Input.GetKeyUp (KeyCode.Escape)) {
					onClick_Btn_Back ();
				}
			}
		}


		void onClick_Btn_Share ()
		{	
			if (Video_isSaved)
				Camera_SDK_Manager.ShareVideo (SavePath);
			else {
				string CapScenePath = Camera_SDK_Manager.Get_Video_CacheFile_Path ();
				Camera_SDK_Manager.Save_Video ();
			}
		}

		void onClick_Btn_Back ()
		{	
			SceneManager.LoadScene ("Video", LoadSceneMode.Single);
		}

		void onCLick_Btn_PlayOrPause ()
		{
			// Any state other than PLAYING, including END, starts playback and switches to the
			// pause icon.
			if (MediaPlayerController.GetCurrentState () == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) { 
				MediaPlayerController.Pause ();

				Btn_PlayOrPause.GetComponent<Image> ().sprite = replayTexture;
			} else {
				MediaPlayerController.Play ();
				Btn_PlayOrPause.GetComponent<Image> ().sprite = pauseTexture;
			}

		}



		IEnumerator Play ()
		{
			while (MediaPlayerController.GetCurrentState () == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
				yield return null;
			}
			MediaPlayerController.Play ();
			// Playing for 0.8 seconds and then pausing leaves a frame on screen; the extra 1.5
			// seconds pass before Loading is removed.
			yield return new WaitForSeconds (0.8f);
			MediaPlayerController.Pause ();
			yield return new WaitForSeconds (1.5f);
			SceneManager.UnloadScene ("Loading");
			Btn_PlayOrPause.gameObject.SetActive (true);
			Btn_PlayOrPause.GetComponent<Image> ().sprite = replayTexture;
			Debug.Log ("[Share_Page_Video] Image_ShowPlace.rectTransform.rotation" + Image_ShowPlace.rectTransform.rotation);
		}
	}//Class Share_Page_Video
}
