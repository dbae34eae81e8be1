using UnityEngine;

public class SceneSetting : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// This is only a request. It is ignored while a vSync count is set.
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
