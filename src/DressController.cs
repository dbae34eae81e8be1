/*
 * Runs the dressing scene: it sets up the avatar figure and its touch control, a category toolbar
 * and a scrolling item list, and lets the user change items, expressions, skin colour and
 * animations. Start either reuses the figure tagged "Avatar" when a "Spawn" object exists, or
 * builds a random-gender figure after half a second. It ends by setting the initial state to
 * Entry, whose Enter method sets category 2 and moves to Dressing. Category indices 0 to 5 pick
 * the same slot in light2 and in the mapping array of ShowScrollView. Changes that need loading
 * run as coroutines between LoadingManager's StartLoading and EndLoading.
 */
using System;
using System.Collections;
using Prime31.StateKitLite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DralaTra;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// StateKitLite pairs each value with methods named after it, such as Entry_Enter and
/// Tutorial_Exit.
/// </summary>
internal enum Dress {
    Entry,
    Tutorial,
    Dressing,
    Capturing,
    Next,
    AvatarPanalControl
}

class DressController : StateKitLite<Dress> {

    [SerializeField] public GameObject toolbar;
    [SerializeField] public GameObject lightMap;
    [SerializeField] public GameObject m_DressView;
    [SerializeField] public GameObject m_CloseFilmButton;
    [SerializeField] public GameObject m_StyleButton;
    [SerializeField] public GameObject curtain;
    [SerializeField] public GameObject navigationBar;
    [SerializeField] public GameObject controls;
    [SerializeField] public GameObject shareButtonSet;
    [SerializeField] public GameObject backButton;
    [SerializeField] public GameObject saveButton;
    [SerializeField] public GameObject avatarCategoryButton;
    [SerializeField] public InfiniteScroll scrollView;
    [SerializeField] public GameObject instructionView;
    [SerializeField] public Texture2D[] instructions;
    [SerializeField] public Camera AvatarCamera;

    DralaTra.LoadAssets loadAssets;
    private int instructions_index = 0;
    private int category;
    private bool isRotate;

    string[] light_1_Name = { "light_color", "light_face", "light_hair", "light_style", "light_dress", "light_glass" };
    string[] light_2_Name = { "Animation/Animation_press", "Face/Face_press", "Hair/Hair_press", "Style/Style_press", "Dress/Dress_press", "Glasses/Glasses_press" };
    /// <summary>
    /// light2 holds the pressed highlights found in Start, in category order: animation, face,
    /// hair, style, dress, glasses.
    /// </summary>
    Transform[] light1 = new Transform[6];
    Transform[] light2 = new Transform[6];
    private int preCategory = -1;

    private void OnEnable()
    {
        // The handlers are removed again in OnDisable, so a disabled controller gets no alert
        // callbacks.
        NativeAlertListener.onFinish += OnAlertFinish;
        NativeAlertListener.onCancel += OnAlertCancel;
    }

    private void OnDisable()
    {
        NativeAlertListener.onFinish -= OnAlertFinish;
        NativeAlertListener.onCancel -= OnAlertCancel;
    }

    GameObject figma;
    GameObject spawn;
    Animation figmaAnim;
    int count;
    /// <summary>
    /// animationIndex is static, so the animation position survives reloads of this scene. Start
    /// resets it when the "IsNewFigma" preference is nonzero.
    /// </summary>
    static int animationIndex = 0;
    List<string> animNameList;

