/*
 * Runs the gender choice on the photo-check page. GenderCheck marks the loading screen busy,
 * slides the button bar out, disables its buttons and asks FaceScan to check the chosen gender.
 * FromOtherPagetoPhotoCheck slides the bar back in and enables the buttons again. The photo view
 * image sits in a static field so ClearPhotoView works without an instance, but only after Start
 * has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PhotoCheck : MonoBehaviour {

    GameObject m_Canvas;
    GameObject m_PhotoCheckButtonCtrl;
    static RawImage m_PhotoViewRawImage;
    /// <summary>
    /// Buttons under the bar, gathered once in Start.
    /// </summary>
    Button[] m_Buttons;
    /// <summary>
    /// Element 0 is the slide-in tween and element 1 the slide-out tween.
    /// </summary>
    UTweenPosition[] m_PhotoCheckButtonCtrlPos;
    int m_Gender;
    public static UI_PhotoCheck Instance;

    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start () {
        m_Canvas = transform.parent.gameObject;
        m_PhotoCheckButtonCtrl = transform.FindChild("PhotoCheckPageButtonCtrl").gameObject;
        m_PhotoCheckButtonCtrlPos = m_PhotoCheckButtonCtrl.GetComponents<UTweenPosition>();
        m_Buttons = m_PhotoCheckButtonCtrl.GetComponentsInChildren<Button>();
        m_PhotoViewRawImage = transform.FindChild("PhotoView").GetComponent<RawImage>();
	}

    public void GenderCheck(int p_gender)
    {
        // Stored even when the busy check below returns.
        m_Gender = p_gender;
        if (UI_Loading.isBusy)
        {
            return;
        }
        UI_Loading.SetBusy();
        UI_Loading.OpenLoadingUI();
        DoPreventContinuousClick();

        DoCheckSex();
      
    }

    public void DoCheckSex()
    {
        FaceScan.Instance.CheckSex(m_Gender);

    }

    public void DoPreventContinuousClick()
    {
        CloseGenderCheckButton();
        // Slides the bar from (0,0,0) down to (0,-200,0).
        DoChangeOut(m_PhotoCheckButtonCtrlPos, new Vector3(0, 0, 0), new Vector3(0, -200, 0));
        Debug.Log("PhotoCheck Click");
    }


    public void FromOtherPagetoPhotoCheck()
    {
        DoChangeIn(m_PhotoCheckButtonCtrlPos, new Vector3(0, -200, 0),new Vector3(0,0,0));
        OpenGenderCheckButton();
        Debug.Log("to PhotoCheck");
    }
    public void CloseGenderCheckButton()
    {
        foreach (Button button in m_Buttons)
        { button.enabled = false; }
    }

    public void OpenGenderCheckButton()
    {
        foreach (Button button in m_Buttons)
        { button.enabled = true; }
    }

    public static void ClearPhotoView()
    {
        m_PhotoViewRawImage.texture = null;
    }

    public void DoChangeIn(UTweenPosition[] p_topage, Vector3 p_from, Vector3 p_to)
    {
        UTweenPosition[] w_toPage = p_topage;
        w_toPage[0].Form = p_from;
        w_toPage[0].To = p_to;
        // Rewinds the tween before enabling it, so it plays again from Form.
        w_toPage[0].ReSetToStart();
        w_toPage[0].enabled = true;
    }

    public void DoChangeOut(UTweenPosition[] p_nowpage, Vector3 p_from, Vector3 p_to)
    {
        UTweenPosition[] w_nowPage = p_nowpage;
        w_nowPage[1].Form = p_from;
        w_nowPage[1].To = p_to;
        w_nowPage[1].ReSetToStart();
        w_nowPage[1].enabled = true;
    }

    
	
}
