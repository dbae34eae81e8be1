/*
 * Switches the app's UI pages by passing the name of one child page transform to PageManager.
 * Awake fills a static ten-slot table of child transforms, looked up by name, and sets Instance,
 * so it must run before any handler here or in other classes reads them. The dressing view's moves
 * to and from the style select and export pages are not plain page changes. A Remember method
 * stores an int, which selects the function names written onto UI_DressView's two curtain tweens
 * and then which UI_DressView transition runs. The path from the my-style list to the dressing
 * view polls the chosen character until it has loaded.
 */
using UnityEngine;
using System.Collections;

public class ChangePage : MonoBehaviour
{

    /// <summary>
    /// 引用類別
    /// </summary>
    public static ChangePage Instance;

    /// <summary>
    /// 風格列表頁面標號
    /// </summary>
    private int Num_StyleSelect = 0;

    /// <summary>
    /// 下一頁要去哪一頁
    /// </summary>
    [HideInInspector]
    public int Num_NextPage;

    /// <summary>
    /// 從風格列表回來的路
    /// </summary>
    private int Num_FromStyleSelecttoDressView = 0;

    /// <summary>
    /// 從那一頁回來的
    /// </summary>
    public int Num_FromToPage;

    /// <summary>
    /// 匯出
    /// </summary>
    private int Num_Export = 1;

    /// <summary>
    /// 從匯出頁面回來的路
    /// </summary>
    private int Num_FromExporttoDressView = 1;
    /// <summary>
    /// Indices into viewCtrl. The ten values 0 to 9 fill exactly the ten slots of the array, so a
    /// new page needs both a new index and a larger array.
    /// </summary>
    public static int MainPage = 0;
    public static int MystylePage = 1;
    public static int DressingviewPage = 2;
    public static int ExportPage = 3;
    public static int IapStorePage = 4;
    public static int print3DPage = 5;
    public static int FaceScanPage = 6;
    public static int PhotoCheckPage = 7;
    public static int NowShowingPage = 8;//新格造型
    public static int ShowStylePage = 9;
    /// <summary>
    /// Static, so the children of whichever instance ran Awake last serve every caller.
    /// </summary>
    public static Transform[] viewCtrl = new Transform[10];

    void Awake()
    {
        Instance = this;
        // Transform.FindChild returns null when no child has that name, and the handlers below
        // would then throw when they read .name.
        viewCtrl[MainPage] = transform.FindChild("Main");
        viewCtrl[MystylePage] = transform.FindChild("MyStyle");
        viewCtrl[DressingviewPage] = transform.FindChild("Dressingview");
        viewCtrl[ExportPage] = transform.FindChild("Export");
        viewCtrl[IapStorePage] = transform.FindChild("IapStore");
        viewCtrl[print3DPage] = transform.FindChild("3Dprint");
        viewCtrl[FaceScanPage] = transform.FindChild("FaceScan");
        viewCtrl[PhotoCheckPage] = transform.FindChild("PhotoCheck");
        viewCtrl[NowShowingPage] = transform.FindChild("NowShowing");
        viewCtrl[ShowStylePage] = transform.FindChild("ShowStyle");
    }

    //開始頁面
    public void MainStart()
    {
        // The start button leads to the face scan page, not to the main page.
        PageManager.ChangePage(viewCtrl[FaceScanPage].name);
    }

    //開始頁面 to 我的風格
    public void MainMyStyle()
    {
        PageManager.ChangePage(viewCtrl[MystylePage].name);
    }

    //我的風格 回開始頁面
    public void MyStyleBack()
    {
        PageManager.ChangePreviousPage(viewCtrl[MainPage].name);
    }

    //我的風格 to搭配頁面
    public void MyStyleDressingView(BrileRa.Character _char)
    {
        StartCoroutine(WaitMyStyleDressingView(_char));
    }

    /// <summary>
    /// Polls once per frame end until the character reports isDone and the busy lock is free, and the
    /// page only changes after that. The default style selection runs one frame after the page change.
    /// </summary>
    IEnumerator WaitMyStyleDressingView(BrileRa.Character _char)
    {
        // init runs before polling. There is no timeout, so the loop ends only once isDone is true
        // and UI_Loading.isBusy is false in the same frame.
        _char.init();
        while (!_char.isDone || UI_Loading.isBusy)
        {
            yield return new WaitForEndOfFrame();
        }
        PageManager.ChangePage(viewCtrl[DressingviewPage].name);
        yield return new WaitForEndOfFrame();
        UI_StyleSelectList.TakeDefaultSelect();
    }

    //搭配場景 回開始頁面
    public void DressingViewBack()
    {
        PageManager.ChangePage(viewCtrl[MainPage].name);
    }


    /// <summary>
    /// 記住要去的下一頁 然後 呼叫簾幕關起來
    /// </summary>
    /// <param name="p_type"></param>
    public void RememberNextPage(int p_type)
    {
        // The curtain setup runs at once from here, not from a curtain callback.
        Num_NextPage = p_type;
        DressingViewChange_CurtainsDown_OnFinish();
    }

