using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Prime31.StateKitLite;

using CameraShot;
using DralaTra;

using NativeAlert;

internal class CaptureController : StateKitLite<Capture>
{
    public GameObject Toolbar;

	public GameObject photoView;
    public GameObject instructions;

    Texture2D faceTexture;

	string filter;
	Gender gender;

	// Use this for initialization
	void Start()
	{
		initialState = Capture.Entry;

		instructions.SetActive(false);
        photoView.SetActive(false);

		toolbarPos = Toolbar.transform.localPosition;
	}

    void OnEnable()
	{
		Singleton <FaceKit.ClientRequest>.Instance.onDownloadFinishDel += OnSuccess;
		Singleton <FaceKit.ClientRequest>.Instance.onErrorOccurDel     += OnError;

		#if (UNITY_IPHONE || UNITY_ANDROID) && !UNITY_EDITOR
		NativeAlertListener.onFinish += OnAlertFinish;
		NativeAlertListener.onCancel += OnAlertCancel;
		#endif
	}

	void OnDisable()
	{
        Singleton <FaceKit.ClientRequest>.Instance.onDownloadFinishDel -= OnSuccess;
		Singleton <FaceKit.ClientRequest>.Instance.onErrorOccurDel     -= OnError;

		#if (UNITY_IPHONE || UNITY_ANDROID) && !UNITY_EDITOR
		NativeAlertListener.onFinish -= OnAlertFinish;
		NativeAlertListener.onCancel -= OnAlertCancel;
        #endif
	}

	// --- Entry ---

	Vector3 toolbarPos;

	void Entry_Enter()
	{
		Toolbar.transform.localPosition = toolbarPos;

		#if UNITY_EDITOR
		currentState = Capture.Editor;
		#elif UNITY_IPHONE
		currentState = Capture.iOS;
		#elif UNITY_ANDROID
		currentState = Capture.Android;
		#endif
	}

    void Editor_Enter()
    {
		print("Editor Mode. Loading sample photo.");
        StartCoroutine(LoadSamplePhoto());
    }

	// --- iOS ---

	void iOS_Enter()
	{
		iOSNativeCamera.onTakePhotoDel += GetImagePath;
		iOSNativeCamera.TakePhoto();
	}

	void iOS_Exit()
	{
		iOSNativeCamera.onTakePhotoDel -= GetImagePath;
	}

	// --- Android ---

	void Android_Enter()
	{
		Rennerio.Camera_SDK_Manager.Start_NativeCameraCapture(gameObject.name, true, true);
	}

	void OnFinishLoadTexture(string CallbackMessage)
	{
		Debug.Log("[CaptureController] CallbackMessage" + CallbackMessage);

		if (CallbackMessage == "Error") {
			currentState = Capture.Cancel;
		} else {
			GetImagePath(CallbackMessage);
		}
	}

    // --- Tutorial ---

    void Tutorial_Enter()
    {
        Invoke("StartTutorial", 0.5f);
    }

	void StartTutorial()
	{
		if (PlayerPrefs.GetInt("Capture First-Time Use", 1) == 1) {
            instructions.SetActive(true);
			PlayerPrefs.SetInt("Capture First-Time Use", 0);
		} else {
			currentState = Capture.Alert;
		}
	}

    // --- Alert ---

    void Alert_Enter()
    {
        instructions.SetActive(false);
        #if UNITY_IPHONE
        NativeAlertiOS.ShowAlert(string.Empty, Message.CORRECT_PHOTO_USE, Message.OK);
        #elif UNITY_ANDROID
        AndroidNativeAlert.ShowAlert(string.Empty, Message.CORRECT_PHOTO_USE, Message.OK);
        #endif
    }

    // --- Gender ---

    void Gender_Enter()
	{
	}

	void Gender_Exit()
	{
		UTweenPosition[] tweenPositions = Toolbar.GetComponents<UTweenPosition>();

		DoChangeOut(tweenPositions, new Vector3(0, 0, 0), new Vector3(0, -200, 0));
	}

	// --- Processing ---

	void Processing_Enter()
	{
		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		Singleton <FaceKit.ClientRequest>.Instance.Renbeto_UploadPhoto(faceTexture, filter);
	}

	void Processing_Exit()
	{
		SceneManager.UnloadScene("Loading");
	}

	// --- Done ---

	void Done_Enter()
	{
		print("Success");
		StartCoroutine(LoadNextScene("Dress"));
	}

    // --- Cancel ---

    void Cancel_Enter()
    {
        BackToMenu();
    }

	IEnumerator LoadSamplePhoto()
    {
        yield return new WaitForEndOfFrame();
    }

	// -----------

