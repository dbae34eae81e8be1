/*
 * Fills the style-select list with buttons: the default style first, then each purchased style,
 * each one an instance of the StyleSelectButton prefab. If a Spawn object exists, Start hides the
 * avatar; otherwise it sets up LoadAssets and StyleManager itself. Start then loads the button
 * asset before it builds the buttons and positions the scroll view. OnDisable shows the avatar
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DralaTra;

public class StyleController : MonoBehaviour {

    /// <summary>
    /// Number of placeholder test buttons added after the real ones; at 0, none are made.
    /// </summary>
    const int TestButtonAmount = 0;

    private GameObject dressingView;
    private GameObject styleSelectButton;
    private LoadAssets loadAssets;
    private GameObject figma;
    private IAPManager iapManager;

    void OnDisable () {
        if (figma != null) {
            figma.SetActive (true);
        }
    }

    // Use this for initialization
    IEnumerator Start () {

        GameObject spawnFigma = GameObject.Find ("Spawn");

        if (spawnFigma != null) {
            figma = GameObject.FindWithTag ("Avatar");
            figma.SetActive (false);
        } else {
            // Without a Spawn object, StyleManager is initialized here, and Start waits for the
            // end of the frame before continuing.
            CreateMock ();
            yield return new WaitForEndOfFrame ();
        }


        dressingView = GameObject.Find ("Main Camera/Canvas/DressingView").gameObject;
        // The prefab must be loaded before LoadStyleButton runs, because CreateButton instantiates
        // it.
        styleSelectButton = Resources.Load ("system/prefabs/StyleSelectButton_Refactor") as GameObject;

        string assetName = "btn";
        // Waits for the btn asset load to finish before any button is built.
        yield return StartCoroutine (Singleton<LoadAssets>.Instance.DecryptAndLoadAsset (assetName.ToLower (), assetName, false, true));

        yield return StartCoroutine (LoadStyleButton ());


        // setting ui scrollrect position
        SetScrollRectPos ();
    }

    private void CreateMock () {
        loadAssets = Singleton<LoadAssets>.Instance;
        StyleManager.Initial ();
    }

    IEnumerator LoadStyleButton () {

        // load default style ID
        string idString = "default_b_01";
        // The default style is always first, ahead of purchases; a purchased ID equal to it would
        // produce a second button.
        CreateButton (idString);

        // load purchased list
        List<string> purchasedList = StyleManager.GetPurchasedList ();
        foreach (string item in purchasedList) {
            CreateButton (item);
        }

        for (int i = 0; i < TestButtonAmount; i++) {
            CreateTestButton (i.ToString (), styleSelectButton);
        }

        iapManager = Singleton<IAPManager>.Instance;
        yield break;

    }

    void SetScrollRectPos () {
        UI_StyleSelect_ScrollRect.Instance.ReLocatePositionValue ();
    }

    public void CreateButton (string buttonName) {
        GameObject styleButton = Instantiate (styleSelectButton);

        // The GameObject takes the style ID as its name, and the button component receives the
        // same ID.
        styleButton.name = buttonName;

        StyleSelectButton selectButton = styleButton.GetComponent<StyleSelectButton> ();
        selectButton.SetData (buttonName);

        selectButton.Initial ();
    }

    public void CreateTestButton (string number, GameObject prefab) {
        GameObject testButton = Instantiate (prefab);

        testButton.name = "TestButton_" + number;

        StyleSelectButton selectButton = testButton.GetComponent<StyleSelectButton> ();
        selectButton.SetData (testButton.name);

        selectButton.InitialTestButton ();
    }

    public void ChangeSceneToIAP () {
        SceneManager.LoadScene ("IAP");
    }

    public void ChangeSceneToDress () {
        SceneManager.LoadScene ("Dress");
    }

}
