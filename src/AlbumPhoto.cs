/*
 * Shows a photo twice, as a UI RawImage sized to cover a reference canvas and as a SpriteRenderer
 * scaled to match, so a separate capture camera can render it. Start shows the texture already on
 * the background object and hides the capture rig after three seconds. SavePhoto turns the rig on
 * for one capture and writes a PNG. Photos picked from the album come back by name to ChosePhoto
 * or LoadPhotoFailed and go through LoadPhoto.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class AlbumPhoto : MonoBehaviour
{

    public RawImage UI_Background;
    public SpriteRenderer cmr_Background;
    public Camera shot_cmr;
    public Camera main_cmr;

    public string imagePath;
    public string ShotPath;

    public Sprite BG_img;

    private float ratio;
    private Vector2 UI_size;

    void Start() {
        Debug.Log(this.gameObject.name);
        shot_cmr = GameObject.Find("ModelCamera").GetComponent<Camera>();       
        main_cmr = Camera.main;       
        ratio = (float)Screen.width / Screen.height;
        // Height stays 1136 and width follows the screen aspect in integer arithmetic, so a
        // 1080x1920 screen gives 1136*1080/1920 = 639.
        UI_size = new Vector2(1136 * Screen.width / Screen.height, 1136);       
        shot_cmr.gameObject.SetActive(true);
        // The SpriteRenderer's GameObject must also carry a RawImage whose main texture is a
        // Texture2D.
        Texture2D objTexture = (Texture2D)cmr_Background.gameObject.GetComponent<RawImage>().mainTexture;
        LoadPhoto(objTexture);
        imagePath = string.Empty;

        StartCoroutine(close_cmr());
    }

    IEnumerator close_cmr() {
        yield return new WaitForSeconds(3);
        shot_cmr.gameObject.SetActive(false);
        cmr_Background.gameObject.SetActive(false);
    }

    void Update ()
    {
    }

    public void shot_photo() {
        StartCoroutine(SavePhoto("DralaTra_"+DateTime.Now.ToString("yyyy_MM_dd hh mm ss")));
    }

    /// <summary>
    /// The capture camera renders into a screen-sized render texture. Its pixels are read while
    /// that texture is active, and the texture is cleared and destroyed before the PNG is written.
    /// </summary>
    IEnumerator SavePhoto(string in_name)
    {


        main_cmr.enabled = false;
        shot_cmr.gameObject.SetActive(true);
        cmr_Background.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        shot_cmr.targetTexture = rt;
        shot_cmr.Render();
        RenderTexture.active = rt;
        Texture2D shot = new Texture2D(Screen.width, Screen.height);
        shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        shot_cmr.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        ShotPath = TextIO.SaveFolder() + in_name + ".png";
        System.IO.File.WriteAllBytes(ShotPath, shot.EncodeToPNG());
        main_cmr.enabled = true;
        shot_cmr.gameObject.SetActive(false);
        cmr_Background.gameObject.SetActive(false);
    }

    public void get_photo()
    {
        // The object name and both strings match this component's method names, so renaming either
        // one breaks the callback.
        Android.Galvorio.StartAlbum(gameObject.name, "ChosePhoto", "LoadPhotoFailed");
    }

    public void ChosePhoto(string in_Path) {
        imagePath = in_Path;
        StartCoroutine(FaceTexture.LoadTextureFromFilePath("file://" + in_Path, LoadPhoto, LoadPhotoFailed));
    }

    public void CancelChose() {
    }

    public void LoadPhoto(Texture2D in_tex)
    {
        Vector2 img_size= new Vector2(in_tex.width, in_tex.height);
        float img_scale = img_size.x / img_size.y;
        Rect p_rect = new Rect(0, 0, img_size.x, img_size.y);

        BG_img = Sprite.Create(in_tex, p_rect, new Vector2(0.5f, 0.5f));
        UI_Background.texture = BG_img.texture;
        cmr_Background.sprite = BG_img;

        // Cover fit: the side that would fall short matches UI_size and the other side overflows.
        // On a 1080x1920 screen (ratio 0.5625), a 1000x500 photo gets 2272x1136 and a 500x1000
        // photo gets 639x1278.
        if (img_scale > ratio) {
            UI_Background.rectTransform.sizeDelta = new Vector2(UI_size.y * img_scale, UI_size.y);
        } else {            
            UI_Background.rectTransform.sizeDelta = new Vector2(UI_size.x, UI_size.x / img_scale);
        }

        Vector2 cmrsize;
        // The scale on each axis is 14.084506 divided by the photo's pixels on that axis, times
        // the UI size. Both axes come out equal because the UI keeps the photo's aspect.
        cmrsize.y = (((14.084506f) / img_size.y) * UI_Background.rectTransform.sizeDelta.y);
        cmrsize.x = (((14.084506f) / img_size.x) * UI_Background.rectTransform.sizeDelta.x);

        cmr_Background.sprite = BG_img;
        cmr_Background.transform.localScale = new Vector3(cmrsize.x, cmrsize.y , 1f);

    }

    /// <summary>
    /// 判斷與螢幕比較
    /// </summary>
    /// <returns>
    /// 0:一樣
    /// 1:高比較大
    /// 2:寬比較大
    /// </returns>
    public int ScaleJudgment(float p_height,float p_width) {
        // Both sides at or above the screen size, or both below it, give 0. Only the height below
        // gives 1, and only the width below gives 2.
        int Judgment = 0;

        if (p_height >= Screen.height && p_width >= Screen.width)
        {
            Judgment = 0;
            return Judgment;
        }
        else if (p_height < Screen.height && p_width < Screen.width) {
            Judgment = 0;
            return Judgment;
        }
        else if(p_height < Screen.height)
        {
            Judgment = 1;
            return Judgment;
        }
        else if (p_width < Screen.width) {
            Judgment = 2;
            return Judgment;
        }

        return Judgment;
    }

    public void LoadPhotoFailed(string error)
    {
        Debug.Log("LoadPhotoFailed: " + error);
    }


}
