/*
 * Button handler that loads the avatar view scene by name.
 */
using UnityEngine;

public class MainMenuHandler : MonoBehaviour {

	public void StartPressed() {
		Application.LoadLevel("20 Avatar View");
	}
}
