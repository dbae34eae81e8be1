using UnityEngine;
using System.Runtime.InteropServices;

namespace CameraShot
{
    /// <summary>
    /// CameraShot Library;
    /// used to call the camera application
    /// to retrieve images and videos as saved locally.
    /// * Use the CameraShotEventListener class to receive the results.
    /// * Call Static Methods to make request to the ios native and get responses from the events.
    /// </summary>
    public class IOSCameraShot
    {
        #region iOS Native Call Methods

        [DllImport("__Internal")]
        static extern void _OpenCamera(bool mode, bool isFrontCamera, int duration);
        [DllImport("__Internal")]
        static extern void _GetImageFromCamera(bool mode, bool isFrontCamera, int duration);
        [DllImport("__Internal")]
        static extern void _GetVideoFromCamera(bool mode, bool isFrontCamera, int duration);

        #endregion

        /// <summary>
        /// Launchs the IOS camera and record image/video for
        /// One Shots of Image video. Only can record at once. (Async) return values.
        /// </summary>
        public static void LaunchCamera()
        {
            // On any platform other than iPhone player this does nothing, so no event is raised
            // and mode is left unchanged.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Mode is reset to 0 so that a previous GetTexture2DFromCamera call does not make
                // this capture load a texture.
                CameraShot.mode = 0;
                _OpenCamera(false, false, 0);
            }
        }

        /// <summary>
        /// Launchs the camera for image capture.
        /// * If the user not recorded any photo, the user can cancel these request
        /// * The CameraShotEventListener.onCancel event will be called.
        /// </summary>
        public static void LaunchCameraForImageCapture()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                CameraShot.mode = 0;
                _GetImageFromCamera(false, false, 0);
            }
        }

        /// <summary>
        /// Launches the camera for video capture.
        /// * It will have a duration parameter to limit the capture time.
        /// * If the user cancel the request, the CameraShotEventListener.onCancel event will be called.
        /// </summary>
        public static void LaunchCameraForVideoCapture(int maxDuration)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                CameraShot.mode = 0;
                // maxDuration is passed through as given, with no range check here.
                _GetVideoFromCamera(false, false, maxDuration);
            }
        }

        /// <summary>
        /// Gets the texture2d from camera.
        /// * Only supports image capture
        /// * The captured image is loaded at runtime and passed to the CameraShotEventListener.onImageLoad event.
        /// * If any error occurs, the CameraShotEventListener.onError event will be called.
        /// </summary>
        public static void GetTexture2DFromCamera()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Mode must be set before the native call, because OnImageSuccess reads it when
                // the result comes back.
                CameraShot.mode = 1;
                _GetImageFromCamera(false, false, 0);
            }
        }
    }
}