    private void Start()
    {
        instructionView.SetActive(false);
        
        // The flag is cleared right after, so the reset happens once per new figure.
        if (PlayerPrefs.GetInt("IsNewFigma") != 0) {
            animationIndex = 0;
            PlayerPrefs.SetInt("IsNewFigma", 0);
        }


        for (int i = 0; i < 6; i++)
        {
            // Highlights are looked up while the toolbar is still active. A missing one is logged
            // and left null, and LightOn or LightOff on that index would then throw.
            light2[i] = toolbar.transform.FindChild(light_2_Name[i]);
            if (light2[i] == null)
                Debug.Log("Can't not find light_2 " + light_2_Name[i]);
        }

        toolbar.gameObject.SetActive(false);

        spawn = GameObject.Find("Spawn");

        // With no "Spawn" object in the scene, a new holder gets the touch control, and the style
        // manager is initialised before the mock figure is built.
        if (spawn == null)
        {
            spawn = new GameObject();
            spawn.AddComponent<Rennerio.AvatarTouchControl>();

            loadAssets = Singleton<DralaTra.LoadAssets>.Instance;

            DralaTra.StyleManager.Initial();

            StartCoroutine(CreateMock(spawn));
        }
        else
        {
            figma = GameObject.FindWithTag("Avatar");
            figmaAnim = figma.transform.GetComponent<Animation>();
            // Deactivating and reactivating the figure runs its components' OnDisable and OnEnable
            // again.
            figma.SetActive(false);
            figma.SetActive(true);

            animNameList = new List<string>(DralaTra.StyleManager.GetAssetNames(DralaTra.CharacterSystem.MainCharacter.gender, DralaTra.AvatarCategory.Animation));

            // The saved animation is reused if it is still among the gender's animation names.
            // Otherwise, and only if the figure already has clips, it falls back to M_M_0000 or
            // M_F_0000 by gender, and the choice is stored on MainCharacter.
            if (animNameList.Contains(DralaTra.CharacterSystem.MainCharacter.animation))
            {
                StartCoroutine(UpdateFigmaAnimationArrayAndPlayById(DralaTra.CharacterSystem.MainCharacter.animation));
            }
            else if (figmaAnim.GetClipCount() > 0)
            {
                string animationName = string.Empty;

                if (DralaTra.CharacterSystem.MainCharacter.gender == DralaTra.Gender.Male)
                {
                    animationName = "M_M_0000";
                }
                else if (DralaTra.CharacterSystem.MainCharacter.gender == DralaTra.Gender.Female)
                {
                    animationName = "M_F_0000";
                }

                figmaAnim.Play(animationName);
                DralaTra.CharacterSystem.MainCharacter.animation = animationName;
            }
            
            // count bounds NextAnimation. It is set here, or in CreateMock for a new spawn, and
            // stays 0 until one of them runs.
            count = animNameList.Count;
        }

        // spawn needs an AvatarTouchControl component here. A newly created spawn object is given
        // one above.
        var ac = spawn.GetComponent<Rennerio.AvatarTouchControl>();
        ac.SetUpAvatarTouchControl(AvatarCamera);
        ac.SetUpAvatarRotate();

        scrollView.Init();
        HideScrollView(false);
        StartCoroutine(ProcessUI());

        // This starts the state machine in Entry.
        initialState = Dress.Entry;
    }

    IEnumerator ProcessUI()
    {
        string id;

        id = "btn";

        // Thumbnails are loaded one after another under "thumbnail_" plus the item id, with the
        // lowercased id as the first argument. The loading screen is ended only after the last
        // one.
        var purchasedList = StyleManager.GetPurchasedList();

        foreach (var item in purchasedList)
        {
            id = "thumbnail_" + item;
            yield return StartCoroutine(Singleton<DralaTra.LoadAssets>.Instance.DecryptAndLoadAsset(id.ToLower(), id, false, true));
        }

        yield return StartCoroutine(Singleton<LoadingManager>.Instance.EndLoading());

        Debug.Log("ProcessUI Done!");
    }

    IEnumerator CreateMock(GameObject spawn) {
        Debug.Log("creating mock");
        yield return new WaitForSeconds(.5f);
        // GetComponentsInChildren includes spawn's own Transform, so a length of 1 means no figure
        // is under it yet. Random.Range with int bounds returns 0 or 1 here, which picks the
        // gender.
        if (spawn.GetComponentsInChildren<Transform>().Length == 1)
        {
            figma = Singleton<DralaTra.AvatarTools>.Instance.CreateFigma((Gender)UnityEngine.Random.Range(0, 2));

            figmaAnim = figma.transform.GetComponent<Animation>();

            // Animation names are taken for MainCharacter's gender.
            animNameList = new List<string>(DralaTra.StyleManager.GetAssetNames(DralaTra.CharacterSystem.MainCharacter.gender, DralaTra.AvatarCategory.Animation));

            count = animNameList.Count;
        }
    }

