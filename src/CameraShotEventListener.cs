/*
 * Routes camera request results to subscribers through static delegates. Subscribers attach
 * through five static events whose accessors combine handlers into matching public invoker fields.
 * Instance handler methods each take one string and fire the matching invoker when one is set.
 * Image and video cancellations both raise onCancel, and three error handlers raise onError. When
 * a saved image arrives while the shared CameraShot.mode is 1, which GetTexture2DFromCamera sets,
 * the file is also loaded as a texture in a coroutine before onImageLoad fires.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using CameraShot;
using UnityEngine;

public class CameraShotEventListener : MonoBehaviour
{
    public class CameraShotEvents
    {
        public delegate void OnImageLoad(string path, Texture2D texture);
        public delegate void OnError(string err);
        public delegate void OnVideoSaved(string path);
        public delegate void OnImageSaved(string path);
        public delegate void OnCancel();
    }


    /// <summary>
    /// Static, so every listener instance shares these handlers; they are public and can also be
    /// assigned directly, bypassing the event accessors.
    /// </summary>
    public static CameraShotEvents.OnError onErrorInvoker;
    public static CameraShotEvents.OnImageLoad onImageLoadInvoker;
    public static CameraShotEvents.OnVideoSaved onVideoSavedInvoker;
    public static CameraShotEvents.OnImageSaved onImageSavedInvoker;
    public static CameraShotEvents.OnCancel onCancelInvoker;

    /// <summary>
    /// Occurs when on error.
    /// param*:
    /// 	1. errorString -> Error string
    /// </summary>
    public static event CameraShotEvents.OnError onError
    {
        // On a static accessor, Synchronized locks on the type, so concurrent adds and removes
        // across all five events run one at a time.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onErrorInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onErrorInvoker -= value; }
    }

    /// <summary>
    /// Occurs when on image load.
    /// param*:
    /// 	1. path -> Saved image local device path
    /// 	2. texture -> Loaded 2d texture object of captured image(only *IOSCameraShot.GetTexture2DFromCamera()* Api)
    /// </summary>
    public static event CameraShotEvents.OnImageLoad onImageLoad
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onImageLoadInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onImageLoadInvoker -= value; }
    }

    /// <summary>
    /// Occurs when on video saved.
    /// When this event call's, each file saved.
    /// param*:
    /// 	1. path -> Saved video local device path
    /// </summary>
    public static event CameraShotEvents.OnVideoSaved onVideoSaved
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onVideoSavedInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onVideoSavedInvoker -= value; }
    }

    /// <summary>
    /// Occurs when on image saved.
    /// When this event call's, each file saved.
    /// param*:
    /// 	1. path -> Saved image local device path
    /// </summary>
    public static event CameraShotEvents.OnImageSaved onImageSaved
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onImageSavedInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onImageSavedInvoker -= value; }
    }

    /// <summary>
    /// Occurs when on canceled.
    /// </summary>
    public static event CameraShotEvents.OnCancel onCancel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onCancelInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onCancelInvoker -= value; }
    }


    void OnImageSuccess(string path)
    {
        if (onImageSavedInvoker != null)
        {
            onImageSavedInvoker(path);
        }

        // onImageSaved has already fired with the same path, so in mode 1 a subscriber sees the
        // save first and the texture later; an empty path or no onImageLoad subscriber skips the
        // load.
        if (onImageLoadInvoker != null && path != string.Empty && CameraShot.CameraShot.mode == 1)
        {
            StartCoroutine(LoadImage(path));
        }
    }

    /// <summary>
    /// The result text is ignored; cancellation carries no data to subscribers.
    /// </summary>
    void OnImageCancelled(string result)
    {
        if (onCancelInvoker != null)
        {
            onCancelInvoker();
        }
    }

    void OnImageError(string errMsg)
    {
        if (onErrorInvoker != null)
        {
            onErrorInvoker(errMsg);
        }
    }

    void OnVideoSuccess(string path)
    {
        if (onVideoSavedInvoker != null)
        {
            onVideoSavedInvoker(path);
        }
    }

    void OnVideoCancelled(string result)
    {
        if (onCancelInvoker != null)
        {
            onCancelInvoker();
        }
    }

    void OnVideoFailed(string errMsg)
    {
        if (onErrorInvoker != null)
        {
            onErrorInvoker(errMsg);
        }
    }

    void OnErrorEvent(string error)
    {
        if (onErrorInvoker != null)
        {
            onErrorInvoker(error);
        }
    }

    IEnumerator LoadImage(string imagePath)
    {
        string path = "file://" + imagePath;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = path.Replace(" ", "%20");
            path = path.Replace("//", "///");
        }

        var w = new WWW(path);
        // Suspends the coroutine until the WWW request finishes, so error and texture are read
        // only after completion.
        yield return w;

        if (string.IsNullOrEmpty(w.error))
        {
            if (onImageLoadInvoker != null)
            {
                // Passes the original path without the URL prefix, matching the path given to
                // onImageSaved.
                onImageLoadInvoker(imagePath, w.texture);
            }
        }
        else if (onErrorInvoker != null)
        {
            // A load failure goes to onError; with no error subscriber it is silently dropped.
            onErrorInvoker(w.error);
        }
    }
}
