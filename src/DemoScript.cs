/*
 * Button handlers that each load a different scene by name.
 */
using UnityEngine;

public class DemoScript : MonoBehaviour {

	public void LoadNormalMode() {
		Application.LoadLevel("DralaTra");
	}

	public void LoadGroupMode() {
		Application.LoadLevel("4in1");
	}
}