    void LocalizeInstructions()
    {
        // instructions must have at least two slots; the first two are replaced by localized
        // pages.
        instructions[0] = DralaTra.StyleManager.GetTexture2DFromIDAndCategory("tutorial_pages_2", ImageCategory.UILocalization);
        instructions[1] = DralaTra.StyleManager.GetTexture2DFromIDAndCategory("tutorial_pages_3", ImageCategory.UILocalization);
    }

#region Entry state
    void Entry_Enter()
    {
        // Category 2 is hair in both light2 and the ShowScrollView mapping.
        category = 2;
        currentState = Dress.Dressing;
    }
#endregion

#region Tutorial state
    /// <summary>
    /// 第一次使用者進入教學畫面時顯示
    /// </summary>
    void Tutorial_Enter()
    {
        Debug.Log("Tutorial entered.");
        Tap();
    }

    void Tutorial_Exit()
    {
    }

    public void Tap()
    {
    }
    #endregion


    void MugShot()
    {
        // Renders only layer 8 from a fixed camera position into a 400x800 ARGB32 texture and then
        // restores the culling mask. It reads the pixels while the render texture is active,
        // restores the previous active texture, and saves the result as the character's thumbnail.
        // The camera keeps the new position afterward.
        int width = 400;
        int height = 800;
        RenderTexture rt = new RenderTexture(width, height, 32);
        AvatarCamera.targetTexture = rt;
        TextureFormat tFormat;
        int mask = AvatarCamera.cullingMask;
        AvatarCamera.cullingMask = 1 << 8;

        tFormat = TextureFormat.ARGB32;
        AvatarCamera.transform.position = new Vector3(0, 1.2f, 2.7f);
        Texture2D tex = new Texture2D(width, height, tFormat, false);
        AvatarCamera.Render();
        AvatarCamera.cullingMask = mask;

        RenderTexture old = RenderTexture.active;
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        AvatarCamera.targetTexture = null;
        RenderTexture.active = old;

        DralaTra.CharacterSystem.MainCharacter.thumbnail = tex;
        DralaTra.CharacterSystem.Save();

        Destroy(rt);
    }

    public void GoToMenu() {
        Singleton<AvatarTools>.Instance.ResetPrePressButtonName();
        // LoadScene completes on a later frame, so Destroy(spawn) still runs in this scene.
        SceneManager.LoadScene("Menu");
        Destroy(spawn);
    }

    public void GoToExport() {
    }

    public void GoToStyle()
    {
        SceneManager.LoadScene("Style");
    }

    public void GoToIAP()
    {
        SceneManager.LoadScene("IAP");
    }

    public void ButtonUp()
    {
    }

    public void GoToScene(string sceneName) {
        SceneManager.LoadScene(sceneName);
    }

    bool isOn = false;
    public void SwitchShareButton() {
        // The new state comes from the share set's own activeSelf, so the toggle stays correct
        // even when other methods show or hide the set.
        isOn = !shareButtonSet.activeSelf;
        if (isOn)
            shareButtonSet.SetActive(true);
        else
            shareButtonSet.SetActive(false);
    }

    /// <summary>
    /// Selects the avatar category.
    /// </summary>
    public void SelectAvatarCategory(int category)
    {
        // The previous highlight goes off before the new one is lit; a preCategory of -1 means
        // none has been lit yet.
        if (preCategory > -1)
            LightOff(preCategory);

        StartCoroutine(ShowScrollView(category));
        LightOn(category);
        preCategory = category;
    }

    public void TurnOnAvatarCategoryToolbar()
    {
        saveButton.SetActive(true);
        m_CloseFilmButton.SetActive(true);
        shareButtonSet.SetActive(false);
        backButton.SetActive(false);
        toolbar.gameObject.SetActive(true);
        // The toolbar opens on category 2, hair.
        SelectAvatarCategory(2);
        avatarCategoryButton.SetActive(false);
    }

