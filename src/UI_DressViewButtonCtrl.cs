/*
 * Shows and hides its own GameObject, the style-select UI, through a static Instance set in Awake.
 */
using UnityEngine;

public class UI_DressViewButtonCtrl : MonoBehaviour {
	public static UI_DressViewButtonCtrl Instance;
	private GameObject m_B_StyleSelect;
	// Use this for initialization
	void Awake () {
		Instance = this;
		m_B_StyleSelect = this.gameObject;
	}

	public void OpenB_StyleSelectUI(){
		m_B_StyleSelect.SetActive(true);
	}
	
	public void CloseB_StyleSelectUI(){
		m_B_StyleSelect.SetActive(false);
	}

}
