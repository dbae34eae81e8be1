using UnityEngine;

public class GetBoneInfo : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Lists the bone names in skinning order, or logs a notice when there is no
		// SkinnedMeshRenderer.
		SkinnedMeshRenderer smr = this.GetComponent<SkinnedMeshRenderer>();
		if(smr) {
			Transform[] bones = smr.bones;
			for(int i=0; i<bones.Length; i++) {
				Debug.Log("skin bone name: "+bones[i].name);
			}
		} else {
			Debug.Log("This is not skin mesh...");
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