    public void ItemSelected(GameObject o)
    {
        // The clicked object's Text content is the item id.
        string id = o.GetComponent<Text>().text;
        AvatarCategory category = DralaTra.StyleManager.GetAvatarCategoryFromID(id);
        // Animation, expression and skin colour apply at once. Any other category loads the item
        // behind the loading screen.
        switch (category)
        {
            case DralaTra.AvatarCategory.Animation:
                Singleton<AvatarTools>.Instance.PlayAnimation(id);
                break;
            case DralaTra.AvatarCategory.Expression:
                DralaTra.AvatarTools.SetFacialExpression(id);
                break;
            case DralaTra.AvatarCategory.SkinColor:
                DralaTra.AvatarTools.SetSkinColor(id);
                break;
            default :
                StartCoroutine(ChangeItemAndLoading(id));
                break;
        }
    }

    IEnumerator ChangeItemAndLoading(string id)
    {
        yield return StartCoroutine(Singleton<LoadingManager>.Instance.StartLoading());
        yield return StartCoroutine(Singleton<AvatarTools>.Instance.ChangeItemByID(id));
        yield return StartCoroutine(Singleton<LoadingManager>.Instance.EndLoading());
    }

    /// <summary>
    /// restore all avatar's member from CharacterSystem.originalCharacter, mainly for cancel changing
    /// </summary>
    IEnumerator RestoreAllAvatars()
    {
        // Nothing is restored when no original character was kept. Otherwise a copy of it supplies
        // hair, body, expression and animation, in that order, with loading shown around the two
        // item loads.
        if (CharacterSystem.OriginalCharacter == null) yield break;

        yield return Singleton<LoadingManager>.Instance.StartLoading();

        var tempCharacter = CharacterSystem.OriginalCharacter.GetCopy();

        yield return StartCoroutine(Singleton<DralaTra.AvatarTools>.Instance.ChangeItemByID(tempCharacter.hair));
        yield return StartCoroutine(Singleton<DralaTra.AvatarTools>.Instance.ChangeItemByID(tempCharacter.body));

        DralaTra.AvatarTools.SetFacialExpression(tempCharacter.FacialExpression);
        figmaAnim.Play(tempCharacter.animation);

        yield return StartCoroutine(Singleton<LoadingManager>.Instance.EndLoading());
    }

    public void HideScrollView(bool restoreAvatars)
    {
        shareButtonSet.SetActive(true);
        backButton.SetActive(true);
        saveButton.SetActive(false);
        toolbar.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(false);
        m_CloseFilmButton.SetActive(false);
        // preCategory keeps its value, so the same highlight may be switched off again later with
        // no effect.
        if (preCategory > -1)
            LightOff(preCategory);

        // Passing true reverts the avatar to CharacterSystem.OriginalCharacter; false keeps the
        // current changes.
        if (restoreAvatars)
            StartCoroutine(RestoreAllAvatars());
        avatarCategoryButton.SetActive(true);
    }

    IEnumerator ShowScrollView(int c)
    {
        AvatarCategory suitAvatarCategory = AvatarCategory.Suit;
        
        var favoriteSuitPackList = StyleManager.GetFavoriteSuitPackList();

        // The suit slot shows the favourite-suit list when the current style is one of the
        // favourite suit packs.
        if (favoriteSuitPackList.Contains(StyleManager.CurrentStyle))
            suitAvatarCategory = AvatarCategory.FavoriteSuit;

        // Index c follows light2's order; for example, c 4 gives the suit category and c 5 gives
        // Acc.
        AvatarCategory[] mapping = { AvatarCategory.Animation, AvatarCategory.Expression, AvatarCategory.Hair, AvatarCategory.Favorite, suitAvatarCategory, AvatarCategory.Acc };

        var array = StyleManager.GetAssetNames(CharacterSystem.MainCharacter.gender, mapping[c]);

        Debug.Log("assetNames.Length: " + array.Length);

        scrollView.SetData(array);
        // After new data is set, the list stays hidden for half a second and is then shown
        // together with the close button.
        scrollView.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        scrollView.gameObject.SetActive(true);
        m_CloseFilmButton.SetActive(true);
    }

    private void LightOn(int i)
    {
        light2[i].gameObject.SetActive(true);
    }

    private void LightOff(int i)
    {
        light2[i].gameObject.SetActive(false);
    }

