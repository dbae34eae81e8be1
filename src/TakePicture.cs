using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the camera in Start. Unlike RenbeToTakePicture, it never calls SetActive on the plane.
/// </summary>
public class TakePicture : MonoBehaviour {

	private WebCamTexture webCameraTexture;
	private GameObject plane;
	private bool bFrontMode;
	private String frontCamName;
	private String backCamName;
	private int cameraModes;
	private Texture2D snap;
	
	// Use this for initialization
	void Start () {
		// activate mobile camera
		WebCamDevice[] devices = WebCamTexture.devices;
		cameraModes = devices.Length;
		
		if (cameraModes < 1) {
			Debug.Log ("This device doesn't support camera");
			return;
		}
		
		// Where several devices share a facing, the last one listed wins. Start always plays
		// frontCamName.
		for (int i = 0; i < cameraModes; i++ ) {
			
			if (devices[i].isFrontFacing) {
				frontCamName = devices[i].name;
				bFrontMode = true;
			} else {
				backCamName = devices[i].name;
			}
		}
		
		StartPlayCamera(frontCamName);
		
	}

	private void StartPlayCamera (string cameraName) {
		webCameraTexture = new WebCamTexture (cameraName);
		plane = this.gameObject;
		plane.GetComponent<Renderer> ().material.mainTexture = webCameraTexture;
		webCameraTexture.Play ();
	}

	/// <summary>
	/// Each switch stops the current texture and starts a new one for the other facing.
	/// </summary>
	public void SwitchCameraMode () {

		if (cameraModes <= 1) {
			Debug.Log ("This device doesn't support multiple camera");
			return;
		}
	
		// stop camera method
		webCameraTexture.Stop ();
		Destroy (webCameraTexture);
	
		// switch shot mode
		if (bFrontMode) {
			StartPlayCamera(backCamName);
			bFrontMode = false;
		} else {
			StartPlayCamera(frontCamName);
			bFrontMode = true;
		}

	}

	/// <summary>
	/// Order matters: copy the pixels while playing, stop the feed, then show the still frame on
	/// the plane.
	/// </summary>
	public void TakePhoto () {
		// create a texture to store the screenshot
		if (snap != null) Destroy (snap);
		snap = new Texture2D (webCameraTexture.width, webCameraTexture.height);
		snap.SetPixels (webCameraTexture.GetPixels ());
		snap.Apply ();

		Debug.Log ("Take picture event dispatch");

		// stop camera play
		webCameraTexture.Stop ();

		// set plane as screenshot at last
		plane.GetComponent<Renderer> ().material.mainTexture = snap;

		// encode the photo to byte
		byte[] bytes = snap.EncodeToJPG ();

		// then, upload to sever
		UploadPictureToServer (bytes);
	}

	public void AccessPhotoFromStorage () {

	}
	
	/// <summary>
	/// Sends the JPEG as the form field "photo", named screenShot.jpg.
	/// </summary>
	private void UploadPictureToServer (byte[] bytes) {
		WWWForm wwwForm = new WWWForm ();
		
		//using file names can help us identify file type
		wwwForm.AddBinaryData("photo", bytes,"screenShot.jpg", "image/octet-stream");
		
		WWW www = new WWW ("https://upload.example/post", wwwForm);
		
		if (!String.IsNullOrEmpty(www.error)) {
			print (www.error);
		} else {
			print ("Finished Uploading Screenshot");
		}
		
	}

}
