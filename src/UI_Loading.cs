/*
 * Static loading overlay with two spinner variants, a mask and a label, all found as children in
 * Awake. Opens from both variants share one nesting counter and one Loading flag, so only the
 * first open shows anything, and the overlay closes when the counter returns to zero. A separate
 * busy flag is set and read independently of that counter.
 */
using UnityEngine;

public class UI_Loading : MonoBehaviour
{
    public static UI_Loading Instance=null;
    public static GameObject MaskUI;
    public static GameObject LabelUI;
    public static UI_LoadingRoration LoadingUI;
    public static UI_LoadingRoration LoadingUI2;
    
    void Awake()
    {
        Instance = this;
        GameObject m_ob = transform.FindChild("Loading").gameObject;
        if (m_ob)
        {
            LoadingUI = m_ob.GetComponent<UI_LoadingRoration>();
        }
        m_ob = transform.FindChild("Loading 2").gameObject;
        if (m_ob)
        {
            LoadingUI2 = m_ob.GetComponent<UI_LoadingRoration>();
        }
        MaskUI = transform.FindChild("Mask").gameObject;
        LabelUI = transform.FindChild("Label").gameObject;
    }

    public bool show_Busy;

    void Update()
    {
        // Copies the static busy flag into a public instance field every frame.
        show_Busy = UI_Busy;
    }

    public static bool Loading=false;
    public static int  Loading_Num = 0;
    public static void OpenLoadingUI()
    {
        OpenLoadingUI(true,true);
    }
    public static void OpenLoadingUI(bool p_Mask)
    {
        OpenLoadingUI(p_Mask,true);
    }

    public static void OpenMask()
    {
        MaskUI.SetActive(true);
    }

    public static void OpenLoadingUI(bool p_Mask,bool p_Label)
    {
        // The count rises on every call, even while the overlay is already showing. After two
        // opens, the first close leaves the overlay up and the second hides it.
        Loading_Num++;
        if (Loading)
        {
            return ;
        }
        Loading = true;
        if (LoadingUI != null)
        {
            LoadingUI.gameObject.SetActive(true);
            // The spinner is activated before its coroutine starts, because Unity cannot start a
            // coroutine on an inactive object. Deactivating the spinner on close stops that
            // coroutine.
            LoadingUI.StartCoroutine(LoadingUI.MoveRorate());
        }
        if (p_Mask&&MaskUI!=null)
        {
            MaskUI.SetActive(true);
        }
        if (p_Label && LabelUI != null)
        {
            LabelUI.SetActive(true);
        }
    }

    #region LoadingUI 2
    public static void OpenLoadingUI2()
    {
        OpenLoadingUI2(true, true);
    }
    public static void OpenLoadingUI2(bool p_Mask)
    {
        OpenLoadingUI2(p_Mask, true);
    }
    public static void OpenLoadingUI2(bool p_Mask, bool p_Label)
    {
        Loading_Num++;
        if (Loading)
        {
            return;
        }
        Loading = true;
        if (LoadingUI2 != null)
        {
            LoadingUI2.gameObject.SetActive(true);
            LoadingUI2.StartCoroutine(LoadingUI2.MoveRorate());
        }
        // Unlike OpenLoadingUI, MaskUI and LabelUI are not null-checked here, so both must have
        // been found in Awake.
        if (p_Mask)
        {
            MaskUI.SetActive(true);
        }
        if (p_Label)
        {
            LabelUI.SetActive(true);
        }
    }
    #endregion

    public static void ClearLoadingUI()
    {
        // Forcing the count to 1 makes the following close hide everything, however many opens are
        // still outstanding.
        Loading_Num = 1;
        CloseLoadingUI();
    }

    public static void CloseLoadingUI()
    {
        Loading_Num--;
        // A close with no matching open drops the count below zero, which also hides the overlay
        // and resets the count to 0.
        if (Loading_Num <= 0)
        {
            Loading = false;
            LoadingUI.gameObject.SetActive(false);
            LoadingUI2.gameObject.SetActive(false);
            LabelUI.SetActive(false);
            // The mask is not deactivated here. Its alpha tween is rewound and enabled instead,
            // and CloseMask is what deactivates it.
            UTweenAlpha m_Alpha = MaskUI.GetComponent<UTweenAlpha>();
            m_Alpha.ReSetToStart();
            m_Alpha.enabled = true;
            Loading_Num = 0;
        }

    }

    public void CloseMask()
    {
        MaskUI.SetActive(false);
    }
    static bool UI_Busy=false;

    public static void SetBusy()
    {
        UI_Busy = true;
    }
    public static bool isBusy { get { return UI_Busy;}}

    public static void RemoveBusy()
    {
        UI_Busy = false;
    }   
}
