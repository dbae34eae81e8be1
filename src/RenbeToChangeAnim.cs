/*
 * At start, loads six animation clips from prefabs in Resources, adds each to this object's
 * Animation and keeps them in clipList in load order, with the first as the current clip.
 * ChangeAnimation steps to the next clip and wraps after the last, and Update restarts playback
 * whenever nothing is playing.
 */
using System.Collections;
using UnityEngine;

public class RenbeToChangeAnim : MonoBehaviour {
	private int animCount = 0;
	private ArrayList clipList = new ArrayList();

	public void ChangeAnimation() {
		Animation an = this.GetComponent<Animation>();
		animCount++;
		// With six clips, calls move animCount through 1 to 5, then 6 wraps back to 0.
		if(animCount >= clipList.Count) {
			animCount = 0;
		}
		// Stopping first lets Update call Play on the next frame with the newly set clip.
		an.Stop();
		an.clip = clipList[animCount] as AnimationClip;
	}
	void Start () {
		GameObject cell = (GameObject)Resources.Load("animations/M_F_0001prefab");
		Animation cellAnim = cell.GetComponent<Animation>();
		Animation aa = this.GetComponent<Animation>();
		aa.AddClip(cellAnim.clip, cellAnim.clip.name);
		clipList.Add(cellAnim.clip);
		aa.Stop();
		aa.clip = cellAnim.clip;

		cell = (GameObject)Resources.Load("animations/M_F_5014prefab");
		cellAnim = cell.GetComponent<Animation>();
		aa.AddClip(cellAnim.clip, cellAnim.clip.name);
		clipList.Add(cellAnim.clip);

		cell = (GameObject)Resources.Load("animations/M_F_5015prefab");
		cellAnim = cell.GetComponent<Animation>();
		aa.AddClip(cellAnim.clip, cellAnim.clip.name);
		clipList.Add(cellAnim.clip);

		cell = (GameObject)Resources.Load("animations/M_M_0009prefab");
		cellAnim = cell.GetComponent<Animation>();
		aa.AddClip(cellAnim.clip, cellAnim.clip.name);
		clipList.Add(cellAnim.clip);

		cell = (GameObject)Resources.Load("animations/M_M_0016prefab");
		cellAnim = cell.GetComponent<Animation>();
		aa.AddClip(cellAnim.clip, cellAnim.clip.name);
		clipList.Add(cellAnim.clip);

		cell = (GameObject)Resources.Load("animations/M_M_5008prefab");
		cellAnim = cell.GetComponent<Animation>();
		aa.AddClip(cellAnim.clip, cellAnim.clip.name);
		clipList.Add(cellAnim.clip);
	}
	
	// Update is called once per frame
	void Update () {
		Animation aa = this.GetComponent<Animation>();
		if(!aa.isPlaying) {
			aa.Play();
		}
	}
}
