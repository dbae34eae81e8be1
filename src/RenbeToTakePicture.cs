/*
 * Shows a live device camera feed on this object's renderer and switches between the front and
 * back cameras. TakePhoto freezes a frame into a texture, shows it in place of the feed and posts
 * it as JPEG form data. ActivateCamera must run first, because it finds the camera names and
 * creates the feed texture that the other methods use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RenbeToTakePicture : MonoBehaviour {

	private WebCamTexture webCameraTexture;
	private GameObject plane;
	private bool bFrontMode;
	private String frontCamName;
	private String backCamName;
	private int cameraModes;
	private Texture2D snap;
	
	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Stops and destroys any earlier feed texture before making a new one, so a camera switch
	/// leaves no old feed playing.
	/// </summary>
	private void StartPlayCamera (string cameraName) {
		if (webCameraTexture != null) {
			webCameraTexture.Stop ();
			Destroy (webCameraTexture);
		}
		webCameraTexture = new WebCamTexture (cameraName);
		plane = this.gameObject;
		plane.SetActive (true);
		plane.GetComponent<Renderer> ().material.mainTexture = webCameraTexture;
		webCameraTexture.Play ();
	}

	public void ActivateCamera () {
		WebCamDevice[] devices = WebCamTexture.devices;
		cameraModes = devices.Length;
		
		if (cameraModes < 1) {
			Debug.Log ("This device doesn't support camera");
			return;
		}
		
		// If several devices face the same way, the last one listed wins; bFrontMode becomes true
		// only when a front camera exists.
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

	public void SwitchCameraMode () {

		if (cameraModes <= 1) {
			Debug.Log ("This device doesn't support multiple camera");
			return;
		}
		
		// stop camera method
		webCameraTexture.Stop ();
		
		// switch shot mode
		if (bFrontMode) {
			StartPlayCamera(backCamName);
			bFrontMode = false;
		} else {
			StartPlayCamera(frontCamName);
			bFrontMode = true;			
		}
		
	}

	public void TakePhoto () {
		// create a texture to store the screenshot
		if (snap != null) Destroy (snap);
		// The snapshot takes the feed's current size; any earlier snapshot was destroyed just
		// above, so only one is held.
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
