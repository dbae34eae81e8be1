/*
 * Holds the app's user-facing texts as public static strings that are English by default, so other
 * code such as NetworkAlert reads them directly. When this component's Start runs on a device
 * whose system language is a Chinese variant, every string is overwritten with Traditional Chinese
 * text. Because the fields are static, the switch reaches all readers at once, and any text read
 * before Start runs is still English.
 */
using UnityEngine;

public class Message : Singleton<Message>
{
    /// <summary>
    /// Each error text ends with its own error code so the three failures can be told apart.
    /// </summary>
    public static string OLINE_CHECK = "Server connection failed, Please check your network connection and try again. (Error code:1)";
    public static string PHOTO_ERROR = "Unable to analyse this photo, Please reload another photo. (Error code:2)";
    public static string SERVER_BUSY = "Server is currently busy, Please try again later. (Error code:3)";


    public static string DollQuantity_More_than_Nine = "File exceeds filesystem siz limit, please try again after removing unnecessary avatars.";
    public static string Not_Yet_Save = "Are you sure taht you are going to delete this avatar？";

    public static string IAP_SUCCESS = "Item purchased";
    public static string IAP_THANK_YOU = "Thank you for the purchase";
    public static string IAP_RESTORE = "Purchased items are restored";

    public static string SHARE_VIDEO_PLAY = "Replay";
    public static string SHARE_VIDEO_PAUSE = "Pause";

    public static string ALERT = "Warning";
    public static string OK = "Yes";
    public static string CANCEL = "No";
    public static string ERROR = "Error";
    public static string RETRY = "Try again";
    public static string RESET_TUTORIALS = "Tutorial will be showed again.";
    public static string CORRECT_PHOTO_USE = "If the photo is rotated, pleasse select a landscape photo and try again.";

    void Start()
    {
        
        // Chinese, ChineseTraditional and ChineseSimplified all receive the same Traditional
        // Chinese texts; any other language keeps English.
        if (Application.systemLanguage == SystemLanguage.Chinese
            || Application.systemLanguage == SystemLanguage.ChineseTraditional
            || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            OLINE_CHECK = "無法連線伺服器，請確認網路連線正常。 (Error code:1)";
            PHOTO_ERROR = "照片無法辨識，請更換照片重新再試。(Error code:2)";
            SERVER_BUSY = "伺服器正在忙線中，請稍後再試。(Error code:3)";

            DollQuantity_More_than_Nine = "已達存取上限，請在刪除不要的人物造型後再試一次。";
            Not_Yet_Save = "確認刪除此人物造型？";
            
            IAP_SUCCESS = "已購入此項目";
            IAP_THANK_YOU = "謝謝您的購買";
            IAP_RESTORE = "已回復所有已購買項目";

            SHARE_VIDEO_PLAY = "播放";
            SHARE_VIDEO_PAUSE = "暫停";

            ALERT = "注意";
            OK = "是";
            CANCEL = "否";
            ERROR = "錯誤";
            RETRY = "請再試一次";
            RESET_TUTORIALS = "教學畫面會再次執行。";
            CORRECT_PHOTO_USE = "如果照片不正常翻轉，請選取橫式照片並再試一次。";
        }    
    }


}
