using UnityEngine;

public class Mover : MonoBehaviour
{
	// Use this for initialization
	void Start() {

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Orbits the world origin around the y axis at 100 degrees per second, independent of
		// frame rate.
		transform.RotateAround(Vector3.zero, Vector3.up, Time.deltaTime * 100f);
	}
}
