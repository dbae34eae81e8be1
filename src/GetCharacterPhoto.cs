/*
 * Captures the main character as an image. The camera tagged ModelCamera is rendered once into a
 * temporary RenderTexture and read back into a Texture2D, which is saved as a PNG with a
 * timestamped, counted name. Both the path and the texture are returned. SavePng puts that texture
 * on the main character's button and stores the path as its icon file, while LoadPNG and
 * LoadSprite read a saved file back. Every member is static and relies on Awake having found the
 * camera and its size first.
 */
using UnityEngine;
using UnityEngine.UI;
using BrileRa;
using System.IO;

public class GetCharacterPhoto : MonoBehaviour
{
    public static string m_CharacterName = "Character";
    //截圖用的RenderTexture
    public static RenderTexture m_RendererTexture;
    //截圖用的攝影機
    public static GameObject m_ModelCamera;
    public static Camera m_ModelCameraComponent;
    /// <summary>
    /// Incremented before each save, so the first file gets 1. It restarts at 0 on each launch.
    /// </summary>
    public static int m_namenumber;
    //截圖像素
    public static int ScreenShotWidth;
    public static int ScreenShotHeight;
    /// <summary>
    /// Indices into the array that DoGetCharacterPhoto returns, of length Data_Max. The Data_Sprite
    /// slot holds a Texture2D, not a Sprite.
    /// </summary>
    public const int Data_File = 0;
    public const int Data_Sprite = 1;
    public const int Data_Max = 2;

    //抓取截圖用的攝影機
    void Awake()
    {
        //取得截圖用攝影機
        m_ModelCamera = GameObject.FindGameObjectWithTag("ModelCamera");
        m_ModelCameraComponent = m_ModelCamera.GetComponent<Camera>();
        // The capture size is read once here, so later changes to the camera's pixel size are not
        // picked up.
        ScreenShotWidth = m_ModelCameraComponent.pixelWidth;
        ScreenShotHeight = m_ModelCameraComponent.pixelHeight;
    }

    /// <summary>
    /// 角色截圖，分解成兩個參數的方法
    /// </summary>
    /// <returns></returns>
    public static object[] DoGetCharacterPhoto()
    {
        //開啟拍照攝影機
        m_ModelCamera.SetActive(true);
        m_ModelCameraComponent.gameObject.SetActive(true);
        //建立RenderTexture
        m_RendererTexture = new RenderTexture(ScreenShotWidth, ScreenShotHeight, 16);
        //設置攝影機影像輸出格式
        m_ModelCameraComponent.targetTexture = m_RendererTexture;
        // Renders a single frame on demand into the target texture.
        m_ModelCameraComponent.Render();
        //取得目前Render影像
        RenderTexture.active = m_RendererTexture;
        Texture2D screenImage = new Texture2D(ScreenShotWidth, ScreenShotHeight);

        // ReadPixels copies from the RenderTexture made active just above.
        screenImage.ReadPixels(new Rect(0, 0, ScreenShotWidth, ScreenShotHeight), 0, 0);
        // Apply uploads the read pixels so the texture displays when assigned.
        screenImage.Apply();

        //清空Render影像，回復原本Render狀態
        RenderTexture.active = null;

        //刪除RenderTexture暫存影像
        Destroy(m_RendererTexture);
        m_ModelCameraComponent.targetTexture = null;
        m_ModelCameraComponent.gameObject.SetActive(false);
        m_ModelCamera.SetActive(false);

        // The file is written only after the camera has been switched off again.
        string filename = DoSavePhoto(screenImage);

        object[] re = new object[Data_Max];
        re[Data_File] = filename;
        re[Data_Sprite] = screenImage;
        return re;
    }

    /// <summary>
    /// 儲存照片
    /// </summary>
    public static string DoSavePhoto(Texture2D p_texture)
    {
        //Texture轉byte[]檔案
        byte[] _bytes = p_texture.EncodeToPNG();
        //存檔

        m_namenumber++;
        string date = System.DateTime.Now.ToString("yyyyMMdd-HHmmss-");
        // The file name joins m_CharacterName, a yyyyMMdd-HHmmss- stamp, the counter and .png, for
        // example Character, then the stamp, then 3.png.
        string savePath = TextIO.SaveFolder() + m_CharacterName + date + m_namenumber + ".png";
        string folder = TextIO.haveFolder(savePath);
        // A folder is created only when TextIO.haveFolder returns one.
        if (folder != null)
        {
            TextIO.CreateFolder(folder);
        }
        // File.WriteAllBytes replaces any file already at this path.
        File.WriteAllBytes(savePath, _bytes);
        return savePath;
    }

    /// <summary>
    /// view
    /// </summary>
    public static bool SavePng()
    {
        Character _thisChar = CharacterSystem.MainCharacter;
        object[] re = DoGetCharacterPhoto();
        Texture2D _photo = (Texture2D)re[Data_Sprite];
        string _path = (string)re[Data_File];
        // CharacterSystem.MainCharacter must already have a charButton with a RawImage, otherwise
        // this throws rather than returning false.
        RawImage _rawImage = _thisChar.charButton.GetComponent<RawImage>();
        _rawImage.texture = _photo;
        print("icon:" + _path);
        _thisChar.iconfile = _path;//儲存成主角的路徑
        print("mainChar:" + _thisChar.iconfile);
        return true;
    }

    /// <summary>
    /// 讀texture
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static Texture2D LoadPNG(string filePath)
    {
        Texture2D tex = null;
        if (File.Exists(filePath))
        {
            byte[] Load_png;
            Load_png = File.ReadAllBytes(filePath);
            // The 2×2 size is a placeholder, since LoadImage resizes the texture to the image. A
            // missing file returns null.
            tex = new Texture2D(2, 2);
            tex.LoadImage(Load_png);
        }
        return tex;
    }

    /// <summary>
    /// 轉成Sprite
    /// </summary>
    public static Sprite Texture2DtoSprite(Texture2D p_from)
    {
        // A null texture, such as LoadPNG's result for a missing file, passes through as a null
        // Sprite.
        if (p_from == null) return null;
        // The rect spans the whole texture from its bottom-left corner, and the pivot sits at that
        // corner.
        return Sprite.Create(p_from, new Rect(0, 0, p_from.width, p_from.height), new Vector2(0, 0));
    }

    /// <summary>
    /// 讀檔轉Sprite
    /// </summary>
    public static Sprite LoadSprite(string p_file)
    {
        return Texture2DtoSprite(LoadPNG(p_file));
    }

}
