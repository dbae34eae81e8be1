/*
 * Records a GIF for five seconds on start, then swaps the processing canvas for the share canvas
 * and offers download, share and scene-change actions. The "Spawn" object found at start is hidden
 * once saving finishes and is shown again in OnDisable. Download copies the file named by
 * gifElement into the screenshots folder and registers it with the media store. Sharing needs a
 * positive connection status; otherwise a confirm dialog is shown that names OKReceived on "Main
 * Camera" for its reply.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

using AppAdvisory.VSGIF;

public class GIFController : MonoBehaviour
{

    public GIFElement gifElement;

    public Camera avatarCamera;
    public Canvas processing;
    public Canvas share;

    //Avatar will be destory, so it can't receive clearSpawn from Title
    private GameObject spawn;

    void OnDisable()
    {
        if (spawn != null)
        {
            spawn.gameObject.SetActive(true);
        }
    }

    IEnumerator Start()
    {
        spawn = GameObject.Find("Spawn");
        Record.DORec();
        // Start is a coroutine, so SaveGIF runs five seconds after recording begins without
        // blocking any frame.
        yield return new WaitForSeconds(5f);
        SaveGIF();
    }

    void SaveGIF()
    {
        Record.DORec();
        Record.DOSave();
        processing.gameObject.SetActive(false);
        share.gameObject.SetActive(true);

        spawn.gameObject.SetActive(false);
    }

    public void DownloadGIF()
    {
        string source_file = gifElement.GetGifPath();
        string destination_name = gifElement.GetGifName();
        string destination_path = System.IO.Path.Combine(Android.Util.GetScreenshotsPath(), destination_name);
        // A second download of the same GIF overwrites its earlier copy in the screenshots folder.
        System.IO.File.Copy(source_file, destination_path, true);
        Android.Util.UpdateMediaStore(destination_path);
        Android.Util.ShowLongToast("Check file at " + destination_path);
    }

    public void ShareGIF()
    {
        int _isConnect = InternetReachability.ConnectStatus();
        Debug.Log("ConnectStatus : " + _isConnect);
        // Any status above zero counts as connected; zero or below shows the alert instead of
        // sharing.
        if(_isConnect > 0)
        {
            string _pathFile =  gifElement.GetGifPath();

            Android.Util.Share(_pathFile, Android.Util.TYPE_IMAGE_ALL, 
                                  	"Share to...",
                                    "from SnapStudio");
        }
        else
        {
            // The last two arguments name the object and the method for the reply, which match
            // OKReceived below.
            Android.Util.ShowConfirmDialog(Message.ALERT,
                                               Message.OLINE_CHECK,
                                               Message.OK,
                                               "Main Camera", "OKReceived");
        }

    }

    public void OKReceived()
    {
      Debug.Log("OKReceived");
    }
          

    public void GoToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
