/*
 * Runs the settings screen. On enable it hides the avatar, shows the app version, hooks the native
 * alert callbacks and picks a UI language; OnDisable unhooks the callbacks and shows the avatar
 * again. Buttons reset the tutorial flags, open web and store pages, add a shortcut or return to
 * the menu. The version check fetches a text file in a coroutine, compares it with the client
 * version and shows one of three localized dialogs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DralaTra;              // for class:DralaTra.Singleton;
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;


public class SettingsController : MonoBehaviour {

    public GameObject photoShotHint;

    // GameObject refers to player's awatar model
    private GameObject figma;

    // SmartLocalization.LanguageManager instance
    LanguageManager lm;

    // Native version check
    private string serverVersion;
    /// <summary>
    /// GetServerVersion fetches this file; its trimmed text must equal the trimmed
    /// Application.version exactly for the app to count as up to date.
    /// </summary>
    public static string version_url = "http://content.example/version.txt";
    // hi Cloud store link
    public static string store_url = "http://app.hicloud.com/app/YOUR_APP_ID";

    void OnEnable () {
        // The handlers are added here and removed in OnDisable, so each enable/disable pair leaves
        // exactly one subscription at most.
        NativeAlertListener.onFinish += new NativeAlertListener.OnFinish (OnAlertFinish);
        NativeAlertListener.onCancel += new NativeAlertListener.OnCancel (OnAlertCancel);

        // set figma avatar
        GameObject figmaSpawn = GameObject.Find ("Spawn");

        // The avatar is looked up only when a Spawn object exists; otherwise figma stays null and
        // OnDisable skips it.
        if (figmaSpawn != null) {
            figma = GameObject.FindWithTag ("Avatar");
            figma.SetActive (false);
        }

        // display vesion number
        GameObject versionNumberText = GameObject.Find("Version Number Text");
        versionNumberText.GetComponent<Text>().text = Application.version;

        InitializeLocalization ();
    }

    private void InitializeLocalization()
    {
        lm = LanguageManager.Instance;

        // Uses the device culture when the localization library supports it, and otherwise falls
        // back to Simplified Chinese.
        SmartCultureInfo cultureInfo = lm.GetDeviceCultureIfSupported();

        if (cultureInfo != null)
        {
            lm.ChangeLanguage(cultureInfo);
        }
        else
        {
            lm.ChangeLanguage("zh-CN");
        }
    }

    void OnDisable () {
        NativeAlertListener.onFinish -= new NativeAlertListener.OnFinish (OnAlertFinish);
        NativeAlertListener.onCancel -= new NativeAlertListener.OnCancel (OnAlertCancel);

        if (figma != null) {
            figma.SetActive (true);
        }
    }

    void OnAlertFinish (string clickedButton) {
        print ("Alert confirmed.");
    }

    void OnAlertCancel () {
        print ("Alert canceled.");
    }

    public void ResetToturials () {

        // clear resource request
        PlayerPrefs.SetInt ("StyleSelected", 0);

        // reset new guy tutorial
        PlayerPrefs.SetInt ("Capture First-Time Use", 1);	
        // Setting the three first-time flags back to 1 marks each tutorial as unseen again, and
        // StyleSelected returns to 0.
        PlayerPrefs.SetInt ("Dress First-Time Use", 1);	
        PlayerPrefs.SetInt ("Export First-Time Use", 1);

        NativeAlert.AndroidNativeAlert.ShowAlert (Message.ALERT, Message.RESET_TUTORIALS, Message.OK);
    }

    public void Website () {
        OpenURL ("http://www.studio.example/");
    }

    public void TermsOfService () {
        OpenURL ("http://www.studio.example/dralatra/");
    }

    public void PhotoShotHint () {
        OpenURL ("http://youtu.be/VIDEO_ID");
    }

    void OpenURL (string url) {
        Application.OpenURL (url);
    }

    public void Rate () {
        Rate("YOUR_APP_ID", "https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE");
    }

    void Rate (string appID, string url) {
        // android
        Application.OpenURL (url);
    }

    public void BackToMenu () {
        SceneManager.LoadScene ("Menu");
    }

    public void CreateShortcut () {
        Android.Util.AddShortcut (Application.productName);
    }

    #region CheckVersion

    public void CheckVersion () {
        StartCoroutine (CheckVersionAsync ());
    }

    public static string GetClientVersion () {
        return Application.version.Trim ();
    }

    public IEnumerator GetServerVersion () {

        // With no connection the coroutine ends at once, leaving serverVersion null, so
        // CheckVersionAsync shows the check-failed dialog.
        if (InternetReachability.ConnectStatus () <= 0) {
            yield break;
        }

        WWW www = new WWW (version_url);
        yield return www;

        if (string.IsNullOrEmpty (www.error)) {
            string content = www.text;
            // An empty reply counts the same as a failed request: serverVersion stays null.
            serverVersion = string.IsNullOrEmpty (content) ? null : content.Trim ();
        }
    }

    public IEnumerator CheckVersionAsync () {

        // Cleared before each check, so a value left by an earlier check cannot be taken as this
        // one's result.
        serverVersion = null;

        // fetch server version
        yield return GetServerVersion ();

        if (serverVersion != null) {
            // This is plain string equality: "1.2" and "1.2.0" differ, and any difference, older
            // or newer, leads to the store dialog.
            if (GetClientVersion ().Equals (serverVersion)) {
                Android.Util.ShowConfirmDialog(lm.GetTextValue("Settings.Version.HasLatestVersionTitle"), lm.GetTextValue("Settings.Version.HasLatestVersionMessage"),
                            lm.GetTextValue("General.Dialog.Confirm"), string.Empty, string.Empty);
            } else {
                // The object name Controller and the method name GotoStore are passed to the
                // native dialog; GotoStore below opens store_url.
                Android.Util.ShowDialog(lm.GetTextValue("Settings.Version.HasNewVersionTitle"), lm.GetTextValue("Settings.Version.HasNewVersionMessage"),
                            lm.GetTextValue("General.Dialog.Yes"), lm.GetTextValue("General.Dialog.No"),
                            "Controller", "GotoStore", string.Empty);
            }
        } else {
            Android.Util.ShowConfirmDialog(lm.GetTextValue("Settings.Version.CheckFailedTitle"), lm.GetTextValue("Settings.Version.CheckFailedMessage"),
                        lm.GetTextValue("General.Dialog.Confirm"), string.Empty, string.Empty);
        }
    }

    private void GotoStore() {
        Application.OpenURL (store_url);
    }
   
    #endregion

    void Update () {
        // On Android the Escape key is the hardware Back button, so Back returns to the menu
        // scene.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp (KeyCode.Escape)) {
            BackToMenu ();
        }
    }
}
