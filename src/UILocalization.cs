/*
 * Localizes one UI element on Start. It switches SmartLocalization's LanguageManager to the device
 * culture if supported, otherwise to zh-CN. It then fills the element according to uiCategory.
 * Image kinds load from StyleManager's UILocalization category by folderName/imageName, and
 * buttons also get a pressed sprite from pressedImageName. Text elements end with the language
 * manager's value for key.
 */
using UnityEngine;
using SmartLocalization;
using DralaTra;

public class UILocalization : MonoBehaviour 
{
	public string folderName;
	public string imageName;
	public string pressedImageName;

    public string textJP;
	public string textZH;
	public string textEN;

	public string key;

	public UICategory uiCategory;

	
	// Use this for initialization
	void Start () 
	{
		
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.VerboseLogging = true;


		SmartCultureInfo deviceCulture = languageManager.GetDeviceCultureIfSupported();
		
		Debug.Log(deviceCulture);
		
		if (deviceCulture != null)
		{
			languageManager.ChangeLanguage(deviceCulture);
		}
		else
		{
            languageManager.ChangeLanguage("zh-CN");
		}
		

		// E.g. folderName "menu" and imageName "start" give "menu/start".
		string fn = folderName + "/" + imageName;
		string pFn = folderName + "/" + pressedImageName;

        if (uiCategory == UICategory.RawImage)
		{
			GetComponent<UnityEngine.UI.RawImage>().texture = StyleManager.GetTexture2DFromIDAndCategory(fn, ImageCategory.UILocalization);
		}
		else if (uiCategory == UICategory.Image)
		{
			GetComponent<UnityEngine.UI.Image>().sprite = StyleManager.GetSpriteFromIDAndCategory(fn, ImageCategory.UILocalization);
		}
		else if (uiCategory == UICategory.Button)
		{
			// The new SpriteState sets only the pressed sprite, so any other state sprites on the
			// Button are cleared.
			var spriteState = new UnityEngine.UI.SpriteState();
			
			GetComponent<UnityEngine.UI.Image>().sprite = StyleManager.GetSpriteFromIDAndCategory(fn, ImageCategory.UILocalization);
			spriteState.pressedSprite = StyleManager.GetSpriteFromIDAndCategory(pFn, ImageCategory.UILocalization);
			GetComponent<UnityEngine.UI.Button>().spriteState = spriteState;
		}
		else if (uiCategory == UICategory.Text)
		{
			// This Chinese or English choice is replaced by the key's value two statements later,
			// so it appears only in the debug log.
			if(Application.systemLanguage == SystemLanguage.Chinese || 
			   Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.ChineseSimplified)
			{
                GetComponent<UnityEngine.UI.Text>().text = textZH;
			}
			else
			{
                GetComponent<UnityEngine.UI.Text>().text = textEN;
			}

            Debug.Log("Getting translation" + GetComponent<UnityEngine.UI.Text>().text);
            GetComponent<UnityEngine.UI.Text>().text = languageManager.GetTextValue(key);
		}
		
	}
}
