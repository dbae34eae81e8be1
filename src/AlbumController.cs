/*
 * Fills a scroll list with one button per file returned by Android.Galvorio.GetTDFiles. Each
 * button is a clone of the AvatarStand template and holds its TDFile, so a click can load that
 * file. On Android, the back key returns to the Menu scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using Android;
using UnityEngine.SceneManagement;

public class AlbumController : MonoBehaviour
{

    public RectTransform AvatarStand;
    public ScrollRect scrollRect;

    // Use this for initialization
    void Start() { 

        RectTransform instance;
        AvatarStandButton standBtn;
        List<TDFile> files = Android.Galvorio.GetTDFiles(128);
        Debug.Log("files.Count: " + files.Count);
        for (int i = 0; i < files.Count; i++) {
            instance = Instantiate<RectTransform>(AvatarStand);
            standBtn = instance.gameObject.GetComponent<AvatarStandButton>();
            string path = files[i].GetPath();
            // Only files with a non-empty path get a button name and a tDFile. The thumbnail below
            // is applied either way.
            if (!string.IsNullOrEmpty(path)) {
                Debug.Log("path: " + path);
                standBtn.name = files[i].GetFilename();
                standBtn.tDFile = files[i];
            }
            // find in children too
            RawImage newSprite = standBtn.GetComponentInChildren<RawImage>();
            if (newSprite != null)
            {
                newSprite.texture = files[i].GetThumbnail();
            }
            // Passing false to SetParent keeps the clone's local layout values, so the list
            // content positions it. Activating it last makes the clone visible even if the
            // template is inactive.
            instance.transform.SetParent(scrollRect.content.transform, false);
            instance.gameObject.SetActive(true);
        }
    }

    public void LoadScene(string scene) {
		SceneManager.LoadScene (scene);
    }

    // Update is called once per frame
    void Update() {
        // The Android back button arrives as Escape. On other platforms this check does nothing.
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKeyUp(KeyCode.Escape))
                SceneManager.LoadScene("Menu");
        }
	}
}
