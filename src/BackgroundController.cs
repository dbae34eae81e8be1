/*
 * Shows the main character's avatar and cycles background images for that character's gender. The
 * chosen id is saved in CharacterSystem.MainCharacter.background. Start replays the avatar's saved
 * animation and restores the saved background when it is in the list. NextBackground steps a
 * shared index and loads that entry. Loading tries Resources first and otherwise decrypts through
 * LoadAssets, wrapped in LoadingManager start and end calls.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using DralaTra;

public class BackgroundController : MonoBehaviour
{
    // 初回遊戲使用背景
    public GameObject backgroundPanel;

    private List<string> backgroundList;

    /// <summary>
    /// The index is static, so it survives scene reloads and is shared by every instance.
    /// </summary>
    private static int backgroundIndex = 0;

    private int count;

    // Figma
    GameObject spawn;
	GameObject figma;
	Animation figmaAnim;

	void Start()
    {
		spawn = GameObject.Find("Spawn");
		// Without a Spawn object nothing is set up: there is no avatar, no list, and count stays
		// zero.
		if (spawn != null)
		{
			figma = GameObject.FindWithTag("Avatar");
			figmaAnim = figma.transform.GetComponent<Animation>();

			// Turning the avatar off and on runs its disable and enable callbacks before the saved
			// animation clip plays.
			figma.SetActive(false);
			figma.SetActive(true);
			figmaAnim.Play(CharacterSystem.MainCharacter.animation);

			// 得到背景的清單
			backgroundList = StyleManager.GetAssetNames(CharacterSystem.MainCharacter.gender, AvatarCategory.Background).ToList();
			count = backgroundList.Count;

			if (!string.IsNullOrEmpty(CharacterSystem.MainCharacter.background) && backgroundList.Contains(CharacterSystem.MainCharacter.background))
			{
				StartCoroutine(ChangeBackgroundImageByID(CharacterSystem.MainCharacter.background));
			}
		}
    }

    public void NextBackground(int next)
    {
        // Adding count before the modulo keeps a backward step non-negative. With 5 backgrounds,
        // index 0 and next -1 give (0 - 1 + 5) % 5 = 4.
        backgroundIndex = (backgroundIndex + next + count) % count;
        string id = backgroundList.ToArray()[backgroundIndex];

        StartCoroutine(ChangeBackgroundImageByID(id));
        
    }

    IEnumerator ChangeBackgroundImageByID(string id)
    {
		// Backgrounds found under Resources/UI are used directly. Any other id goes through
		// LoadAssets with the lowercased id plus the original id.
		Texture2D texture = Resources.Load("UI/"+id) as Texture2D;;
		if (texture == null) {
			yield return StartCoroutine(Singleton<LoadingManager>.Instance.StartLoading());

			yield return StartCoroutine(Singleton<LoadAssets>.Instance.DecryptAndLoadAsset(id.ToLower(), id, false, true));
			texture = Singleton<LoadAssets>.Instance.GetDecryptedAsset () as Texture2D;

			Debug.Log(texture);
			// A failed decrypt resets the shared index to the first entry and leaves both the
			// current texture and the saved background unchanged.
			if (texture == null) {
				backgroundIndex = 0;
			} else {
				backgroundPanel.GetComponent<RawImage>().texture = texture;
				CharacterSystem.MainCharacter.background = id;
			}
			yield return StartCoroutine(Singleton<LoadingManager>.Instance.EndLoading());
		} else {
	        // 背景加入與設定
			backgroundPanel.GetComponent<RawImage>().texture = texture;
			CharacterSystem.MainCharacter.background = id;
		}

		// stretch to fill the panel
		backgroundPanel.GetComponent<RawImage>().rectTransform.anchorMax = Vector2.one;
		backgroundPanel.GetComponent<RawImage>().rectTransform.anchorMin = Vector2.zero;
		backgroundPanel.GetComponent<RawImage>().rectTransform.localPosition = Vector3.zero;
		backgroundPanel.GetComponent<RawImage>().rectTransform.sizeDelta = Vector2.zero;
    }

}
