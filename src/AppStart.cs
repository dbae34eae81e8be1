/*
 * Runs the main page startup. The two main buttons start greyed and inert, and network
 * reachability is checked. Only when a network is present are the character list, style database
 * and style bundles loaded, in that order, before the buttons unlock and the loading UI closes.
 * The static Instance and isDone let other code reach this component and see when startup has
 * finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DralaTra;

public class AppStart : MonoBehaviour
{
    private Color32 CB_Close = new Color32(50, 50, 50, 255);
    private Color32 CB_Open = new Color32(255, 255, 255, 255);
    private CreateCharacterButton m_CCB;
    public bool isConnctNet;

    private Button UIB_Mystyle;
    private Button UIB_Start;
    private Image UII_Mystyle;
    private Image UII_Start;
    private UTweenColor UIT_Mystyle;
    private UTweenColor UIT_Start;

    private GameObject UI_StyleSelect;
    private UI_StyleSelectList UI_StyleSelectListComponent;
    private GameObject B_MyStyle;
    private GameObject B_Start;
    private bool isEnableButton;

    public static AppStart Instance = null;

    public static bool isDone;
    void Awake()
    {
        Instance = this;
        // Lookups use full hierarchy paths, so moving or renaming these objects breaks them.
        B_MyStyle = GameObject.Find("Main Camera/Canvas/Main/MainPageButtonCtrl/B_Mystyle").gameObject;
        B_Start = GameObject.Find("Main Camera/Canvas/Main/MainPageButtonCtrl/B_Start").gameObject;
        UIB_Mystyle = B_MyStyle.GetComponent<Button>();
        UIB_Start = B_Start.GetComponent<Button>();
        UII_Mystyle = B_MyStyle.GetComponent<Image>();
        UII_Start = B_Start.GetComponent<Image>();
        UIT_Mystyle = B_MyStyle.GetComponent<UTweenColor>();
        UIT_Start = B_Start.GetComponent<UTweenColor>();
        m_CCB = GameObject.Find("Main Camera/Canvas/MyStyle").GetComponent<CreateCharacterButton>();
    }

    public IEnumerator CheckConnectionNetwork()
    {
        isConnctNet = isConnectionNetwork();
        if (!isConnctNet)
        {
            // Without a network nothing more loads; after two seconds a DieLog dialog shows the
            // online-check message.
            yield return new WaitForSeconds(2);
            DieLog.OpenUI(gameObject, "CheckConnectionNetwork", Message.OLINE_CHECK, true);
        }
        else
        {
            StartCoroutine(StartContinue());
        }
    }

    public bool isConnectionNetwork()
    {
        // Only LAN or carrier data counts as connected, and the result is also kept in
        // isConnctNet.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            isConnctNet = true;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            isConnctNet = true;
        }
        else
        {
            isConnctNet = false;
        }
        return isConnctNet;
    }

    /// <summary>
    /// Disabled buttons turn (50,50,50) grey and enabled ones turn white, with both colour tweens
    /// restarted from their start. The Button and tween components are switched on or off as well,
    /// not just the colours.
    /// </summary>
    public void EnableButton(bool p_enable)
    {
        isEnableButton = p_enable;
        if (p_enable)
        {
            UII_Mystyle.color = CB_Open;
            UII_Start.color = CB_Open;
            UIT_Mystyle.ReSetToStart();
            UIT_Start.ReSetToStart();
        }
        else
        {
            UII_Mystyle.color = CB_Close;
            UII_Start.color = CB_Close;
        }
        UIT_Start.enabled = isEnableButton;
        UIT_Mystyle.enabled = isEnableButton;
        UIB_Mystyle.enabled = isEnableButton;
        UIB_Start.enabled = isEnableButton;
    }

    void Start()
    {
        UI_Loading.OpenLoadingUI(false);
        EnableButton(false);

        RenbeTo.AssetBundleManager.getInstance();
        StartCoroutine(CheckConnectionNetwork());
    }

    IEnumerator StartContinue()
    {
        yield return null;

        // Character buttons are built only when the list loads.
        if (BrileRa.CharacterSystem.LoadCharacterList())
        {
            m_CCB.initCharacterButton();
        }
        // The style data and its pictures come before the main buttons are freed.
        StyleDatabase.LoadStyleDatabase();
        // isDone is polled once per frame, so startup waits as long as the database load takes.
        while (!StyleDatabase.isDone)
        {
            yield return null;
        }
        // Waiting on the nested coroutine keeps the buttons locked until the bundle load ends.
        yield return StartCoroutine(LoadingStyle.Instance.load_bundle());
        EnableButton(true);
        UI_Loading.CloseLoadingUI();
        isDone = true;
    }
}
