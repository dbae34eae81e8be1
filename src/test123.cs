using UnityEngine;

public class test123 : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Takes the clip from the Animation on the Resources prefab and plays it on this object's
		// Animation instead.
		GameObject ani = Resources.Load("animations/M_M_0016prefab") as GameObject;
		UnityEngine.Animation aniClip = ani.GetComponent<UnityEngine.Animation>();
		AnimationClip clip = aniClip.clip;
	
		UnityEngine.Animation aniResource = GetComponent<UnityEngine.Animation>();
		aniResource.Stop();
		aniResource.clip = clip;
		aniResource.Play();
		Debug.Log("Sucesss load animation....");
	}
	
	// Update is called once per frame
	void Update () {

		// Restarts playback whenever it stops, so the clip repeats for as long as this runs.
		UnityEngine.Animation ani_0 = GetComponent<UnityEngine.Animation>();
		if (!ani_0.isPlaying)
		{
			ani_0.Play();
		}
	
	}

}
