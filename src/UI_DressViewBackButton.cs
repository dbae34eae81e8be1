/*
 * On pointer release, leaves the dressing view only if the main character is saved; otherwise it
 * opens the DieLog dialog with the not-yet-saved message, naming DoButtonUp.
 */
using UnityEngine;
using System.Collections;
using BrileRa;

public class UI_DressViewBackButton : MonoBehaviour {
	
	void Start(){
		EventTriggerListener.Get(this.gameObject).onUp = ButtonUp;
	}
	
	
	public void ButtonUp(GameObject p_obj){
		if (CharacterSystem.MainCharacter.isSave) {
			StartCoroutine(DoButtonUp());
		}
		else
			DieLog.OpenUI(gameObject,"DoButtonUp",Message.Not_Yet_Save);

	}
	
	public IEnumerator DoButtonUp(){
		// If the dialog is open, the return waits two seconds first.
		if(DieLog.Instance.m_OpeningUI.activeSelf)
					yield return new WaitForSeconds(2);
		ChangePage.Instance.DressingViewBack();
				
	}
}
