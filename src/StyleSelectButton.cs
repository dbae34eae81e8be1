/*
 * A style button in the style selection list. Awake finds the list's button container and the
 * button's child Image by scene path. SetData must supply the style id before Initial, which
 * reparents the button, loads its sprite by that id and hooks the click. A click records that a
 * style was chosen and makes it the current style. A coroutine then shows loading, dresses the
 * main character in the first favourite hair and suit for its gender plus a fixed accessory,
 * stores the style and loads the Dress scene.
 */
using UnityEngine;
using System.Collections;
using DralaTra;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StyleSelectButton : MonoBehaviour {

	Transform buttonCtrl;
	GameObject styleSelectScrollList;
	StyleController styleSelectController;

	Image buttonImage;

    public string buttonName;

	void Awake () 
	{
		buttonCtrl = GameObject.Find("Main Camera/Canvas").transform.Find("DressingView/StyleSelectScrollList/ScrollBar/ButtonCtrl");
		styleSelectScrollList = GameObject.Find("Main Camera/Canvas").transform.Find("DressingView/StyleSelectScrollList").gameObject;
		styleSelectController = styleSelectScrollList.GetComponent<StyleController>();

		buttonImage = transform.FindChild("Image").GetComponent<Image>();
	}

	public void SetData(string data)
	{
		buttonName = data;
	}

	public void Initial()
	{
		transform.SetParent(buttonCtrl);
		// SetParent keeps world scale by default, so the local scale is reset to 1 inside the
		// container.
		transform.localScale = new Vector3(1, 1, 1);

		buttonImage.sprite = StyleManager.GetSpriteFromIDAndCategory(buttonName, ImageCategory.Button);

		transform.GetComponent<Button>().onClick.AddListener(() => {AfterClick();});
	}
	
	public void InitialTestButton()
	{

		transform.SetParent(buttonCtrl);
		transform.localScale = new Vector3(1, 1, 1);
		// A test button keeps its click-free layout slot but shows no image.
		buttonImage.enabled = false;
	}
	
	public void AfterClick()
	{
		// hardcode Button id "default_b_01" to reset
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) 
		{
			// Only in the editor, the style with id default_b_01 clears all saved PlayerPrefs
			// before the new choice is saved.
			if(buttonName == "default_b_01")
			{
				PlayerPrefs.DeleteAll();
			}
		}

		PlayerPrefs.SetInt("StyleSelected", 1);

		print ("Clicked Button: " + buttonName);
		
        StyleManager.CurrentStyle = buttonName;

        // LoadScene
		StartCoroutine(DressUpInCurrentStyleSuit());
	}

	IEnumerator DressUpInCurrentStyleSuit()
	{
		yield return StartCoroutine(LoadingManager.Instance.StartLoading());

		string currentStyle = StyleManager.CurrentStyle;

        string[] favoriteHairArray = StyleManager.GetAssetNames(CharacterSystem.MainCharacter.gender, AvatarCategory.FavoriteHair);
        string[] favoriteSuitArray = StyleManager.GetAssetNames(CharacterSystem.MainCharacter.gender, AvatarCategory.FavoriteSuit);

        Debug.Log("favoriteHairArray.Length: " + favoriteHairArray.Length + " , favoriteSuitArray.Length: " + favoriteSuitArray.Length);

        // Items change only when both favourite lists are non-empty; otherwise the character keeps
        // what it wears.
        if( favoriteHairArray.Length > 0 && favoriteSuitArray.Length > 0)
        {
			yield return StartCoroutine(AvatarTools.Instance.ChangeItemByID(favoriteHairArray[0]));
			yield return StartCoroutine(AvatarTools.Instance.ChangeItemByID(favoriteSuitArray[0]));
			yield return StartCoroutine(AvatarTools.Instance.ChangeItemByID("B_Q3_B_Acc_none"));
        }
		
		CharacterSystem.MainCharacter.style = currentStyle;

		// The style is stored on the character before the scene loads.
		SceneManager.LoadScene("Dress");
    }
}
