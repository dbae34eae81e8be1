using UnityEngine;

public class RenbeToChangeMesh : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Swaps in the face model's mesh. The instantiated copy remains in the scene.
		GameObject newMeshObj = Resources.Load<GameObject>("face_models/Face_BigSmile");
		newMeshObj = Instantiate(newMeshObj);
		Mesh newMesh = newMeshObj.GetComponent<MeshFilter>().sharedMesh;
		Debug.Log("Model loaded success.");
		this.GetComponent<SkinnedMeshRenderer>().sharedMesh = newMesh;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
