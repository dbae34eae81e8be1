/*
 * Registers the "NowShowing" and "ShowStyle" child views in static slots on Awake; its two button
 * handlers switch the page manager to the other view by that child's name.
 */
using UnityEngine;

public class IAPChangePage : MonoBehaviour
{
    public static IAPChangePage Instance;
    public static int nowShowingPage = 0;
    public static int showStylePage = 1;
    public static Transform[] viewCtrl = new Transform[2];	

	void Awake ()
    {
        Instance = this;
        viewCtrl[nowShowingPage] = transform.FindChild("NowShowing");
        viewCtrl[showStylePage] = transform.FindChild("ShowStyle");
	}

    public void NowShowingStyleButton()
    {
        IAPPageManager.ChangePage(viewCtrl[showStylePage].name);
    }

    public void ShowSytleClose()
    {
        IAPPageManager.ChangePage(viewCtrl[nowShowingPage].name);
    }
}
