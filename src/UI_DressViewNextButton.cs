/*
 * On pointer release, records page number 1 with ChangePage as the next page.
 */
using UnityEngine;

public class UI_DressViewNextButton : MonoBehaviour {
	
	
	
	const int Num_ExportPage = 1;

	
	void Start()
	{
		
		EventTriggerListener.Get(this.gameObject).onUp = ButtonUp;

	}

	public void ButtonUp(GameObject p_Obj){

		ChangePage.Instance.RememberNextPage(Num_ExportPage);

	}
}
