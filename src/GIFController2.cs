/*
 * Captures a 512x512 GIF from its own camera with the Moments Recorder, then previews it and
 * offers share and download. Awake routes the camera into a square render texture, configures the
 * recorder at 20 fps for 3 seconds, hooks the save callbacks and hides the preview UI, which it
 * finds by name. Start waits 0.2 s, records for the duration and stops. The recorder then reports
 * save progress, and finally OnFileSaved hides the avatar, reveals the buttons and loops the
 * frames in the preview. GoBack, which Escape also triggers, restores the avatar and returns to
 * the Dress scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Moments;
using Moments.Encoder;

[RequireComponent(typeof(Recorder))]
[AddComponentMenu("")]
public class GIFController2 : MonoBehaviour
{
    private Recorder recorder;
    private Text progress;
    private RawImage preview;
    private GameObject previewBackdrop;
    private GameObject shareButton;
    private GameObject downloadButton;
    private GameObject spinner;
    string path = string.Empty;
    int width = 512;
    int height = 512;
    int fps = 20;
    int duration = 3;
    int quality = 100;
    float startTime;
    private GameObject avatar;
    private Texture2D dest;

    void Awake()
    {
        // The camera renders into a square texture with aspect 1, so the captured frames match the
        // 512x512 size given to the preview RawImage below.
        RenderTexture rt = CreateRenderTexture(width, height);
        Camera cam = GetComponent<Camera>();
        cam.targetTexture = rt;
        cam.aspect = 1;

        recorder = GetComponent<Recorder>();
        recorder.Setup(false, width, height, fps, (float)duration, 0, quality);
        recorder.OnFileSaveProgress = OnFileSaveProgress;
        recorder.OnFileSaved = OnFileSaved;

        preview = GameObject.Find("Preview").GetComponent<RawImage>();
        preview.enabled = false;
        shareButton = GameObject.Find("ShareButton");
        shareButton.SetActive(false);
        downloadButton = GameObject.Find("DownloadButton");
        downloadButton.SetActive(false);
        spinner = GameObject.Find("Spinner");
        previewBackdrop = GameObject.Find("Backdrop");
        previewBackdrop.SetActive(false);
        RectTransform rect = preview.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);


        progress = GameObject.Find("Progress").GetComponent<Text>();
    }

    IEnumerator Start()
    {
        // Recording starts 0.2 s after Start. startTime uses real time, so the "Done" message
        // measures recording plus saving regardless of timeScale.
        yield return new WaitForSeconds(0.2f);
        UpdateProgress();
        startTime = Time.realtimeSinceStartup;
        recorder.StartRecording();
        yield return new WaitForSeconds(duration);
        // After stopping, the label shows whatever state the recorder now reports; the switch
        // leaves the text unchanged for any state it does not list.
        recorder.StopRecording();
        UpdateProgress();
    }

    private void UpdateProgress(int numProcessedFrame = 0)
    {
        switch (recorder.State)
        {
            case RecorderState.Ready:
                progress.text = "Ready";
                break;
            case RecorderState.Recording:
                progress.text = "Recording...";
                break;
            case RecorderState.FileSaving:
                // The total frame count is fps*duration = 60, so after 30 processed frames the
                // text reads "Processing... 50 %".
                float percent = (float)numProcessedFrame / (float)(fps * duration) * 100;
                progress.text = "Processing... " + Mathf.RoundToInt(percent).ToString() + " %";
                break;
        }
    }

    /// <summary>
    /// Save-progress callback; count feeds the percentage in UpdateProgress.
    /// </summary>
    void OnFileSaveProgress(int id, int count)
    {
        UpdateProgress(count);
    }

    /// <summary>
    /// Runs once the file is written. The path is kept for Share and Download, the avatar found by
    /// tag is hidden behind the preview, and playback uses the frames in memory rather than the
    /// file.
    /// </summary>
    void OnFileSaved(int id, string filepath, List<GifFrame> frames)
    {
        path = filepath;
        avatar = GameObject.FindWithTag("Avatar");
        if (avatar != null)
        {
            avatar.SetActive(false);
        }
        shareButton.SetActive(true);
        downloadButton.SetActive(true);
        spinner.SetActive(false);
        previewBackdrop.SetActive(true);
        progress.text = "Done! Took " +  (Time.realtimeSinceStartup - startTime) + "s";
        preview.enabled = true;
        StartCoroutine(PlayGif(frames));
    }

    void OnDestroy()
    {
        // The preview texture is HideAndDontSave, so a scene change does not release it.
        Destroy(dest);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            GoBack();
    }

    /// <summary>
    /// Restores the avatar hidden in OnFileSaved before loading Dress; avatar is still null if no
    /// file was saved, so nothing is shown in that case.
    /// </summary>
    public void GoBack()
    {
        preview.enabled = false;
        previewBackdrop.SetActive(false);
        if (avatar != null)
        {
            avatar.SetActive(true);
        }

        SceneManager.LoadScene("Dress");
    }

    /// <summary>
    /// Both answers to the shortcut prompt end in DoShare, and the positive answer also adds the
    /// shortcut first; the strings name the callback methods below.
    /// </summary>
    public void Share()
    {
        if (Android.Util.ShortcutAdded())
        {
            DoShare();
        }
        else
        {
            Android.Util.AskForShortcut("Gif Camera", "CreateShortcutPositive", "CreateShortcutNegative");
        }
    }

    public void CreateShortcutPositive()
    {
        Android.Util.AddShortcut(Application.productName);
        DoShare();
    }

    public void CreateShortcutNegative()
    {
        DoShare();
    }

    void DoShare()
    {
        Android.Util.Share(path, Android.Util.TYPE_IMAGE_ALL,
                            "Share to...", string.Empty);
    }

    /// <summary>
    /// The copy keeps the recorded file's name, so downloading the same GIF again finds the
    /// existing copy and only shows a toast instead of overwriting it.
    /// </summary>
    public void Download()
    {
        string destination_path = System.IO.Path.Combine(Android.Util.GetScreenshotsPath(), System.IO.Path.GetFileName(path));
        //If file already exists
        if (System.IO.File.Exists(destination_path))
        {
            Android.Util.ShowLongToast("File already saved!");
        }
        //Else download to gallery
        else
        {
            System.IO.File.Copy(path, destination_path);
            Android.Util.UpdateMediaStore(destination_path);
            Android.Util.ShowLongToast("Check file at " + destination_path);
        }
    }

    /// <summary>
    /// Loops the frames in the preview at the recording fps. The index comes from elapsed game
    /// time: for example, 0.42 s at 20 fps gives frame 8. Once the index passes the last frame, the
    /// clock restarts at frame 0. The loop runs until the coroutine's owner is destroyed.
    /// </summary>
    IEnumerator PlayGif(List<GifFrame> frames)
    {
        if (frames.Count <= 0) yield break;

        float startTime = Time.time;
        int index = 0;

        // The texture is sized from the first frame and reused for every frame; it is stored in
        // dest so that OnDestroy can free it.
        dest = CreateTexture2D(frames[0].Width, frames[0].Height);
        preview.texture = dest;

        Debug.Log("start playing");

        while (true)
        {
            index = (int)((Time.time - startTime) * fps);
            if (index >= frames.Count)
            {
                startTime = Time.time;
                index = 0;
            }

            dest.SetPixels32(frames[index].Data);
            dest.Apply();
            yield return null;
        }
    }

    private static RenderTexture CreateRenderTexture(int width, int height)
    {
        // Depth 0 gives the camera target no depth buffer; point filtering and clamping keep
        // captured pixels unsmoothed.
        RenderTexture rt = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
        rt.wrapMode = TextureWrapMode.Clamp;
        rt.filterMode = FilterMode.Point;
        rt.anisoLevel = 0;
        return rt;
    }

    private static Texture2D CreateTexture2D(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.hideFlags = HideFlags.HideAndDontSave;
        texture.wrapMode = TextureWrapMode.Clamp;
        texture.filterMode = FilterMode.Point;
        texture.anisoLevel = 0;
        return texture;
    }
}
