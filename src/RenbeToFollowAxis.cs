using UnityEngine;

public class RenbeToFollowAxis : MonoBehaviour {

	public Transform target;
	public bool up = false;
	public bool right = true;
	public bool forward = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Later assignments override earlier ones, so forward wins when several axes are enabled.
		if(right) this.transform.right = target.right;
		if(up) this.transform.up = target.up;
		if(forward) this.transform.forward = target.forward;
	}
}
