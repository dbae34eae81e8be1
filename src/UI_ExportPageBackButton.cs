/*
 * On pointer release, tells ChangePage to record return page 1 when leaving the export page.
 */
using UnityEngine;

public class UI_ExportPageBackButton : MonoBehaviour {
	
	
	
	const int Num_FromExporttoDressView = 1;
	
	void Start()
	{
		
		EventTriggerListener.Get(this.gameObject).onUp = ButtonUp;
		
	}
	
	public void ButtonUp(GameObject p_obj){

		ChangePage.Instance.RememberFromTopage(Num_FromExporttoDressView);
	
	}
}
