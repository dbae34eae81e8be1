/*
 * Drives the main menu. After start, the two buttons light up to white in turn, and buttons either
 * load a scene by name or open the native camera. A photo path from the camera is turned into a
 * file and loaded as a character. On Android the back key quits the app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Android;

public class MenuController : MonoBehaviour
{
    public Button StartButton;      // Start Button
    public Button LibraryButton;    // Library Button

    void Start()
    {
        StartCoroutine(LightUp(1));


    }

    /// <summary>
    /// Waits half the given time before each button, so LightUp(1) lights Start at 0.5 s and
    /// Library at 1 s, enabling the Library button only then.
    /// </summary>
    IEnumerator LightUp(int seconds)
    {
        yield return new WaitForSeconds(seconds / 2f);
        StartButton.image.color = Color.white;
        StartButton.GetComponentInChildren<Text>().color = Color.white;

        yield return new WaitForSeconds(seconds / 2f);
        LibraryButton.image.color = Color.white;
        LibraryButton.GetComponentInChildren<Text>().color = Color.white;
		LibraryButton.enabled = true;
    }

    public void LoadNextScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }


    public void OpenCamera()
    {

        // The camera reports back by method name to an object called Controller: OnCameraSuccess
        // receives the photo path, and OnCameraFail is called otherwise.
        Galvorio.StartCamera(
            "Controller",
            "OnCameraSuccess",
            "OnCameraFail"
        );
		
    }

    void OnCameraSuccess(string path)
    {
        Debug.Log(path);

        TDFile file = Galvorio.GetTDFileFrom(path);
		StartCoroutine(Singleton<CharacterManager>.Instance.LoadCharacter(file));
    }

    void OnCameraFail()
    {
        Debug.Log("No path returned.");
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }

    
   
    
}
