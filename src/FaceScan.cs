/*
 * Runs the face scan flow, from taking a photo to landing on the dressing view with a
 * face-textured character. The camera hands back a file path, which is shown on the photo check
 * page. CheckSex then picks a gender code and default mesh names, checks the network, and in the
 * same frame starts the photo load-and-upload through ClientRequest and builds a new main
 * character. When ClientRequest reports a finished download, the model is named with the returned
 * id and given the head texture saved under that id. Loading is then waited out, the dressing view
 * return path runs, loading closes and the page changes. Request errors show a dialog whose
 * callback returns to photo check.
 */
using System.Collections;
using System.IO;
using FaceKit;
using UnityEngine;
using UnityEngine.UI;
using BrileRa;

public class FaceScan : MonoBehaviour
{

    #region Variable

    public ClientRequest clientRequest;
    private string m_Sex;
    private string m_Body;
    private string m_Hair;
    private string m_Acc;
    private string m_Anim;
    private int m_Gender;
    /// <summary>
    /// Five slots, indexed by the five SkinType members.
    /// </summary>
    private Renderer[] m_PlayerSkinColor = new Renderer[5];
    public GameObject m_PlayerModel;
    public enum SkinType
    {
        Head,
        Hair,
        Body,
        Leg,
        Shoe
    }
    /// <summary>
    /// Passed to ChangePage.RememberFromTopage. Any value other than 0 takes the
    /// export-to-dressing-view route.
    /// </summary>
    private const int Num_FromExporttoDressView = 1;

    private string imagePath;
    private ChangePage changePage;
    private GameObject photoView;
    /// <summary>
    /// IECreateCharacter waits until this is set back to false, and nothing in this class clears
    /// it.
    /// </summary>
    public static bool isCreateModel = false;
    private GameObject m_B_Male;
    private GameObject m_B_Female;
    private GameObject m_B_Back;
    private RawImage img_photoView;
    private RectTransform img_rect;

    #endregion
    public static FaceScan Instance;

    #region Unity

    void Awake()
    {
        Instance = this;
        // Awake runs before OnEnable on the same component, so clientRequest is set by the time
        // the handlers subscribe.
        clientRequest = this.GetComponent<ClientRequest>();
    }

