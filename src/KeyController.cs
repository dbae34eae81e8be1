using UnityEngine;

public class KeyController : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	    // Escape is also the Android back button. Application.Quit has no effect in the editor.
	    if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            Application.Quit();
        }
	}
}
