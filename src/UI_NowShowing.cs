using UnityEngine;
using System.Collections;
using BrileRa;
using System.Collections.Generic;
using Parse;

public class UI_NowShowing : MonoBehaviour {

	static GameObject m_StyleButton;

	void Awake()
	{
		m_StyleButton = Resources.Load("system/prefabs/StyleButton") as GameObject;

		StartCoroutine(LoadStyle());
	}

	IEnumerator LoadStyle()
	{
		// Polls every half second until the database and its pictures are ready, then makes one
		// button per style.
		while(!StyleDatabase.isDone || !LoadingStyle.Instance.isBundleLoaded)
		{
			yield return new WaitForSeconds(0.5f);
		}
		foreach(StyleData _style in StyleDatabase.GetStyleList())
		{
			CreateButton(_style);
		}
	}

	public void CreateButton(StyleData p_data)
	{
		// The new button gets no parent here; its placement is left to the button's own setup.
		GameObject go = Instantiate(m_StyleButton);
		
		Pref_StyleButton sb = go.GetComponent<Pref_StyleButton>();
		
		sb.SetSytleData(p_data);
		sb.InitStyleButton();
	}

}
