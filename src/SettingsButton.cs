/*
 * Shows the pressed image while the pointer is held on this button, and hides it on release or
 * when the pointer leaves.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsButton : MonoBehaviour,IPointerUpHandler,IPointerDownHandler, IPointerExitHandler{

	public Image pressedSprite;

	void Awake(){
		pressedSprite.enabled = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pressedSprite.enabled = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressedSprite.enabled = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
			pressedSprite.enabled = false;
	}
}
