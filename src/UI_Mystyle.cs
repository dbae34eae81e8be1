/*
 * Handles the my-style page. AddButton creates a character, makes it the main character,
 * initialises it, adds a button for it and switches to the dressing view page. The photo action
 * clears the photo view, then waits frame by frame until FaceScan clears isCreateModel, and
 * finally prints the name of the object tagged Player.
 */
using UnityEngine;
using System.Collections;
using BrileRa;
using Parse;

	public class UI_Mystyle : MonoBehaviour {
		
		private GameObject m_Canvas;
		private GameObject m_PhotoCheck;
		
		void Start(){
			m_Canvas = transform.parent.gameObject;
			m_PhotoCheck = transform.parent.FindChild("PhotoCheck").gameObject;
		}
		
		
		public void AddButton()
		{
			//建立新的人
			Character p_character = CharacterSystem.CreateCharacter();
			CharacterSystem.MainCharacter = p_character;
			
			p_character.init();

			if(p_character == null)
			{
				print("1 == null");
			}
			
			CreateCharacterButton.instance.DoCreateCharacterButton(p_character);
			
			PageManager.ChangePage(ChangePage.viewCtrl[ChangePage.DressingviewPage].name);
		}


		public void DoTakePhotoMyStylePage(){
			UI_PhotoCheck.ClearPhotoView();
			StartCoroutine(IEDoTakePhotoMystyle());
		}

		private IEnumerator IEDoTakePhotoMystyle(){
			FaceScan.isCreateModel = true;
			m_Canvas.GetComponent<FaceScan>().TakePhoto();
			while (FaceScan.isCreateModel) {
				yield return null;
			}
			
			print(GameObject.FindGameObjectWithTag("Player").name);
		}
	}
