/*
 * Scene-navigation buttons for the export screen. On start it hides the "Spawn" object if one
 * exists and shows it again when this component is disabled, so it reappears after the scene is
 * left.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExportController : MonoBehaviour
{

    private GameObject spawn;

    void Start()
    {
        spawn = GameObject.Find("Spawn");
        if (spawn != null)
        {
            spawn.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (spawn != null)
        {
            spawn.SetActive(true);
        }
    }

    public void BackToDress()
    {
        SceneManager.LoadScene("Dress");
    }

    public void GoToPhoto()
    {
        SceneManager.LoadScene("Photo");
    }

    public void GoToVideo()
    {
        SceneManager.LoadScene("Video");
    }
}
