/*
 * Loads the saved characters and fills a scroll list with one AvatarStandButton per character. It
 * clones the AvatarStand template but links each button to a Character instead of a TDFile.
 * LoadScene switches scenes by name.
 */
using UnityEngine;
using UnityEngine.UI;

using DralaTra;
using UnityEngine.SceneManagement;

public class LibraryController : MonoBehaviour {

    public RectTransform AvatarStand;
    public ScrollRect scrollRect;
    

    // Use this for initialization
    void Start () {
        // Load runs first so that CharList is filled before the loop reads it.
        CharacterSystem.Load();
        RectTransform instance;
        AvatarStandButton standBtn;
        foreach (Character character in CharacterSystem.CharList) {
            instance = Instantiate<RectTransform>(AvatarStand);
            standBtn = instance.gameObject.GetComponent<AvatarStandButton>();
            // Assigning character goes through the button's setter, which logs the facial
            // expression.
            standBtn.character = character;
            // Buttons are named by gender, so characters of the same gender share a name.
            standBtn.name = character.gender.ToString();
            RawImage thumbnailImage = standBtn.GetComponentInChildren<RawImage>();
            print(thumbnailImage);
            print(character.thumbnail);
            print(character.thumbnailPath);
            if (thumbnailImage != null)
            {
                thumbnailImage.texture = character.thumbnail;
            }
            instance.transform.SetParent(scrollRect.content.transform, false);
            instance.gameObject.SetActive(true);
        }
	}

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
