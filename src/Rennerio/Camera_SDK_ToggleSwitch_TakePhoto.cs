/*
 * A tap on the switch starts the shared controller's photo capture coroutine on this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace Rennerio
{
	public class Camera_SDK_ToggleSwitch_TakePhoto : Camera_SDK_ToggleSwitch
	{
		protected override void click ()
		{	
			StartCoroutine (Camera_SDK_LiveCam.Controller.TakeImage ());
		}
	}
}
