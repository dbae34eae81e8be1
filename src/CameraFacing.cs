/*
 * Each frame, turns this object so its forward matches the camera's down direction and its up
 * matches the camera's forward.
 */
using UnityEngine;

public class CameraFacing : MonoBehaviour {

    public Camera targetCamera;

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        transform.LookAt(transform.position + targetCamera.transform.rotation * Vector3.down, 
            targetCamera.transform.rotation * Vector3.forward);

	}
}
