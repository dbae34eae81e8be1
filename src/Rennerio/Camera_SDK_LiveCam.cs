/*
 * Runs a live camera screen. It opens a device camera into the LiveUse image, switches between
 * front and back devices, and can show a picked image in PhotoUse instead. A capture renders the
 * scene to a JPEG and moves on to the Sharepage scene. Camera changes run as coroutines: they show
 * the Loading scene additively, stop the old WebCamTexture, start the new one, and restart the
 * Spawn avatar's animation if it stopped. The captured photo, its cache path and the live or image
 * status are written to static fields of Camera_SDK_Manager for later scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;
using DralaTra;
using System.Linq;

namespace Rennerio
{

    /// <summary>
    /// The enum value is cast directly to an index into WebCamTexture.devices, so FrontCamera is
    /// device 0 and BackCamera is device 1.
    /// </summary>
    public enum Camera_Side
    {
        FrontCamera,
        BackCamera
    }

    public class Camera_SDK_LiveCam : MonoBehaviour
    {
        private static Camera_SDK_LiveCam _instance;
        /// <summary>
        /// The first access searches the scene and caches what it finds. If no instance exists, the
        /// result is null and the next access searches again.
        /// </summary>
        public static Camera_SDK_LiveCam Controller
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<Camera_SDK_LiveCam>();
                }
                return _instance;
            }
        }
        public AudioSource audioSource;
        public WebCamTexture webCamTexture;
        public RawImage LiveUse;
        public RawImage PhotoUse;
        public Camera_Side currentCamera;
        public Camera Cap_Cam;

        /// <summary>
        /// This is the requested capture size. InitialLiveUseSize may swap the two values for
        /// certain screen aspects before any camera opens.
        /// </summary>
        private int webCamSetHeight = 1280;
        private int webCamSetWidth = 720;

        public Texture2D Background_Texture;

        private bool isRecording;

        private LoadAssets loadAssets;
        // Figma
        GameObject figma;
		Animation figmaAnim;

		int count;
		List<string> animNameList;

        // Use this for initialization
        void Start()
        {
            Debug.LogFormat("[Camera_SDK_LiveCam] " + Application.persistentDataPath);
            for (int i = 0; i < WebCamTexture.devices.Length; i++)
            {
                Debug.LogFormat("[Camera_SDK_LiveCam] Cameras:{0}", WebCamTexture.devices[i].name);
            }
            // Sizing runs at start so the requested width and height are set before the first
            // ChangeCamera call.
            InitialLiveUseSize();
        }

        /// <summary>
        /// After half a second, a figma of random gender is created if Spawn has no children,
        /// meaning its own Transform is the only one found. The animation names for the main
        /// character's gender are also collected. Integer Random.Range excludes the upper bound, so
        /// the gender value is 0 or 1.
        /// </summary>
        IEnumerator CreateMock(GameObject spawn)
        {
            Debug.Log("creating mock");
            yield return new WaitForSeconds(0.5f);
            if (spawn.GetComponentsInChildren<Transform>().Length == 1)
            {
                figma = Singleton<AvatarTools>.Instance.CreateFigma((Gender)Random.Range(0, 2));
                figmaAnim = figma.transform.GetComponent<Animation>();

                animNameList = StyleManager.GetAssetNames(CharacterSystem.MainCharacter.gender, AvatarCategory.Animation).ToList();
                count = animNameList.Count;
            }
        }

        public void Tap()
        {
        }


        /// <summary>
        /// Only the pause transition is recorded; resuming does not clear the flag here.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Camera_SDK_Recorder.isApplicationPause = true;
            }
        }

        public void Switch_Camera()
        {

            // Switching is ignored while live view is hidden, when no camera is open, or when the
            // device has only one camera.
            if (!LiveUse.gameObject.activeInHierarchy)
            {
                return;
            }
            if (webCamTexture != null && WebCamTexture.devices.Length > 1)
            {
                int CameraR;
                // Toggles between device 0 and device 1.
                if (currentCamera == Camera_Side.FrontCamera)
                {
                    CameraR = 1;
                }
                else
                {
                    CameraR = 0;
                }
                StartCoroutine(ChangeCamera((Camera_Side)CameraR));
            }
        }

        /// 開關現場影像，True=開啟，False=關閉
        public void Camera_OnOff(bool ToOpne)
        {
            if (ToOpne)
            {
                // Opening happens only when no texture is running, so repeated calls do not start
                // a second camera.
                if (webCamTexture == null)
                {
                    // Live mode opens on the back camera, or on device 0 when it is the only one.
                    StartCoroutine(ChangeCamera(WebCamTexture.devices.Length > 1 ? Camera_Side.BackCamera : Camera_Side.FrontCamera));
                    LiveUse.gameObject.SetActive(true);

                    PhotoUse.gameObject.SetActive(false);
                    Camera_SDK_Manager.liveCamera_Status = LiveCamera_Status.LiveCam;

                }
            }
            else
            {
                // Closing stops and drops the texture, shows PhotoUse again, and sets the status
                // to Image.
                if (webCamTexture != null)
                {
                    webCamTexture.Stop();
                    webCamTexture = null;
                    LiveUse.gameObject.SetActive(false);
                    PhotoUse.gameObject.SetActive(true);
                    Camera_SDK_Manager.liveCamera_Status = LiveCamera_Status.Image;

                }
            }
        }

        IEnumerator ChangeCamera(Camera_Side Camera_Index)
        {
			// The Loading scene is layered on top during the switch and unloaded at the end, with
			// a one-second wait before and after starting the camera.
			SceneManager.LoadScene ("Loading", LoadSceneMode.Additive);
			yield return new WaitForSeconds (1);
            // The clip name is read before the old camera stops, because the avatar's animation is
            // halted there and replayed by this name later.
            string CurrentPlayClip = CharacterSystem.MainCharacter.animation;
            if (webCamTexture != null)
            {
                GameObject.Find("Spawn").transform.GetChild(0).GetComponent<Animation>().Stop();
                webCamTexture.Stop();
                webCamTexture = null;
            }


            // The requested size and 60 fps are hints that the device may not match.
            webCamTexture = new WebCamTexture(WebCamTexture.devices[(int)Camera_Index].name);
            webCamTexture.requestedHeight = webCamSetHeight;
            webCamTexture.requestedWidth = webCamSetWidth;
            webCamTexture.requestedFPS = 60;
            webCamTexture.mipMapBias = 0;
            LiveUse.texture = webCamTexture;

            // The front and back cameras get different fixed rotations on LiveUse.
            if (Camera_Index == Camera_Side.FrontCamera)
            {
                LiveUse.rectTransform.rotation = new Quaternion(0.7f, 0.7f, 0, 0);
            }
            else
            {
                LiveUse.rectTransform.rotation = new Quaternion(0, 0, -0.7f, 0.7f);
            }

            webCamTexture.Play();
            currentCamera = Camera_Index;
            // One second after Play, the avatar's clip is restarted only if nothing is playing.
            yield return new WaitForSeconds(1);
            if (!GameObject.Find("Spawn").transform.GetChild(0).GetComponent<Animation>().isPlaying)
            {
                GameObject.Find("Spawn").transform.GetChild(0).GetComponent<Animation>().Play(CurrentPlayClip);
            }
			SceneManager.UnloadScene ("Loading");
        }

        /// 實時截圖，內部呼叫
        public void TakeScreenshot()
        {
            StartCoroutine(TakeImage());
        }

        /// 實時截圖，內部呼叫
        public IEnumerator TakeImage()
        {
            // Renders Cap_Cam once into a screen-sized render texture and reads the pixels back.
            // RenderTexture.active must point at rt for ReadPixels. Both the camera target and the
            // active texture are cleared before rt is destroyed.
            RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
            Cap_Cam.targetTexture = rt;
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            Cap_Cam.Render();
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, Cap_Cam.targetTexture.width, Cap_Cam.targetTexture.height), 0, 0);
            Cap_Cam.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);

            Camera_SDK_Manager.Cap_Photo = screenShot;
            Camera_SDK_Manager.byte_Photo = screenShot.EncodeToJPG();

            // After half a second the webcam is closed and the audio source plays. The bytes are
            // then written to a .jpg named from FileStemp in the temporary cache folder before
            // Sharepage replaces the scene.
            yield return new WaitForSeconds(0.5f);
            Close_Webcam_For_ChangeScene();
            audioSource.Play();

            byte[] bytes = Camera_SDK_Manager.byte_Photo;
            string photoName = Camera_SDK_Manager.FileStemp() + ".jpg";
            string photoCachePath = Path.Combine(Application.temporaryCachePath, photoName);
            Camera_SDK_Manager.photoName = photoName;
            Camera_SDK_Manager.photoCachePath = photoCachePath;
            // FileMode.Create overwrites any existing file with the same name.
            using (BinaryWriter write = new BinaryWriter(File.Open(photoCachePath, FileMode.Create)))
            {
                write.Write(bytes);
            }
            SceneManager.LoadScene("Sharepage", LoadSceneMode.Single);
        }

        public IEnumerator RecordVideo()
        {
            // Returns immediately while isRecording is set; otherwise waits one second and clears
            // the flag.
            if (isRecording) yield break;
            yield return new WaitForSeconds(1.0f);
            isRecording = false;
        }

        /// <summary>
        /// Calling this with no open camera does nothing.
        /// </summary>
        public void Close_Webcam_For_ChangeScene()
        {
            if (webCamTexture != null)
            {
                webCamTexture.Stop();
                webCamTexture = null;
            }
        }

        /// <summary>
        /// Resizes PhotoUse to the given width and height under its current anchors, then assigns
        /// the texture.
        /// </summary>
        private void ReplaceImage(Texture2D LoadImage, float width, float height)
        {
            RectTransform Image_rt = PhotoUse.GetComponent<RectTransform>();
            Rect Image_ReadData = new Rect(0, 0, width, height);
            Image_rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            Image_rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            PhotoUse.texture = LoadImage;
        }

        /// <summary>
        /// 實作開啟圖片功能
        /// </summary>
        public void LoadTexture()
        {
            // Calls the static BrowseForImage on an Android Java class, passing this GameObject's
            // name as the callback target.
            AndroidJavaClass AchievePlugin = new AndroidJavaClass("com.Rennerio.hookos.Hooks");
            AchievePlugin.CallStatic("BrowseForImage", this.gameObject.name);
        }

        /// <summary>
        /// 取得Jar回傳的的路徑或結果
        /// </summary>
        private void OnFinishLoadTexture(string CallbackMessage)
        {
            // The literal "Error" marks failure; any other message is treated as a file path.
            if (CallbackMessage != "Error")
            {
                Debug.Log("[Camera_SDK_LiveCam]" + CallbackMessage);
                StartCoroutine(LoadedTexture(CallbackMessage));
            }
            else
            {
                Debug.Log("[Camera_SDK_LiveCam]" + CallbackMessage);
            }
        }

        /// <summary>
        ///拿到路徑並讀圖
        /// </summary>
        private IEnumerator LoadedTexture(string path)
        {
            WWW www = new WWW("file://" + path);
            yield return www;
            int height = 1280;
            // Height is fixed at 1280, and width keeps the image's aspect using integer division.
            // A 3000 × 4000 image gives 1280 × 3000 / 4000 = 960.
            int width = height * www.texture.width / www.texture.height;
            ReplaceImage(www.texture, width, height);
        }

        /// <summary>
        /// 初始化Live大小
        /// </summary>
        /// 
        private void InitialLiveUseSize()
        {
            // An exact comparison picks a size only for these four aspect values; any other aspect
            // keeps 720 wide by 1280 high. The 0.5625, 0.625 and 0.667 cases swap the request to
            // 1280 wide by 720 high.
            if (Camera.main.aspect.CompareTo(0.5625f) == 0)
            {
                LiveUse.rectTransform.sizeDelta = new Vector2(1280, 720);
                webCamSetHeight = 720;
                webCamSetWidth = 1280;
            }
            else if (Camera.main.aspect.CompareTo(0.75f) == 0)//4:3平板用的
            {
                LiveUse.rectTransform.sizeDelta = new Vector2(1280, 961);
                webCamSetHeight = 1280;
                webCamSetWidth = 720;
            }
            else if (Camera.main.aspect.CompareTo(0.625f) == 0)
            {
                LiveUse.rectTransform.sizeDelta = new Vector2(1280, 800);
                webCamSetHeight = 720;
                webCamSetWidth = 1280;
            }
            else if (Camera.main.aspect.CompareTo(0.667f) == 0)
            {
                LiveUse.rectTransform.sizeDelta = new Vector2(1280, 853);
                webCamSetHeight = 720;
                webCamSetWidth = 1280;
            }
            return;
        }



    }
}
