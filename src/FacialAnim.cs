/*
 * Each frame, blends a copy of this renderer's mesh from its original vertices toward the matching
 * vertices of the target mesh, then shows that copy.
 */
using UnityEngine;

public class FacialAnim : MonoBehaviour {
	public MeshFilter targetMesh;

	Mesh _originMesh;
	Mesh _cloneMesh;

	float _deltaTime;

	public float morphSpeed = 1;
	public bool loop = true;

	// Use this for initialization
	void Start () {
		_originMesh = Instantiate(this.GetComponent<SkinnedMeshRenderer>().sharedMesh);
		_cloneMesh = Instantiate(this.GetComponent<SkinnedMeshRenderer>().sharedMesh);
	}

	// Update is called once per frame
	void Update () {
		int iCount = _originMesh.vertexCount;
		Vector3[] _originVertices = _originMesh.vertices;
		Mesh _targetMesh = targetMesh.sharedMesh;
		// The blend factor grows by morphSpeed per second; looping wraps it, so 1.2 becomes 0.2
		// and the face snaps back and morphs again, while without loop updates stop.
		_deltaTime += Time.deltaTime * morphSpeed;
		if(_deltaTime >= 1) {
			if(!loop) {
					return;
					}
			_deltaTime %= 1 ;
		}
		for( int i = 0 ; i < iCount ; ++i ) {
				if(_targetMesh.vertices[i].Equals(_originVertices[i])) {
					continue;
					}
				Vector3 Direction = _targetMesh.vertices[i] - _originVertices[i];
				_originVertices[i] = _originVertices[i] + _deltaTime * Direction;
				}
		// change mesh
		_cloneMesh.vertices = _originVertices;
		this.GetComponent<SkinnedMeshRenderer>().sharedMesh = _cloneMesh;
	}
}
