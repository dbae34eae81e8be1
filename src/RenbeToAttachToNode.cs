/*
 * At start, attaches attachModel to the skin bone named nodeName, moving it to the bone's
 * position, and logs when no match is found.
 */
using UnityEngine;

public class RenbeToAttachToNode : MonoBehaviour {
	public Transform attachModel;
	public string nodeName;
	// Use this for initialization
	void Start () {
		SkinnedMeshRenderer smr = this.GetComponent<SkinnedMeshRenderer>();
		if(smr) {
			Transform[] bones = smr.bones;
			int i = 0;
			for(i=0; i<bones.Length; i++) {
				if(bones[i].name == nodeName) {
					attachModel.transform.parent = bones[i].transform;
					attachModel.position = bones[i].position;
					break;
				}
			}
			// The loop only ends with i equal to the bone count when no name matched.
			if(i==bones.Length) {
				Debug.Log("There is no node named: " + nodeName);
			}
		} else {
			Debug.Log("This is not skin mesh...");
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
