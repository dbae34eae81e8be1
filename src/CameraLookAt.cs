/*
 * Turns this object toward the target each frame, when one is set.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour {

    public GameObject target;

	void Start () {
	
	}
	
	void Update () {
        if (target) {
            this.transform.LookAt(target.transform);
        }
    }
}
