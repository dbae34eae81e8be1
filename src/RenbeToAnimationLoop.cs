using UnityEngine;

public class RenbeToAnimationLoop : MonoBehaviour {

	public bool loop = false;

	private Animation anim;

	// Use this for initialization
	void Start () {
		anim = this.GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
		// Replays the default clip whenever it stops. A missing Animation component is ignored.
		if( loop && anim && !anim.isPlaying )
		{
			anim.Play();
		}

	}
}
