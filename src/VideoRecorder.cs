using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Android;
using Rennerio;
using System.IO;


public class VideoRecorder : MonoBehaviour
{
    public GameObject shareButton;
    public Camera recordingCamera;
    public Image recordingButton;
    public Sprite startRecording;
    public Sprite stopRecording;
    public Text Record_timer;
    private int time_Counter;

    private ScreenRecorder recorder;
    private bool isRecording;
    private string filename = "/sdcard/DCIM/recording.mp4";

    // Use this for initialization
    void Start()
    {
        recorder = recordingCamera.GetComponent<ScreenRecorder>();
    }

    public void ToggleRecording()
    {
        if (isRecording)
        {
            recorder.StopRecording();
            // Make the new video visible in gallery
            Util.UpdateMediaStore(filename);
            Util.ShowLongToast("Check file at " + filename);
            shareButton.SetActive(true);
        }
        else
        {
            // Capture the MP4
            string path = Util.GetScreenshotsPath();
            string file = Camera_SDK_Manager.FileStemp() + ".mp4";
            filename = Path.Combine(path, file);
            recorder.StartRecording(filename, 1080, 1920, 30, 3000);
        }

        // The flip comes after the start or stop call.
        isRecording = !isRecording;

        if (isRecording)
        {
            recordingButton.sprite = stopRecording;
            StartCoroutine(Timer_Counting());
            Record_timer.gameObject.SetActive(true);
        }
        else
        {
            recordingButton.sprite = startRecording;
            StopAllCoroutines();
            // Reset here so the next recording's timer starts from zero.
            time_Counter = 0;
            Record_timer.text = "00:00";
            Record_timer.gameObject.SetActive(false);
        }
    }

    public void ShareVideo()
    {
        if (Util.ShortcutAdded())
        {
            DoShare();
        }
        else
        {
            // The last two arguments are this class's method names as strings, so renaming those
            // methods breaks the callback.
            Util.AskForShortcut("VideoRecorder", "CreateShortcutPositive", "CreateShortcutNegative");
        }
    }

    private void DoShare()
    {
        Util.Share(filename, Util.TYPE_VIDEO_MP4, "Share to...", string.Empty);
    }

    public void CreateShortcutPositive()
    {
        Util.AddShortcut(Application.productName);
        DoShare();
    }

    /// <summary>
    /// Declining the shortcut still shares the video.
    /// </summary>
    public void CreateShortcutNegative()
    {
        DoShare();
    }

    public void OKReceived()
    {
        Debug.Log("OKReceived");
    }

    private IEnumerator Timer_Counting()
    {
        while (isRecording)
        {
            yield return new WaitForSeconds(1);
            time_Counter += 1;
            // Minutes are not capped at 59, so 75 seconds shows "01:15" and 3600 seconds shows
            // "60:00".
            Record_timer.text = string.Format("{0}:{1}", (time_Counter / 60).ToString("D2"), (time_Counter % 60).ToString("D2"));
        }       
    }

#region Status management
    void OnEnable()
    {
    }

    void OnDisable()
    {
        CheckRecordingStatus();
    }

    /// <summary>
    /// Runs on both pause and resume, but only acts while recording.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        CheckRecordingStatus();
    }

    /// <summary>
    /// If the user manages to leave the app or lock the screen in the middle of recording, stop recoriding so we don't
    /// end up with long, broken video files.
    /// </summary>
    private void CheckRecordingStatus()
    {
        if (isRecording)
        {
            // Clearing the flag first makes repeated OnDisable or pause calls do nothing.
            isRecording = !isRecording;
            recordingButton.sprite = startRecording;
            StopAllCoroutines();
            time_Counter = 0;
            Record_timer.text = "00:00";
            Record_timer.gameObject.SetActive(false);
            recorder.StopRecording();
            // Make the new video visible in gallery
            Util.UpdateMediaStore(filename);
            Util.ShowLongToast("Check file at " + filename);
        }
    }

#endregion
}
