using UnityEngine;

namespace CameraShot
{
    /// <summary>
    /// The Android twin of IOSCameraShot: calls the plugin's Java class, which reports back to the
    /// CameraShotEventListener object by UnitySendMessage.
    /// </summary>
    public class AndroidCameraShot
    {
        const string JavaClass = "com.camerashot.CameraShot";
        const string Listener = "CameraShotEventListener";

        /// <summary>
        /// Gets the texture2d from camera.
        /// * The captured image is loaded and passed to the CameraShotEventListener.onImageLoad event.
        /// * If any error occurs, the CameraShotEventListener.onError event will be called.
        /// </summary>
        public static void GetTexture2DFromCamera()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                CameraShot.mode = 1;
                using (AndroidJavaClass jc = new AndroidJavaClass(JavaClass))
                {
                    jc.CallStatic("GetImageFromCamera", Listener, false, 0);
                }
            }
        }
    }
}
