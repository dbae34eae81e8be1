/*
 * A hidden trigger: every fifth click on this object creates the main character with the chosen
 * gender, applies a default body, and then switches to the dressing page.
 */
using UnityEngine;
using System.Collections;
using BrileRa;

public class test_change_page : MonoBehaviour {

	int click_time=0;

	public eGenderType gender;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnMouseDown () {

		// click_time counts from 0 to 4; the click made at 4 starts the setup, and WaitChangePage
		// resets it to 0.
		if ( click_time != 4 ) {
			click_time = ( click_time + 1 ) % 5 ;
		}
		else {
			Character himonyan = CharacterSystem.CreateCharacter();
			CharacterSystem.MainCharacter = himonyan;
			himonyan.gender = (int)gender;

			CharacterSystem.MainCharacter = himonyan;
			LoadData.Instance.m_thisGender = gender;

			if ( gender == eGenderType.girl ) {
				BrileRa.AvatarTools.OriginalBody (0,"A_Q3_F_S_3002", "H_Q3_F_Hr_5000", "B_Q3_F_Acc_0000","M_F_0000",Color.white, 0);
			}
			else {
				BrileRa.AvatarTools.OriginalBody (1,"A_Q3_M_S_0002", "H_Q3_M_Hr_5000", "B_Q3_M_Acc_0000","M_M_0000",Color.white, 0);
			}



			StartCoroutine (WaitChangePage());
		}

	}

	IEnumerator WaitChangePage()
	{
		yield return new WaitForEndOfFrame ();
		// Unity's object truth test waits until the main character exists and has not been
		// destroyed.
		while (!CharacterSystem.MainCharacter) {
			yield return new WaitForEndOfFrame ();
		}

		PageManager.ChangePage(ChangePage.viewCtrl[ChangePage.DressingviewPage].name);
		UI_Loading.CloseLoadingUI();
		click_time = 0;
	}
}