    // Use this for initialization
    void Start()
    {

        changePage = this.GetComponent<ChangePage>();
        photoView = transform.Find("PhotoCheck/PhotoView").gameObject;
        img_photoView = photoView.GetComponent<RawImage>();
        img_photoView.texture = null;
        img_rect = photoView.GetComponent<RectTransform>();
        FixSizeForPhotoView();
        // GameObject.Find searches the whole scene and returns only active objects, giving null
        // otherwise.
        m_B_Male = GameObject.Find("B_Male");
        m_B_Female = GameObject.Find("B_Female");
    }

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled object gets no callbacks and
        // re-enabling does not add duplicates.
        clientRequest.onDownloadFinishDel += OnDownloadFinish;
        clientRequest.onErrorOccurDel += OnErrorOccur;
    }

    void OnDisable()
    {
        clientRequest.onDownloadFinishDel -= OnDownloadFinish;
        clientRequest.onErrorOccurDel -= OnErrorOccur;
    }

    #endregion

    public void BackPhoto()
    {
        TakePhoto();
    }

    /// <summary>
    /// 拍照
    /// </summary>
    public void TakePhoto()
    {
        // The device's camera hands the photo's path back to GetImagePath.
        HWCamera.openCamera(gameObject.name, "GetImagePath");
    }

    private void GetImagePath(string imagePath)
    {
        this.imagePath = imagePath;
        print("Get image path: " + imagePath);
        changePage.FaceScanPhotograph();
        photoView.SetActive(true);
        StartCoroutine(FaceTexture.LoadTextureFromFilePath("file://" + imagePath, LoadedTextureForPhotoView, LoadedTextureFailed));
    }

    public void LoadedTextureForPhotoView(Texture2D texture)
    {
        photoView.SetActive(true);
        img_photoView.texture = texture;
        FixSizeForPhotoView();
        // The photo view is placed at a fixed local position after each load.
        photoView.transform.localPosition = new Vector3(0, 76, 0);
    }

    public void FixSizeForPhotoView()
    {
        // With no texture, for example right after Start clears it, nothing is resized.
        if (img_photoView.texture)
        {
            img_rect.anchorMax = new Vector2(0.5f, 0.5f);
            img_rect.anchorMin = new Vector2(0.5f, 0.5f);
            img_rect.pivot = new Vector2(0.5f, 0.5f);
            // The height is kept and the width follows the texture's aspect. A height of 800 with
            // a 3000×4000 texture gives a width of 600, centred by the anchors and pivot.
            img_rect.sizeDelta = new Vector2(img_rect.sizeDelta.y * img_photoView.texture.width / img_photoView.texture.height, img_rect.sizeDelta.y);
        }
    }

    public void LoadedTexture(Texture2D texture)
    {
        // m_Sex must already be set, which CheckSex does before this load can start.
        clientRequest.Renbeto_UploadPhoto(texture, m_Sex);
    }

    public void LoadedTextureFailed(string error)
    {
        print("Loaded texture failed: " + error);
    }

    IEnumerator LoadPhotoTexture()
    {
        UI_Loading.OpenLoadingUI(false);
        // The loading UI stays open until the texture load and its callback have finished.
        yield return StartCoroutine(FaceTexture.LoadTextureFromFilePath("file://" + imagePath, LoadedTexture, LoadedTextureFailed));
        UI_Loading.CloseLoadingUI();
    }

    /// <summary>
    /// 檢查性別
    /// </summary>
    /// <param name="p_sex"></param>
    public void CheckSex(int p_sex)
    {
        // A value of 0 picks the first code and gender 0. Any other value, such as 1 or -1, picks
        // the second code and gender 1.
        if (p_sex == 0)
        {
            m_Sex = "AFM";
            m_Gender = 0;

        }
        else
        {
            m_Sex = "AM";
            m_Gender = 1;

        }
        StartCoroutine(CheckConnctNet());
    }

    /// <summary>
    /// 檢查連線
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckConnctNet()
    {
        int networkStatus = InternetReachability.ConnectStatus();
        print("ConnectStatus : " + networkStatus);
        // A status above 0 counts as connected. A status of 0 or less shows a dialog whose
        // callback targets AppStart's object.
        if (networkStatus > 0)
        {
            print("有連線狀態");
            // Started without being awaited, so the photo upload and the character creation below
            // run side by side.
            StartCoroutine(LoadPhotoTexture());
            print("UI_Loading.Loading_Num step 2:" + UI_Loading.Loading_Num);

            // This must run before CreateCharacter, because it fills the m_Body, m_Hair, m_Acc and
            // m_Anim fields passed as arguments.
            CheckDefaultMesh(m_Gender);
            CreateCharacter(m_Gender, m_Body, m_Hair, m_Acc, m_Anim);
        }
        else
        {
            print("無連線狀態");
            print("Network is not available, please check your internet connection.(Error code:1)");
            DieLog.OpenUI(AppStart.Instance.gameObject, "CheckConnctNet", Message.OLINE_CHECK, true);//DieLog PopupErrorUI
        }
        // Runs in both branches, right after the coroutines are started rather than after they
        // finish.
        UI_Loading.RemoveBusy();

        yield return null;
    }

    //读取Assetbundle：男：A_Q3_M_S_0002  H_Q3_M_Hr_5000  B_Q3_M_Acc_0000 M_M_0000
    //                女：A_Q3_F_S_3002  H_Q3_F_Hr_5000  B_Q3_F_Acc_0000 M_F_0000
    private void CheckDefaultMesh(int p_sex)
    {
        // Uses the same 0/other split as CheckSex, so gender 0 gets the female set.
        if (p_sex == 0)
        {
            FemaleMesh();
        }
        else
        {
            MaleMesh();
        }
    }

    private void FemaleMesh()
    {
        m_Body = "A_Q3_F_S_3002";
        m_Hair = "H_Q3_F_Hr_5000";
        m_Acc = "B_Q3_F_Acc_0000"; //Acc
        m_Anim = "M_F_0000";
    }

    private void MaleMesh()
    {
        m_Body = "A_Q3_M_S_0002";
        m_Hair = "H_Q3_M_Hr_5000";
        m_Acc = "B_Q3_M_Acc_0000"; //Acc
        m_Anim = "M_M_0000";

    }

    /// <summary>
    /// 載入完成
    /// </summary>
    public void OnDownloadFinish()
    {
        StartCoroutine(IEOnDownloadFinish());
    }

    /// <summary>
    /// 初始
    /// </summary>
    /// <returns></returns>
    IEnumerator IEOnDownloadFinish()
    {
        // The steps run in order: name and texture the model, wait out loading and run the return
        // path, then close loading and change page.
        yield return StartCoroutine(Set_Character_Information());
        yield return StartCoroutine(Decorating_The_Venue());

        OverLoading();
        ChangePage_To_DressView();
    }

    /// <summary>
    /// 換視圖
    /// </summary>
    private void ChangePage_To_DressView()
    {
        PageManager.ChangePage(ChangePage.viewCtrl[ChangePage.DressingviewPage].name);
        print("Finish downloading and get avatar to change face.");
    }

    /// <summary>
    /// 關掉Loading
    /// </summary>
    private void OverLoading()
    {
        UI_Loading.RemoveBusy();
        UI_Loading.CloseLoadingUI();
        UI_Loading.ClearLoadingUI();
    }

    /// <summary>
    /// 設定角色的資訊
    /// </summary>
    /// <returns></returns>
    IEnumerator Set_Character_Information()
    {
        // The id is read first, and the loop then waits for the main character set in
        // IECreateCharacter to finish loading.
        string _id = clientRequest.Renbeto_GetID();
        while (!CharacterSystem.MainCharacter.isDone)
        {
            print("等待身體建模");
            yield return new WaitForEndOfFrame();
        }
        if (m_PlayerModel == null)
            m_PlayerModel = AvatarTools.GetMainBody();
        // The rename must come before ChangeSkinColorToWhile, which builds the head file path from
        // the model's name.
        m_PlayerModel.name = _id;
        CharacterSystem.MainCharacter.id = _id;
        ChangeSkinColorToWhile();
        CharacterSystem.MainCharacter.setFace();
    }

    /// <summary>
    /// 主頁初始設定
    /// </summary>
    /// <returns></returns>
    IEnumerator Decorating_The_Venue()
    {
        yield return StartCoroutine(ResetDressView());
    }

    /// <summary>
    /// 建構搭配頁面
    /// </summary>
    /// <returns></returns>
    public IEnumerator ResetDressView()
    {
        while (UI_Loading.isBusy)
        {
            yield return new WaitForEndOfFrame();
        }
        // Passing 1 takes the export branch, which sets curtain 1's callback and calls
        // UI_DressView.FormExportToDressingView.
        ChangePage.Instance.RememberFromTopage(Num_FromExporttoDressView);
    }

    /// <summary>
    /// 建立角色
    /// </summary>
    /// <param name="p_sex"></param>
    /// <param name="p_body"></param>
    /// <param name="p_hair"></param>
    /// <param name="p_acc"></param>
    /// <param name="p_animation"></param>
    public void CreateCharacter(int p_sex, string p_body, string p_hair, string p_acc, string p_animation)
    {
        StartCoroutine(IECreateCharacter(p_sex, p_body, p_hair, p_acc, p_animation));
    }

    /// <summary>
    /// 建立角色   &   抓取要讀取的mesh
    /// </summary>
    /// <param name="p_sex"></param>
    /// <param name="p_body"></param>
    /// <param name="p_hair"></param>
    /// <param name="p_acc"></param>
    /// <param name="p_animation"></param>
    /// <returns></returns>
    IEnumerator IECreateCharacter(int p_sex, string p_body, string p_hair, string p_acc, string p_animation)
    {
        Character _char = CharacterSystem.CreateCharacter();
        // Set as the main character before init, so code waiting on CharacterSystem.MainCharacter
        // sees this one.
        CharacterSystem.MainCharacter = _char;

        _char.gender = p_sex;
        _char.body = p_body;
        _char.hair = p_hair;
        _char.accessories = p_acc;
        _char.action = p_animation;
        isCreateModel = true;
        _char.init();
        // Checks once per frame.
        while (isCreateModel)
        {
            yield return null;
        }
        // Object.Destroy is deferred to the end of the frame. The wait lets the old model's
        // removal complete before the main body is fetched again.
        if (m_PlayerModel)
        {
            Destroy(m_PlayerModel);
            yield return new WaitForEndOfFrame();
        }
        m_PlayerModel = AvatarTools.GetMainBody();
    }

    /// <summary>
    /// 抓膚色
    /// </summary>
    private void TakeSkinColor()
    {
        // Looked up by child name and path, then by child indices 2 to 4. A missing child throws
        // here.
        m_PlayerSkinColor[(int)SkinType.Head] = m_PlayerModel.transform.FindChild("Head").GetComponent<Renderer>();
        m_PlayerSkinColor[(int)SkinType.Hair] = m_PlayerModel.transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head/Hair").GetComponent<Renderer>();
        m_PlayerSkinColor[(int)SkinType.Body] = m_PlayerModel.transform.GetChild(2).GetComponent<Renderer>();
        m_PlayerSkinColor[(int)SkinType.Leg] = m_PlayerModel.transform.GetChild(3).GetComponent<Renderer>();
        m_PlayerSkinColor[(int)SkinType.Shoe] = m_PlayerModel.transform.GetChild(4).GetComponent<Renderer>();
    }

    /// <summary>
    /// 變身白雪公皈
    /// </summary>
    public void ChangeSkinColorToWhile()
    {
        // For a model named 123, this reads persistentDataPath/123_Hd.jpg. If the file is missing,
        // it logs and returns before any renderer is touched.
        string head = Application.persistentDataPath + "/" + m_PlayerModel.name + "_Hd.jpg";
        if (File.Exists(head) == false)
        {
            msg.error("NO head file:" + head);
            return;
        }
        TakeSkinColor();
        // Only the head renderer gets the texture. Reading .material gives this renderer its own
        // material instance.
        m_PlayerSkinColor[(int)SkinType.Head].material.mainTexture = FaceTexture.LoadTexure(1024, 1024, head);
    }

    /// <summary>
    /// 關於web請求的例外處理
    /// </summary>
    /// <param name="p_status"></param>
    private void OnErrorOccur(int p_status)
    {
        // Only 400, 504 and 500 show a dialog. Any other status, such as 404, is ignored here.
        if (p_status == 400)
        {
            print("The image cannot be recognized, please try another photo.(Error code:2)");
            DieLog.OpenUI(this.gameObject, "BackToPreviousPage", Message.PHOTO_ERROR, true);//DieLog PopupErrorUI
        }
        else if (p_status == 504)
        {
            print("Server is currently busy, please try later.(Error code:3)");
            DieLog.OpenUI(this.gameObject, "BackToPreviousPage", Message.SERVER_BUSY, true);//DieLog PopupErrorUI
        }
        else if (p_status == 500)
        {
            print("Server is currently busy, please try later.(Error code:4)");
            DieLog.OpenUI(this.gameObject, "BackToPreviousPage", Message.SERVER_BUSY, true);//DieLog PopupErrorUI
        }
    }

    /// <summary>
    /// 回到前一頁
    /// </summary>
    public void BackToPreviousPage()
    {
        // Closes loading and returns to photo check before clearing the busy flag.
        msg.error("Download Fail");
        UI_Loading.CloseLoadingUI();
        UI_PhotoCheck.Instance.FromOtherPagetoPhotoCheck();
        UI_Loading.RemoveBusy();
    }

    /// <summary>
    /// 重新拍照
    /// </summary>
    public void TakePhotoAgain()
    {
        UI_Loading.CloseLoadingUI();
        UI_Loading.RemoveBusy();
        UI_PhotoCheck.ClearPhotoView();
        // Goes through Instance, which points at the last FaceScan whose Awake ran.
        Instance.BackPhoto();
    }
}
