/*
 * Loads an animation prefab from Resources, moves its clip onto this object's Animation and plays
 * it; Update restarts playback whenever it stops, so the clip repeats.
 */
using UnityEngine;

public class test123 : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		GameObject ani = Resources.Load("animations/M_M_0016prefab") as GameObject;
		UnityEngine.Animation prefabAni = ani.GetComponent<UnityEngine.Animation>();
		AnimationClip clip = prefabAni.clip;
	
		UnityEngine.Animation myAni = GetComponent<UnityEngine.Animation>();
		myAni.Stop();
		myAni.clip = clip;
		myAni.Play();
		Debug.Log("Sucesss load animation....");
	}
	
	// Update is called once per frame
	void Update () {

		UnityEngine.Animation myAni = GetComponent<UnityEngine.Animation>();
		if (!myAni.isPlaying)
		{
			myAni.Play();
		}
	
	}

}
