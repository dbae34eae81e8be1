/*
 * Modal message box with three panel layouts that share one text label. OpenUI(string) shows UI1
 * and resets its Cancel highlight, the callback overload shows UI2 and resets Ok and Cancel, and
 * the noCancel overload shows UI3 and resets only Ok. Each overload stores an optional callback
 * object and method name, sets the message and fades the panel and the text in. ClickOk sends the
 * stored method name to the stored object, then CloseUI fades out and clears the callback. The
 * static methods go through Instance, so Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DieLog : MonoBehaviour
{
    public static DieLog Instance = null;
    public GameObject m_ObjUI1;
    public GameObject m_ObjUI2;
    public GameObject m_ObjUI3;
    public GameObject m_OpeningUI;
    public static string CallFunction;
    public static GameObject CallObject;
    private Text m_Text;

    /// <summary>
    /// Tweens are read by position from GetComponents, so on both the panel and the text the
    /// fade-in tween must come first and the fade-out tween second.
    /// </summary>
    const int IndexFedin = 0;
    const int IndexFedout = 1;

    void Awake()
    {
        Instance=this;
        m_ObjUI1 = transform.FindChild("UI1").gameObject;
        m_ObjUI2 = transform.FindChild("UI2").gameObject;
        m_ObjUI3 = transform.FindChild("UI3").gameObject;
        m_Text = transform.FindChild("Text").GetComponent<Text>();
        Instance.m_OpeningUI = Instance.m_ObjUI1;
    }

    /// <summary>
    /// Restarts and enables the fade-in tweens and activates the panel and the text. It rewinds the
    /// fade-out tweens without enabling them, so a later FedOutUI starts them from the beginning.
    /// </summary>
    static void FedinUI()
    {
        UnityEngine.UI.TweenCGAlpha[] _tweenCgAlpha = Instance.m_OpeningUI.GetComponents<UnityEngine.UI.TweenCGAlpha>();
        UnityEngine.UI.TweenCGAlpha[] _textTweenAlpha = Instance.m_Text.GetComponents<UnityEngine.UI.TweenCGAlpha>();

        _tweenCgAlpha[IndexFedin].ResetToBeginning();
        _tweenCgAlpha[IndexFedin].enabled = true;

        _textTweenAlpha[IndexFedin].ResetToBeginning();
        _textTweenAlpha[IndexFedin].enabled = true;

        Instance.m_OpeningUI.SetActive(true);
        Instance.m_Text.gameObject.SetActive(true);

        _textTweenAlpha[IndexFedout].ResetToBeginning();
        _tweenCgAlpha[IndexFedout].ResetToBeginning();
    }
    #region OpenDie
    public static void OpenUI(GameObject p_ob,string p_func,string p_message)
    {
        CallFunction = p_func;
        CallObject = p_ob;

        Instance.m_OpeningUI = Instance.m_ObjUI2;

        // The Click children are the pressed highlights. Hiding and rewinding them keeps a
        // highlight left over from the previous close from showing when the dialog reopens.
        Instance.transform.FindChild("UI2/Ok/Click").gameObject.SetActive(false);
        Instance.transform.FindChild("UI2/Ok/Click").GetComponent<TweenCGAlpha>().ResetToBeginning();
        Instance.transform.FindChild("UI2/Cancel/Click").gameObject.SetActive(false);
        Instance.transform.FindChild("UI2/Cancel/Click").GetComponent<TweenCGAlpha>().ResetToBeginning();

        Instance.m_Text.text = p_message;
        FedinUI();
    }

    public static void OpenUI(string p_message)
    {
        Instance.m_ObjUI1.SetActive(true);
        Instance.m_OpeningUI = Instance.m_ObjUI1;
        
        GameObject l_cancel = Instance.transform.FindChild("UI1/Cancel/Click").gameObject;
        l_cancel.SetActive(false);
        l_cancel.GetComponent<TweenCGAlpha>().ResetToBeginning();

        Instance.m_Text.text = p_message;
        FedinUI();
    }

    /// <summary>
    /// noCancel only selects this overload and its value is never read, so passing false also opens
    /// the Ok-only panel UI3.
    /// </summary>
    public static void OpenUI(GameObject p_ob, string p_func, string p_message, bool noCancel)
    {
        CallFunction = p_func;
        CallObject = p_ob;

        Instance.m_ObjUI3.SetActive(true);
        Instance.m_OpeningUI = Instance.m_ObjUI3;

        GameObject l_ok = Instance.transform.FindChild("UI3/Ok/Click").gameObject;
        l_ok.SetActive(false);
        l_ok.GetComponent<TweenCGAlpha>().ResetToBeginning();

        Instance.m_Text.text = p_message;
        FedinUI();
    }
    #endregion

    public void ClickOk()
    {
        print("ClickOK");
        GameObject m_Click = Instance.m_OpeningUI.transform.FindChild("Ok/Click").gameObject;
        m_Click.GetComponent<UnityEngine.UI.TweenCGAlpha>().enabled = true;
        m_Click.gameObject.SetActive(true);

        // The callback runs only when both an object and a non-empty method name were stored, so a
        // dialog opened with OpenUI(string) just closes. SendMessage calls the method with that
        // name on the object's components.
        if (CallObject && !string.IsNullOrEmpty(CallFunction))
        {
            CallObject.SendMessage(CallFunction);
        }
        // Passing true keeps the Cancel highlight hidden. The stored callback is cleared only
        // after it has been sent.
        CloseUI(true);
    }

    IEnumerator FedOutUI()
    {
        UnityEngine.UI.TweenCGAlpha[] _tweenCgAlpha = m_OpeningUI.GetComponents<UnityEngine.UI.TweenCGAlpha>();
        UnityEngine.UI.TweenCGAlpha[] _textTweenAlpha = m_Text.GetComponents<UnityEngine.UI.TweenCGAlpha>();

        _tweenCgAlpha[IndexFedout].enabled = true;
        _textTweenAlpha[IndexFedout].enabled = true;
        // Waits until the panel's fade-out tween turns its own enabled flag off. The panel and the
        // text stay active until then.
        while (_tweenCgAlpha[IndexFedout].enabled)
        {
            yield return new WaitForEndOfFrame();
        }

        // This reads m_OpeningUI again at the end, so if another OpenUI runs during the fade, the
        // newly opened panel is the one hidden.
        Instance.m_OpeningUI.SetActive(false);
        Instance.m_Text.gameObject.SetActive(false);
    }
    public void CloseUI()
    {
        CloseUI(false);
    }
    public void CloseUI(bool p_cancel)
    {
        StartCoroutine(FedOutUI());

        // UI3 is skipped because it has no Cancel highlight to show.
        if (m_OpeningUI != m_ObjUI3)
        {
            GameObject m_Click = Instance.m_OpeningUI.transform.FindChild("Cancel/Click").gameObject;

            if (!p_cancel)
            {
                m_Click.GetComponent<UnityEngine.UI.TweenCGAlpha>().enabled = true;
                m_Click.gameObject.SetActive(true);
            }
        }

        // Clearing the static callback stops a later ClickOk on another dialog from resending the
        // old message.
        CallFunction = null;
        CallObject = null;
    }
}
