/*
 * Connects a native Android camera plugin to the scene. Init starts a capture and subscribes four
 * handlers to the listener's static events, and OnDestroy removes the same four. A loaded photo or
 * a cancel is passed to this object and its children with BroadcastMessage, and an error returns
 * to the Menu scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


public class AndroidCameraController : MonoBehaviour, IDeviceCameraController
{

	public bool Init()
	{
		CameraShot.AndroidCameraShot.GetTexture2DFromCamera();
		CameraShotEventListener.onImageSaved += OnImageSaved;
		CameraShotEventListener.onImageLoad += OnImageLoaded;
		CameraShotEventListener.onError += OnError;
		CameraShotEventListener.onCancel += OnCanceled;
		return true;
	}

	/// <summary>
	/// The events are static, so this unsubscribe keeps them from calling a destroyed component.
	/// </summary>
	void OnDestroy()
	{
		CameraShotEventListener.onImageSaved -= OnImageSaved;
		CameraShotEventListener.onImageLoad -= OnImageLoaded;
		CameraShotEventListener.onError -= OnError;
		CameraShotEventListener.onCancel -= OnCanceled;
	}

	public void OnImageSaved(string path)
	{
	}

	public void OnImageLoaded(string path, Texture2D tex)
	{
		BroadcastMessage("OnPhotoLoaded", tex);
	}

	public void OnError(string errorMsg)
	{
		SceneManager.LoadScene("Menu");
	}

	public void OnCanceled()
	{
		BroadcastMessage("CameraCancelled");
	}
}
