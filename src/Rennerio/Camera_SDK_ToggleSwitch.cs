/*
 * A draggable horizontal switch between two anchors, texture on the left and live camera on the
 * right. OnDrag moves the handle and sets isDrag. A release without a drag counts as a click,
 * which subclasses override to capture. On every release the handle glides to the nearer anchor,
 * and only after it arrives does it turn the live camera on or off through the shared controller.
 * isDrag is cleared after each release.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;

namespace Rennerio
{
	public class Camera_SDK_ToggleSwitch : MonoBehaviour, IPointerUpHandler, IDragHandler
	{
		public RectTransform Toggle_Texture_Position;
		public RectTransform Toggle_LiveCam_Position;
		public bool isDrag = false;
		public float DisToTexture;
		public float DisToLiveCam;
		public float Toggle_Move_Speed;
		public float Toggle_Drag_Speed;
		public float Scale_Offset_Move_Speed;

		void Start ()
		{
			// Scales drag movement to a 720-pixel-wide reference screen; for example, a 1080-wide
			// screen gives 1.5, so each drag delta moves the handle one and a half times as far.
			Scale_Offset_Move_Speed = (float)Screen.width / (float)720;
		}

		public void OnPointerUp (PointerEventData eventData)
		{	
			Debug.LogFormat ("[Camera_SDK_ToggleSwitch] OnPointerUp");
			DisToTexture = Vector2.Distance (GetComponent<RectTransform> ().position, Toggle_Texture_Position.position);
			DisToLiveCam = Vector2.Distance (GetComponent<RectTransform> ().position, Toggle_LiveCam_Position.position);
			// The snap below still runs after a click, so a tap both captures and re-seats the
			// handle.
			if (!isDrag) {
				Debug.LogFormat ("[Camera_SDK_ToggleSwitch] take photo");
				this.click ();
			}
		
			// Ties go to the texture side. For example, 40 to texture and 60 to live cam snaps to
			// texture and turns the camera off.
			if (DisToTexture > DisToLiveCam) {
				Debug.LogFormat ("[Camera_SDK_ToggleSwitch] to Live Cam");
				StartCoroutine (Toggle_Moves (Toggle_LiveCam_Position.position, true));
			} else {
				Debug.LogFormat ("[Camera_SDK_ToggleSwitch] to texture");
				StartCoroutine (Toggle_Moves (Toggle_Texture_Position.position, false));
			}
			isDrag = false;
		}



		IEnumerator Toggle_Moves (Vector3 targetPosition, bool TurnCameraOnOrOff)
		{
			Debug.LogFormat ("[Camera_SDK_ToggleSwitch] Toggle_Moves1");
			// MoveTowards lands exactly on the target once the remaining distance is within one
			// step, so this loop ends; Toggle_Move_Speed must be positive for that to happen.
			while (Vector3.Distance (GetComponent<RectTransform> ().position, targetPosition) > 0) {
				Debug.LogFormat ("[Camera_SDK_ToggleSwitch] Toggle_Moves2");
				GetComponent<RectTransform> ().position =
				Vector3.MoveTowards (GetComponent<RectTransform> ().position, targetPosition, Toggle_Move_Speed * Time.deltaTime); 
				yield return null;		
			} 

			// The camera state changes only after the handle reaches its anchor.
			Camera_SDK_LiveCam.Controller.Camera_OnOff (TurnCameraOnOrOff);
			yield return null;
		}

		public void OnDrag (PointerEventData eventData)
		{   
			Debug.Log ("[Camera_SDK_ToggleSwitch] OnDrag");
			// Horizontal deltas of 5 pixels or less are ignored and don't set isDrag, so small
			// jitter still counts as a tap.
			if (eventData.delta.x > 5 || eventData.delta.x < -5) {
				isDrag = true;
				GetComponent<RectTransform> ().position += new Vector3 (eventData.delta.x * Toggle_Drag_Speed * Scale_Offset_Move_Speed * Time.unscaledDeltaTime, 0);
				// The clamp assumes the texture anchor lies left of the live-camera anchor.
				if (GetComponent<RectTransform> ().position.x <= Toggle_Texture_Position.position.x) {
					GetComponent<RectTransform> ().position = Toggle_Texture_Position.position;
				} else if (GetComponent<RectTransform> ().position.x >= Toggle_LiveCam_Position.position.x) {
					GetComponent<RectTransform> ().position = Toggle_LiveCam_Position.position;
				}
			}
		}

		public void Set_StartUp_Position (LiveCamera_Status status)
		{
			switch (status) {
			case LiveCamera_Status.Image:
				GetComponent<RectTransform> ().position = Toggle_Texture_Position.position;
				Camera_SDK_LiveCam.Controller.Camera_OnOff (false);
				break;
			case LiveCamera_Status.LiveCam:
				GetComponent<RectTransform> ().position = Toggle_LiveCam_Position.position;
				Camera_SDK_LiveCam.Controller.Camera_OnOff (true);
				break;
			// Any other status falls back to the same texture-side, camera-off state as Image.
			default:
				GetComponent<RectTransform> ().position = Toggle_Texture_Position.position;
				Camera_SDK_LiveCam.Controller.Camera_OnOff (false);
				break;
				
			}
		}

		protected virtual void click ()
		{
			
		}
	}
}
