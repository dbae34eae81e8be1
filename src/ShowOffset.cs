/*
 * Loads avatarId's offsets from the Resources folder and applies them through GalvorioFace at
 * start.
 */
using UnityEngine;

public class ShowOffset : MonoBehaviour {
	public string avatarId;

	void Start () {
		Debug.Log (avatarId);
		VertexOffset vo = GetComponent<VertexOffset>();
		vo.LoadByDataPath (avatarId);
		GalvorioFace hf = GetComponent<GalvorioFace> ();
		hf.SetUserFace ();
	}
}