    /// <summary>
    /// 簾幕放下來 然後 再決定要去的頁面
    /// </summary>
    public void DressingViewChange_CurtainsDown_OnFinish()
    {
        // Example: p_type 0 writes the style select names and then calls ToStyleSelectPage, while
        // p_type 1 writes the export names and calls ToExportPage.
        if (Num_NextPage == Num_StyleSelect)//看進去的頁面對象是哪裡
        {
            // These strings are the names of functions that each curtain tween's first Onfinished
            // entry calls. Curtain 0 gets the outgoing name and curtain 1 gets the matching return
            // name, so both are set together for one direction.
            UI_DressView.Instance.m_CurtainsPos[0].Onfinished[0].FunctionName = "ToStyleSelectPage_CurtainsDown_Onfinish";
            UI_DressView.Instance.m_CurtainsPos[1].Onfinished[0].FunctionName = "FormStyleSelectToDressingView_CurtainsDownUp_Onfinish";
        }
        else
        {
            UI_DressView.Instance.m_CurtainsPos[0].Onfinished[0].FunctionName = "ToExportPage_CurtainsDown_Onfinish";
            UI_DressView.Instance.m_CurtainsPos[1].Onfinished[0].FunctionName = "FormExportToDressingView_CurtainsDownUp_Onfinish";
        }
        // The names are written first, so the transition runs with callbacks that match the chosen
        // page.
        DressingViewToExportPageOrStyleSelect();
    }

    /// <summary>
    /// 要去的頁面出來
    /// </summary>
    public void DressingViewToExportPageOrStyleSelect()
    {
        if (Num_NextPage == Num_StyleSelect)
        {
            UI_DressView.Instance.ToStyleSelectPage();
        }
        else
        {
            UI_DressView.Instance.ToExportPage();
        }
    }

    /// <summary>
    /// 記住從那些頁面回來， 然後 呼叫簾幕關起來
    /// </summary>
    /// <param name="P_type"></param>
    public void RememberFromTopage(int P_type)
    {
        Num_FromToPage = P_type;
        DressingViewChange_CurtainsUp_OnFinish();
    }

    /// <summary>
    /// 簾幕放開
    /// </summary>
    public void DressingViewChange_CurtainsUp_OnFinish()
    {
        // Only curtain 1's callback is retargeted here, and curtain 0 keeps whatever name it last
        // received.
        if (Num_FromToPage == Num_FromStyleSelecttoDressView)
        {
            UI_DressView.Instance.m_CurtainsPos[1].Onfinished[0].FunctionName = "FormStyleSelectToDressingView_CurtainsDownUp_Onfinish";
        }
        else
        {
            UI_DressView.Instance.m_CurtainsPos[1].Onfinished[0].FunctionName = "FormExportToDressingView_CurtainsDownUp_Onfinish";
        }
        FromExportPage_Or_StyleSelect_To_DressingViewPage();
    }

    /// <summary>
    /// 真正到搭配頁面
    /// </summary>
    public void FromExportPage_Or_StyleSelect_To_DressingViewPage()
    {
        if (Num_FromToPage == Num_FromStyleSelecttoDressView)
        {
            UI_DressView.Instance.FormStyleSelectToDressingView();
        }
        else
        {
            UI_DressView.Instance.FormExportToDressingView();
        }
    }

    /// <summary>
    /// 風格列表頁到新格造型
    /// </summary>
    public void StyleSelectNewArrival()
    {
        PageManager.ChangePage(viewCtrl[NowShowingPage].name);
    }

    /// <summary>
    /// 新格造型到風格列表頁
    /// </summary>
    public void NowShowingStyleButton()
    {
        PageManager.ChangePage(viewCtrl[ShowStylePage].name);
    }

    /// <summary>
    /// 關閉新格造型
    /// </summary>
    public void NowShowingClose()
    {
        // Unlike WaitMyStyleDressingView, the default selection runs in the same frame as the page
        // change.
        PageManager.ChangePage(viewCtrl[DressingviewPage].name);
        UI_StyleSelectList.TakeDefaultSelect();
    }

    /// <summary>
    /// 回到新格造型
    /// </summary>
    public void ShowSytleClose()
    {
        PageManager.ChangePage(viewCtrl[NowShowingPage].name);
    }

    /// <summary>
    /// 存檔
    /// </summary>
    public void ExportSave()
    {
        // While loading is busy, the button neither saves nor changes page.
        if (UI_Loading.isBusy)
        {
            return;
        }
        // The save runs as a coroutine, and the page changes at once without waiting for it to
        // finish.
        StartCoroutine(BrileRa.CharacterSystem.SaveAsCharacter());
        PageManager.ChangePage(viewCtrl[MystylePage].name);
    }

    /// <summary>
    /// 關閉列印
    /// </summary>
    public void printclose()
    {
        PageManager.ChangePage(viewCtrl[ExportPage].name);
    }

    /// <summary>
    /// 重掃
    /// </summary>
    public void FaceScanBack()
    {
        PageManager.ChangePage(viewCtrl[MainPage].name);
    }

    /// <summary>
    /// Called by FaceScan after the camera returns a photo path, so the photo can be checked.
    /// </summary>
    public void FaceScanPhotograph()
    {
        PageManager.ChangePage(viewCtrl[PhotoCheckPage].name);
    }

    /// <summary>
    /// Leaves the photo check page and returns to the face scan page.
    /// </summary>
    public void PhotoCheckBack()
    {
        PageManager.ChangePage(viewCtrl[FaceScanPage].name);
    }

    /// <summary>
    /// 照片檢查之後到搭配頁面
    /// </summary>
    public void PhotoCheckSex()
    {
        PageManager.ChangePage(viewCtrl[DressingviewPage].name);
    }

}