    private void OnAlertFinish(string clickedButton)
    {
        Debug.Log("Alert confirmed. clickedButton: " + clickedButton);
        // OK does nothing beyond the log above, and cancel and retry only log.
        if (clickedButton == Message.OK)
        {
        }
        else if (clickedButton == Message.CANCEL)
        {
            Debug.Log("Click Cancel!");
        }
        else if (clickedButton == Message.RETRY)
        {
            Debug.Log("Click Retry!");
        }
    }

    private void OnAlertCancel()
    {
        Debug.Log("Alert canceled.");
    }

    public void NextAnimation(int next)
    {
        // Adding count before the modulo keeps the index non-negative for next = -1. Example with
        // count 5: (0 - 1 + 5) % 5 = 4. A count of 0 (no figure yet, or no animations) has nothing
        // to step through.
        if (count == 0)
            return;
        animationIndex = (animationIndex + next + count) % count;
        StartCoroutine(UpdateFigmaAnimationArrayAndPlayByIndex());
    }

    IEnumerator UpdateFigmaAnimationArrayAndPlayByIndex()
    {
        // animationIndex must be below animNameList.Count, which NextAnimation keeps it.
        var id = animNameList[animationIndex];

        yield return StartCoroutine(UpdateFigmaAnimationArrayAndPlayById(id));
    }


    IEnumerator UpdateFigmaAnimationArrayAndPlayById(string id)
    {
        // A clip under Resources/AnimationClip is used first. Otherwise the asset is decrypted and
        // loaded while the loading screen shows.
        var ac = Resources.Load("AnimationClip/" + id) as AnimationClip;

        if (ac == null)
        {
            yield return StartCoroutine(Singleton<LoadingManager>.Instance.StartLoading());
            yield return StartCoroutine(Singleton<DralaTra.LoadAssets>.Instance.DecryptAndLoadAsset(id.ToLower(), id, false, true));

            ac = Singleton<DralaTra.LoadAssets>.Instance.GetDecryptedAsset() as AnimationClip;
        }

        Debug.Log(ac);

        // When no clip is found, the index goes back to 0 and nothing plays.
        if (ac == null)
        {
            animationIndex = 0;
        }
        else
        {
            // The clip is added under its own name but played by id, so the clip name must equal
            // the id for Play to find it. Playing and saving the name happen only while
            // animationIndex is inside the list.
            figmaAnim.AddClip(ac, ac.name);

            if (animNameList.Count > animationIndex)
            {
                Debug.Log(id);
                figmaAnim.Play(id);
                DralaTra.CharacterSystem.MainCharacter.animation = id;
            }
        }
        
        // EndLoading runs on every path, including when the clip came from Resources without
        // StartLoading.
        yield return StartCoroutine(Singleton<LoadingManager>.Instance.EndLoading());
    }

    public void UpdateCurrentStyleImage(Sprite sprite) {
        m_StyleButton.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
    }

    IEnumerator DoChangeOut(UTweenPosition[] p_nowpage, Vector3 p_from, Vector3 p_to, string sceneName)
    {
        navigationBar.SetActive(false);
        controls.SetActive(false);

        UTweenPosition[] _pos = p_nowpage;
        // Element 1 of the page's tweens is the one moved from p_from to p_to, so the array needs
        // at least two entries.
        _pos[1].Form = p_from;
        _pos[1].To = p_to;
        _pos[1].ReSetToStart();
        _pos[1].enabled = true;
        Debug.Log(_pos[1].Duration);
        // With a Duration of 1 second, the mug shot is taken at 0.5 seconds and the scene loads at
        // 1.5 seconds.
        float seconds = _pos[1].Duration / 2;
        yield return new WaitForSeconds(seconds);
        MugShot();
        yield return new WaitForSeconds(seconds * 2);
        SceneManager.LoadScene(sceneName);
    }

    private void Update()
    {
        // On Android, the back key arrives as Escape and returns to the menu.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            GoToMenu();
        }
    }

    /// <summary>
    /// for save from shot
    /// </summary>
    public void SaveCharacter()
    {
        // The save runs as a coroutine while the list closes at once, keeping the current avatar
        // instead of restoring it.
        StartCoroutine(Singleton<CharacterManager>.Instance.SaveCharacter());
        HideScrollView(false);
    }
    
}
