/*
 * Starts a face photo from the main page: it sets FaceScan.isCreateModel, asks the parent canvas's
 * FaceScan to take the photo, and waits each frame until the flag clears.
 */
using UnityEngine;
using System.Collections;

public class UI_Main : MonoBehaviour {
	
	private GameObject m_Canvas;
	private GameObject m_PhotoCheck;

	void Start(){
		m_Canvas = transform.parent.gameObject;
		m_PhotoCheck = transform.parent.FindChild("PhotoCheck").gameObject;
	}

	public void DoTakePhotoMainPage(){
		UI_PhotoCheck.ClearPhotoView();
		StartCoroutine(IEDoTakePhotoMainPage());
	}

	IEnumerator IEDoTakePhotoMainPage(){
		FaceScan.isCreateModel = true;
		m_Canvas.GetComponent<FaceScan>().TakePhoto();
		while (FaceScan.isCreateModel) {
			yield return null;
		}

		print(GameObject.FindGameObjectWithTag("Player").name);
	}

}
