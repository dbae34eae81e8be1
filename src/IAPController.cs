/*
 * Sets up the in-app purchase store screen. Start shows loading and hides the avatar if a "Spawn"
 * object exists, or initialises the managers when it does not. It then finds the UI by hierarchy
 * path and loads the "board" and "banner" assets in sequence before ending loading. Finally it
 * builds one button per on-sale pack and positions the scroll list. OnEnable and OnDisable pair
 * the alert and restore-finished handlers, and OnDisable also shows the avatar again. On Android,
 * Escape goes from the detail page back to NowShowing, or otherwise to the Dress scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using DralaTra;

public class IAPController : MonoBehaviour
{
    private GameObject stylePackButton;
    private RawImage boardImage;
    private LoadAssets loadAssets;

    private const int TestButtonAmount = 0;
    private GameObject figma;	//	To hide figma camera

    private IAPManager iapManager;
    private Button restoreButton;

    void OnEnable()
    {
        NativeAlertListener.onFinish += OnAlertFinish;
        NativeAlertListener.onCancel += OnAlertCancel;
        Singleton<IAPManager>.Instance.onRestoreFinishDel += OnRestoreFinish;
    }

    void OnDisable()
    {
        if (figma != null)
        {
            figma.SetActive(true);
        }
        NativeAlertListener.onFinish -= OnAlertFinish;
        NativeAlertListener.onCancel -= OnAlertCancel;
        Singleton<IAPManager>.Instance.onRestoreFinishDel -= OnRestoreFinish;
    }

    IEnumerator Start()
    {
        // Loading runs as its own coroutine; EndLoading is awaited only after both asset loads
        // complete.
        base.StartCoroutine(Singleton<LoadingManager>.Instance.StartLoading());

        GameObject spawn = GameObject.Find("Spawn");

        // Without a "Spawn" object the avatar is never looked up, so figma stays null and
        // OnDisable skips it. The managers are initialised instead, and one frame passes before
        // the lookups below.
        if (spawn != null)
        {
            figma = GameObject.FindWithTag("Avatar");
            figma.SetActive(false);
        }
        else
        {
            CreateMock();
			yield return new WaitForEndOfFrame ();
        }

        boardImage = GameObject.Find("Main Camera/Canvas/NowShowing/NowShowingPageButtonCtrl/B_Focus/BoardImage").GetComponent<RawImage>();
        stylePackButton = Resources.Load("system/prefabs/StylePackButton") as GameObject;
        restoreButton = GameObject.Find("Main Camera/Canvas/NowShowing/Restore").GetComponent<Button>();
        // Restore stays visible only on macOS players, the macOS editor and iOS; on every other
        // platform the button is hidden.
        if(restoreButton != null)
        {           
            if(Application.platform == RuntimePlatform.OSXPlayer || 
                Application.platform == RuntimePlatform.OSXEditor || 
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Singleton<IAPManager>.Instance.SetRestoreButton(restoreButton);
            }
            else
            {
                restoreButton.gameObject.SetActive(false);
            }
        }
        
        string lcId = "board";
        string ucId = "board";
        // Each load is awaited before the next starts, so both loads finish before LoadPackBanner
        // runs.
        yield return (base.StartCoroutine(Singleton<LoadAssets>.Instance.DecryptAndLoadAsset(lcId, ucId, false, true)));

        lcId = "banner";
        ucId = "banner";
        yield return (base.StartCoroutine(Singleton<LoadAssets>.Instance.DecryptAndLoadAsset(lcId, ucId, false, true)));
        yield return (base.StartCoroutine(Singleton<LoadingManager>.Instance.EndLoading()));

        // The scroll position is set only after all pack buttons have been created.
        yield return base.StartCoroutine(LoadPackBanner());
        SetScrollRectPos();
    }

    void CreateMock()
    {
        loadAssets = Singleton<LoadAssets>.Instance;
        iapManager = Singleton<IAPManager>.Instance;
        StyleManager.Initial();
    }

    IEnumerator LoadPackBanner()
    {
		List<string> onSalePackKeyList = StyleManager.GetOnSalePackList ();
        // The board shows the first on-sale pack; First throws if the list is empty.
        ChangeBoardImage(onSalePackKeyList.First());
        foreach (string pack in onSalePackKeyList)
        {
            CreateButton(pack);
        }
        //Create test button
        for (int i = 0; i < TestButtonAmount; i++)
        {
            CreateTestButton(i.ToString(), stylePackButton);
        }
        yield break;
    }

    void ChangeBoardImage(string buttonName)
    {
        boardImage.texture = StyleManager.GetTexture2DFromIDAndCategory(buttonName, ImageCategory.Board);
        // The StylePackButton on the board image's parent is given the same pack, so clicks on the
        // board refer to it.
        StylePackButton _stylePackButton = boardImage.gameObject.transform.parent.gameObject.GetComponent<StylePackButton>();
        _stylePackButton.SetData(buttonName);
        _stylePackButton.AddClickEvent();
    }

    void SetScrollRectPos()
    {
        StyleSelectScrollRect _scrollRect = GameObject.Find("Main Camera/Canvas/NowShowing/NowShowingScrollList/Scrollbar").GetComponent<StyleSelectScrollRect>();
        _scrollRect.ReLocatePositionValue();
    }

    public void CreateButton(string buttonName)
    {
        // Each button is named after its pack key, and SetData runs before Initial.
        GameObject tempButton = Instantiate(stylePackButton);
        tempButton.name = buttonName;
        StylePackButton viewButton = tempButton.GetComponent<StylePackButton>();

        viewButton.SetData(buttonName);
        viewButton.Initial();
    }

    public void CreateTestButton(string number, GameObject prefab)
    {
        GameObject tempButton = Instantiate(prefab);
        tempButton.name = "TestButton_" + number;
        StylePackButton viewButton = tempButton.GetComponent<StylePackButton>();

        viewButton.SetData(tempButton.name);
        viewButton.InitialTestButton();
    }

    public void ChangeScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void FakeBuyShowAlert()
    {
    }

    void OnAlertFinish(string clickedButton)
    {
        print("Alert confirmed.");
    }

    void OnAlertCancel()
    {
        print("Alert canceled.");
    }

    /// <summary>
    /// Runs after a restore finishes and shows an alert with the restore message and an empty
    /// title.
    /// </summary>
    void OnRestoreFinish()
    {
        NativeAlert.AndroidNativeAlert.ShowAlert("",Message.IAP_RESTORE,Message.OK);
    }
        
    void Update()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            // Key-up is used, so a held Escape triggers the back action once, on release.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                DetectWhereToBack();
            }
        }
    }

    void DetectWhereToBack()
    {
        Debug.Log("IAPPageManager.isShowDetailPage: " + IAPPageManager.isShowDetailPage);
        if (IAPPageManager.isShowDetailPage)
        {
            IAPPageManager.ChangePage("NowShowing");
        }
        else
        {
            SceneManager.LoadScene("Dress");
        }
    }
}