	IEnumerator LoadNextScene(string sceneName)
	{
		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

		AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

		async.allowSceneActivation = false;

		while (async.isDone == false)
		{
			print("loading progress: " + async.progress);

			yield return null;

			if (async.progress >= 0.9f)
			{
				print("Second scene loaded.");
				async.allowSceneActivation = true;
			}
		}
	}

	public void BackToMenu()
	{
		SceneManager.LoadScene("Menu");
	}

	// --- Button Press ---

	public void checkSex(int gender)
	{
		filter = (gender == 0 ? "AFM" : "AM");
		this.gender = (gender == 0 ? Gender.Female : Gender.Male);

		currentState = Capture.Processing;
	}

	public void Tap()
	{
		currentState = Capture.Alert;
	}

	// --- Delegates ---

    public void OnSuccess()
	{
		print("[Capture Controller] Photo processed.");

		string hash = Singleton <FaceKit.ClientRequest>.Instance.Renbeto_GetID();

		CharacterSystem.MainCharacter = CharacterSystem.CreateCharacter(gender);

		CharacterSystem.MainCharacter.init(gender, 0, 0);
		CharacterSystem.MainCharacter.id = hash;
		CharacterSystem.MainCharacter.setFace();

        DontDestroyOnLoad(GameObject.Find("Spawn"));

		currentState = Capture.Done;
	}

	public void OnError(int status)
	{
		if (status == 400) {
			print("The image cannot be recognized, please try another photo.(Error code:2)");

			#if UNITY_IPHONE
			NativeAlertiOS.ShowAlert(Message.ERROR, Message.PHOTO_ERROR, Message.RETRY);
			#elif UNITY_ANDROID
			AndroidNativeAlert.ShowAlert(Message.ERROR, Message.PHOTO_ERROR, Message.RETRY);
			#endif
        } else if (status == 504 || status == 500) {
            print("Server is currently busy, please try later. Status Code: " + status);

			#if UNITY_IPHONE
			NativeAlertiOS.ShowAlert(Message.ERROR, Message.SERVER_BUSY, Message.RETRY);
			#elif UNITY_ANDROID
			AndroidNativeAlert.ShowAlert(Message.ERROR, Message.SERVER_BUSY, Message.RETRY);
			#endif
		} else {
			print("Other error. Status Code: " + status);
			#if UNITY_IPHONE
			NativeAlertiOS.ShowAlert(Message.ERROR, Message.SERVER_BUSY, Message.RETRY);
			#elif UNITY_ANDROID
			AndroidNativeAlert.ShowAlert(Message.ERROR, Message.SERVER_BUSY, Message.RETRY);
			#endif
		}
	}

	void CameraCancelled()
	{
		currentState = Capture.Cancel;
	}

	void GetImagePath(string path)
	{
		print("[GetImagePath]" + path);

		if (string.IsNullOrEmpty(path)) {
			print("Camera cancelled");
			CameraCancelled();
			return;
		}

        StartCoroutine(FaceTexture.LoadTextureFromFilePath(
			"file://" + path,
			// 成功時
            (texture) => {
                OnPhotoLoaded(texture);
			}, 
            // 失敗時
			(error) => {
				Debug.LogError("Face texture failed. " + error);
				currentState = Capture.Cancel;
			})
		);
	}

	void OnAlertFinish(string clickedButton)
	{
		print("Alert confirmed.");

		if (clickedButton == Message.OK) {
			currentState = Capture.Gender;
		} else if (clickedButton == Message.RETRY) {
			currentState = Capture.Entry;
		}
	}

	void OnAlertCancel()
	{
		print("Alert canceled.");

		currentState = Capture.Entry;
	}

    void OnPhotoLoaded(Texture2D texture)
    {
        photoView.SetActive(true);

        print("Texture width: " + texture.width + " height: " + texture.height);
        photoView.GetComponent<RawImage>().texture = texture;
        this.faceTexture = texture;

        RectTransform rect = photoView.GetComponent<RectTransform>();
        if (texture)
        {
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);

            rect.sizeDelta = new Vector2(rect.sizeDelta.y * texture.width / texture.height, rect.sizeDelta.y);
        }

        photoView.transform.localPosition = new Vector3(0f, 76f, 0f);

        currentState = Capture.Tutorial;
    }

	// --- Tweens ---

	static void DoChangeIn(UTweenPosition[] p_topage, Vector3 p_from, Vector3 p_to)
	{
		UTweenPosition tween = p_topage[0];
		tween.Form = p_from;
		tween.To = p_to;
		tween.ReSetToStart();
		tween.enabled = true;
	}

	static void DoChangeOut(UTweenPosition[] p_nowpage, Vector3 p_from, Vector3 p_to)
	{
		UTweenPosition tween = p_nowpage[1];
		tween.Form = p_from;
		tween.To = p_to;
		tween.ReSetToStart();
		tween.enabled = true;
	}
}
