/*
 * Moves IAP pages by configuring tween components on child objects found by name. A page change
 * gives the current page's second UTweenPosition a start and end at x -4000, and gives the target
 * page's first one a start and end at the origin, then enables both. nowPage then points at the
 * target. canChangePage blocks new changes until IsFinished sets it back. Static wrappers route
 * calls through the instance kept in iapPageManager.
 */
using UnityEngine;

public class IAPPageManager : MonoBehaviour
{

    public bool canChangePage = true;
    public static bool isShowDetailPage = false;
    public GameObject nowPage, previousPage;
    private string toPageName;
    private UTweenPosition[] nowPagePos, toPagePos, previousPagePos;
    /// <summary>
    /// Set in Awake. All static methods use it, so the most recently awakened instance receives
    /// them.
    /// </summary>
    public static IAPPageManager iapPageManager = null;

    private void Awake()
    {
        iapPageManager = this;
        // The child named "NowShowing" is the starting page; its tween is placed at the origin.
        transform.FindChild("NowShowing").GetComponent<UTweenPosition>().Form = new Vector3(0f, 0f, 0f);
        transform.FindChild("NowShowing").GetComponent<UTweenPosition>().To = new Vector3(0f, 0f, 0f);
        transform.FindChild("NowShowing").GetComponent<UTweenPosition>().ReSetToStart();
        transform.FindChild("NowShowing").GetComponent<UTweenPosition>().enabled = true;
        nowPage = transform.FindChild("NowShowing").gameObject;
    }

    public static void ChangePage(string p_ToPageName)
    {
        iapPageManager.MChangePage(p_ToPageName);
    }

    /// <summary>
    /// Page names must be direct children of this transform. They are looked up before the
    /// canChangePage check.
    /// </summary>
    public void MChangePage(string p_ToPageName)
    {
        toPageName = p_ToPageName;
        nowPagePos = transform.FindChild(nowPage.name).GetComponents<UTweenPosition>();
        toPagePos = transform.FindChild(p_ToPageName).GetComponents<UTweenPosition>();
        if (!canChangePage)
            return;
        // Cleared here and restored only through IsFinished, so a second change before then is
        // dropped.
        canChangePage = false;
        MClosePage(nowPage.name, nowPagePos);
        MOpenPage(p_ToPageName, toPagePos);
        isShowDetailPage = false;
    }

    public static void OpenPage(string p_OpenPageName, UTweenPosition[] p_ToPagePos)
    {
        iapPageManager.MOpenPage(p_OpenPageName, p_ToPagePos);
    }

    public void MOpenPage(string p_OpenPageName, UTweenPosition[] p_OpenPage)
    {
        Vector3 formVector3 = new Vector3(0f, 0f, 0f);
        Vector3 toVector3 = new Vector3(0f, 0f, 0f);
        DoChangeIn(p_OpenPage, formVector3, toVector3);
        nowPage = transform.FindChild(p_OpenPageName).gameObject;
    }

    public static void ClosePage(string p_ClosePageName, UTweenPosition[] p_NowPagePos)
    {
        iapPageManager.MClosePage(p_ClosePageName, p_NowPagePos);
    }

    public void MClosePage(string p_ClosePageName, UTweenPosition[] p_ColsePage)
    {
        Vector3 formVector3 = new Vector3(-4000f, 0f, 0f);
        Vector3 toVector3 = new Vector3(-4000f, 0f, 0f);
        DoChangeOut(p_ColsePage, formVector3, toVector3);
    }

    public void IsFinished()
    {

        canChangePage = true;
    }

    /// <summary>
    /// Opening always uses component index 0, so every page needs at least one UTweenPosition.
    /// </summary>
    public void DoChangeIn(UTweenPosition[] p_topage, Vector3 p_from, Vector3 p_to)
    {
        UTweenPosition[] t_form_t_to = p_topage;
        t_form_t_to[0].Form = p_from;
        t_form_t_to[0].To = p_to;
        t_form_t_to[0].ReSetToStart();
        t_form_t_to[0].enabled = true;

    }

    /// <summary>
    /// Closing uses index 1, so a page being closed needs at least two UTweenPosition components,
    /// or this throws IndexOutOfRangeException.
    /// </summary>
    public void DoChangeOut(UTweenPosition[] p_nowpage, Vector3 p_from, Vector3 p_to)
    {
        UTweenPosition[] t_form_t_to = p_nowpage;
        t_form_t_to[1].Form = p_from;
        t_form_t_to[1].To = p_to;
        t_form_t_to[1].ReSetToStart();
        t_form_t_to[1].enabled = true;

    }
}
