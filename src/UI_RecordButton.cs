/*
 * Starts and stops recording and slides the record button. AfterClick hides the top buttons and
 * the mode panel, starts recording, turns on the record collider and turns off the rotate
 * collider. Update raycasts on each mouse press, and a hit on that collider stops recording and
 * restores the rotate collider. MoveToLeft and MoveToRight replay the same tween with its ends
 * swapped.
 */
using UnityEngine;
using System.Collections;

public class UI_RecordButton : MonoBehaviour {

    const int PhotoMode = 0;
    const int LiveMode = 1;
    public static UI_RecordButton Instance;
    UTweenPosition[] m_OutputTopButtonPos;
    GameObject m_Gameobject;
    public GameObject m_C_RecordColider;
    public GameObject m_RotateCollider;
    /// <summary>
    /// Left at false, so CheckClick returns whenever the ray hits nothing.
    /// </summary>
    bool m_notHit;
    UTweenPosition[] m_GameobjectPos;
    void Start()
    {
        Instance = this;
        m_Gameobject = gameObject;
        m_GameobjectPos = m_Gameobject.GetComponents<UTweenPosition>();
        // Needs UI_DressView.Instance to be set before this Start runs.
        m_OutputTopButtonPos = UI_DressView.Instance.m_OutputTopButtonPos;
        m_C_RecordColider = m_Gameobject.transform.parent.parent.FindChild("C_RecordColider").gameObject;

        m_RotateCollider = m_Gameobject.transform.parent.parent.FindChild("DressingViewPageTouchCtrl/RotateCollider").gameObject;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CheckClick(Camera.main.ScreenPointToRay(Input.mousePosition));
        }
    }

    public void CheckClick(Ray p_ray)
    {
        RaycastHit w_raycastHit;
        if (Physics.Raycast(p_ray, out w_raycastHit) == m_notHit)
        {
            return;
        }
        // Matched by name, so a hit on any collider named C_RecordColider stops recording.
        if (w_raycastHit.collider.gameObject.name == "C_RecordColider")
        {
            m_C_RecordColider.SetActive(false);
            m_RotateCollider.SetActive(true);
            Pref_RecordButton.Instance.StopRecord();
        }
        
    }

    public void AfterClick()
    {
        // NowMode 0 is photo mode; any other value takes the live path.
        if (UI_VideoOutPutMode.NowMode == PhotoMode)
        {
            StartCoroutine(IE_AfterClick_PhotoMode());
        }
        else
        {
            StartCoroutine(IE_AfterClick_LiveMode());
        }

    }
    public IEnumerator IE_AfterClick_PhotoMode()
    {
        UI_DressView.Instance.DoOutputTopButtonOut();
        UI_DressView.Instance.DoVideoOutputModeOut();
        // Waits a single frame while the exit tween is enabled, not until it ends.
        if (m_OutputTopButtonPos[1].enabled)
        {
            yield return new WaitForEndOfFrame();
        }
        Pref_RecordButton.Instance.StartRecord();
        // Enabled so that a tap on it stops recording through CheckClick.
        m_C_RecordColider.SetActive(true);
        m_RotateCollider.SetActive(false);
    }

    public IEnumerator IE_AfterClick_LiveMode()
    {
        UI_DressView.Instance.DoOutputTopButtonOut();
        UI_DressView.Instance.DoVideoOutputModeOut();
        if (m_OutputTopButtonPos[1].enabled)
        {
            yield return new WaitForEndOfFrame();
        }
        Pref_RecordButton.Instance.StartRecord();
        m_C_RecordColider.SetActive(true);
        m_RotateCollider.SetActive(false);
        
    }

    public void MoveToRight()
    {
        // Slides along y = -492 from x = -50 to x = 50; MoveToLeft plays the reverse. Both use
        // tween element 0.
        DoMoveToRight(m_GameobjectPos, new Vector3(-50, -492, 0), new Vector3(50, -492, 0));
    }

    public void MoveToLeft()
    {
        DoMoveToRight(m_GameobjectPos, new Vector3(50, -492, 0), new Vector3(-50, -492, 0));
    }

    
    public void DoMoveToRight(UTweenPosition[] p_topage, Vector3 p_from, Vector3 p_to)
    {
        UTweenPosition[] w_toPage = p_topage;
        w_toPage[0].Form = p_from;
        w_toPage[0].To = p_to;
        w_toPage[0].ReSetToStart();
        w_toPage[0].enabled = true;
    }

    public void DoMoveToLeft(UTweenPosition[] p_nowpage, Vector3 p_from, Vector3 p_to)
    {
        UTweenPosition[] w_nowPage = p_nowpage;
        w_nowPage[1].Form = p_from;
        w_nowPage[1].To = p_to;
        w_nowPage[1].ReSetToStart();
        w_nowPage[1].enabled = true;
    }

   
}
