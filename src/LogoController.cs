/*
 * Runs the startup sequence of the logo scene. It picks a UI language, hides both backgrounds,
 * then works through checks for storage permission, network consent and terms agreement. Native
 * dialogs call back by method name on an object called Controller, so the sequence continues in
 * CheckNetworkPermission, NetworkGranted, NetworkRejected, ConfirmRights or FailedReceived. Init
 * then opens the Loading overlay and refreshes remote assets when connected. Finally it loads the
 * menu or passes an incoming photo path to the character manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;
using Android;


internal class LogoController : MonoBehaviour
{
	private DralaTra.LoadAssets loadAssets;
	private Message message;
	private LoadingManager loadingManager;
	private CharacterManager manager;
	private GameObject menuBackground;
	private GameObject dressBackground;
	private LanguageManager lm;

    void Start()
    {
		Screen.fullScreen = false;
		InitializeLocalization();
		menuBackground = GameObject.Find("MenuBackground");
		menuBackground.SetActive(false);
		dressBackground = GameObject.Find("DressBackground");
		dressBackground.SetActive(false);
		CheckWritePermission();
    }

	void InitializeLocalization()
	{
		lm = LanguageManager.Instance;
		SmartCultureInfo systemLanguage = lm.GetDeviceCultureIfSupported();
		// Falls back to Simplified Chinese when the device culture is not among the supported
		// ones.
		if (systemLanguage != null)
			lm.ChangeLanguage(systemLanguage);
		else
			lm.ChangeLanguage("zh-CN");
	}

	void CheckWritePermission()
	{
		if (Util.HasPermission(Util.PERMISSION_WRITE_EXTERNAL_STORAGE)) {
			CheckNetworkPermission ();
		} else {
			// On success the request resumes at CheckNetworkPermission; on refusal it goes to
			// ShowPermissionError.
			Util.RequestPermission (Util.PERMISSION_WRITE_EXTERNAL_STORAGE, "Controller", "CheckNetworkPermission", "ShowPermissionError");
		}
	}

	void CheckNetworkPermission()
	{
		// Only the key's presence is checked. Once consent is stored it is never asked again, but
		// a rejection stores nothing, so the question returns on the next launch.
		if (PlayerPrefs.HasKey (Util.PREF_NETWORK_GRANTED)) {
			Init ();
		} else {
			Util.ShowDialog(lm.GetTextValue("Logo.Permission.Network.Title"), 
				string.Format (lm.GetTextValue("Logo.Permission.Network.Message"), Application.productName), 
				lm.GetTextValue("General.Dialog.Yes"), 
				lm.GetTextValue("General.Dialog.No"),
				"Controller", "NetworkGranted", "NetworkRejected");
		}
	}

	public void NetworkGranted()
	{
		PlayerPrefs.SetInt (Util.PREF_NETWORK_GRANTED, 1);
        Init();                      
	}

	public void NetworkRejected()
	{
		// Continues startup but skips the remote asset refresh.
		Init (false);
	}

	void UpdateBackground()
	{
		string intentPath = Android.Galvorio.GetPathFromIntent();
		if (intentPath.Length ==0){
			// 啟動APP的時候
			menuBackground.SetActive(true);
		} else {
			// 從背景拿照片的時候
			dressBackground.SetActive(true);
		}

	}

	void Init(bool canUseNetwork = true)
	{
		UpdateBackground();
		loadAssets = Singleton<DralaTra.LoadAssets>.Instance;
		DralaTra.StyleManager.Initial ();
		message = Singleton<Message>.Instance;
		loadingManager = Singleton<LoadingManager>.Instance;
		StartCoroutine(Singleton<LoadingManager>.Instance.StartLoading());
        
        
		if (canUseNetwork) {
			CheckNetworkStatusAndSwitchMode ();	
		}

		// Terms agreement is asked only until ConfirmRights stores this key; later launches go
		// straight to Jump.
		if (PlayerPrefs.HasKey (Util.PREF_RIGHT_CONFIRMED)) {
			Jump();
		} else {
			CheckRights ();
		}
	}

	void ShowPermissionError()
	{
		Util.ShowConfirmDialog (string.Format (lm.GetTextValue ("Logo.Permission.Storage.Title"), Application.productName),
			lm.GetTextValue ("Logo.Permission.Storage.Message"),
			lm.GetTextValue ("General.Dialog.Confirm"),
			"Controller", "FailedReceived");
	}

	void Jump()
	{
		manager = Singleton<CharacterManager>.Instance;
		string _path = Android.Galvorio.GetPathFromIntent ();
		if (_path.Length == 0) {
        	SceneManager.LoadScene("Menu");
		} else {
			manager.OnNewIntent(_path);
		}
	}
	
	void CheckNetworkStatusAndSwitchMode()
	{
		int _status = InternetReachability.ConnectStatus();
		Debug.Log ("ConnectStatus : "+_status);
		//資料開啟
		
		if (_status > 0)
		{
			// Runs only for a status above zero; zero or below skips the remote refresh.
			StartCoroutine(ReceiveRemoteAssetCatalogue());
		}

	}
	IEnumerator ReceiveRemoteAssetCatalogue()
	{
		// Init runs as a coroutine on the loader object, so the flags and UpdateData below do not
		// wait for it to finish.
		loadAssets.StartCoroutine(loadAssets.Init());
		PlayerPrefs.SetInt ("galvorio_b_01", 1);
		PlayerPrefs.SetInt ("galvorio_b_02", 1);
		PlayerPrefs.SetInt ("galvorio_b_03", 1);
		DralaTra.StyleManager.UpdateData ();
		yield break;
	}


	void CheckRights()
	{
		Util.ShowConfirmDialog ("免责声明", 
			"欢迎使用小萌逗客户端软件，在使用过成中会产生流量费，流量费请咨询当地运营商。你将要开始使用的应用是由示范软件有限公司开发、拥有、运营的拍照类应用。合作商店不承担该应用任何方面的任何责任、包含但不限于其性能、知识产权、安全、内容及收费。", 
			"同意", "Controller", "ConfirmRights");
	}

	public void ConfirmRights()
	{
		PlayerPrefs.SetInt (Util.PREF_RIGHT_CONFIRMED, 1);
		// Saving right away keeps the agreement even if the app ends before PlayerPrefs is written
		// on its own.
		PlayerPrefs.Save ();
		Jump ();
	}

	public void FailedReceived()
	{
		Debug.Log ("No permission to access storage, exiting...");
		Application.Quit();
	}
}
