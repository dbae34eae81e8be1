/*
 * Shows a live webcam feed on one renderer and copies a frame from it into a texture shown on
 * another. OpenCamera starts the device at m_WebCamId, and ChangeCamera swaps devices and mirrors
 * the screen. GetTextureSwitch arms a capture that OnPostRender carries out at the end of the
 * frame.
 */
using UnityEngine;
using System.Collections;

public class CameraOpen : MonoBehaviour {
    public Texture2D m_View;
    public GameObject m_CameraView;
    public GameObject m_PhotoView;
    /// <summary>
    /// Index into WebCamTexture.devices, starting at 0.
    /// </summary>
    private int m_WebCamId;
    private WebCamTexture m_NowCamera;
    /// <summary>
    /// Set by GetTextureSwitch and cleared once a frame has been copied.
    /// </summary>
    private bool PhotographSwitch;

    public void OpenCamera()
    {
        WebCamDevice[] devices = WebCamTexture.devices;
        if (devices.Length == 0) { return; }

        m_NowCamera = new WebCamTexture(devices[m_WebCamId].name);
        m_CameraView.GetComponent<Renderer>().material.mainTexture = m_NowCamera;
        m_NowCamera.Play();
    }

    public void ChangeCamera()
    {
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        // At least two objects tagged Target are needed, since the mirror setting goes to
        // screens[1].
        GameObject[] screens = GameObject.FindGameObjectsWithTag("Target");
        WebCamDevice[] devices = WebCamTexture.devices;

        m_NowCamera.Stop();
        m_WebCamId += 1;
        // Cycles between at most two devices; with one camera it stays at 0.
        if (m_WebCamId >= 2 || m_WebCamId >= devices.Length) { m_WebCamId = 0; }
        m_NowCamera = new WebCamTexture(devices[m_WebCamId].name);
        m_CameraView.GetComponent<Renderer>().material.mainTexture = m_NowCamera;
        if (m_WebCamId == 0)
        {
            camera.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            // The -64 flips the screen horizontally for camera 0; screens[1] depends on tag search
            // order.
            screens[1].transform.localScale = new Vector3(-64, 1, -48);
        }
        else {
            camera.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            screens[1].transform.localScale = new Vector3(64, 1, -48);
        }
        m_NowCamera.Play();
    }

    /// <summary>
    /// Unity calls this only when the script sits on a Camera's object.
    /// </summary>
    void OnPostRender()
    {
        if (PhotographSwitch) 
        StartCoroutine(DoGetTexture());
    }

    private IEnumerator DoGetTexture()
    {
        yield return new WaitForEndOfFrame();
        // Copies the current video frame at its native size into a fresh texture; the last one goes.
        if (m_View != null) { Destroy(m_View); }
        m_View = new Texture2D(m_NowCamera.width, m_NowCamera.height);
        m_View.SetPixels(m_NowCamera.GetPixels());
        m_View.Apply();

        m_PhotoView.GetComponent<Renderer>().material.mainTexture = m_View;
        PhotographSwitch = false;
    }

    public void GetTextureSwitch() {
        PhotographSwitch = true;
    }

    public void ColseCamera()
    {
        // Does nothing if no camera was ever opened.
        if (m_NowCamera == null) { return; }
        m_NowCamera.Stop();
    }

    /// <summary>
    /// OpenCamera has to have created the texture first.
    /// </summary>
    public void CameraOn()
    {
        m_NowCamera.Play();
    }
}
