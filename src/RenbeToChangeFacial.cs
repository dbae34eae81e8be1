/*
 * Blends a copy of srcMesh's mesh toward one of three facial expressions stored as JSON in
 * Resources. Start reads a config whose fear, smile and normal entries name the expression files,
 * and keeps each file's vertex, normal and mask arrays. A ChangeTo call picks the expression and
 * restarts the blend; from then on, Update recomputes the blend each frame and assigns the copy to
 * srcMesh.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class RenbeToChangeFacial : MonoBehaviour {
	public SkinnedMeshRenderer srcMesh;
	bool _bPlayFacialAnimation = false;
	/// <summary>
	/// Vertices are a flat x, y, z list indexed by vertex; masks list the indices of the vertices
	/// that move.
	/// </summary>
	class FaceMesh {
		public JSONArray vertices;
		public JSONArray normals;
		public JSONArray masks;
	}
	Dictionary<string, FaceMesh> _facials = new Dictionary<string, FaceMesh>();

	const string configPath = "facialExpressions/config";
	const string SmileType  = "smile";
	const string FearType   = "fear";
	const string NormalType = "normal";

	Mesh _originMesh;
	Mesh _cloneMesh;
	
	float _deltaTime;

	string _facialType;

	public float morphSpeed = 1;
	public bool loop = true;
	// Use this for initialization
	void Start () {
		_originMesh = Instantiate(srcMesh.sharedMesh);
		_cloneMesh = Instantiate(srcMesh.sharedMesh);
		TextAsset file = Resources.Load(configPath) as TextAsset;
		JSONNode root = JSON.Parse(file.ToString());
		// An expression missing from the config is not loaded; choosing it later throws a
		// KeyNotFoundException in PlayFacialAnimation.
		if(root[FearType] != null) {
			string fear_data = root[FearType].Value;
			TextAsset fear = Resources.Load(fear_data) as TextAsset;
			Debug.Log("fear is "+fear.ToString());
			JSONNode js = JSON.Parse(fear.ToString());
			FaceMesh fm = new FaceMesh();
			fm.vertices = js["vertices"].AsArray;
			fm.normals = js["normals"].AsArray;
			fm.masks = js["masks"].AsArray;
			_facials[FearType] = fm;
		}
		if(root[SmileType] != null) {
			string smile_data = root[SmileType].Value;
			TextAsset smile = Resources.Load(smile_data) as TextAsset;
			JSONNode js = JSON.Parse(smile.ToString());
			FaceMesh fm = new FaceMesh();
			fm.vertices = js["vertices"].AsArray;
			fm.normals = js["normals"].AsArray;
			fm.masks = js["masks"].AsArray;
			_facials[SmileType] = fm;
		}
		if(root[NormalType] != null) {
			string normal_data = root[NormalType].Value;
			TextAsset normal = Resources.Load(normal_data) as TextAsset;
			JSONNode js = JSON.Parse(normal.ToString());
			FaceMesh fm = new FaceMesh();
			fm.vertices = js["vertices"].AsArray;
			fm.normals = js["normals"].AsArray;
			fm.masks = js["masks"].AsArray;
			_facials[NormalType] = fm;
		}
	}

	// Update is called once per frame
	void Update () {
		if(_bPlayFacialAnimation) {
			// Once the factor reaches 1, looping wraps it, so 1.3 becomes 0.3; without loop,
			// nothing more changes and the last blended face stays shown.
			if(_deltaTime >= 1) {
					if(!loop) {
						return;
					}
					_deltaTime %= 1 ;
					}
					// The blend is drawn before the factor advances, so the first frame after a
					// ChangeTo call shows the mesh at factor 0.
					PlayFacialAnimation();
					_deltaTime += Time.deltaTime * morphSpeed;
		}
	}

	public void ChangeToFearFacial() {
		_bPlayFacialAnimation = true;
		_facialType = FearType;
		_deltaTime = 0;
	}
	
	public void ChangeToSmileFacial() {
		_bPlayFacialAnimation = true;
		_facialType = SmileType;
		_deltaTime = 0;
	}
	public void ChangeToNormalFacial() {
		_bPlayFacialAnimation = true;
		_facialType = NormalType;
		_deltaTime = 0;
	}

	void PlayFacialAnimation() {
		// Starts from the unchanged vertices on every call, so the result is origin plus factor
		// times offset, not a build-up across frames.
		Vector3[] _originVertices = _originMesh.vertices;
		Vector3 Direction;
		//And the local vector 
		Vector3 myVector = new Vector3();
		FaceMesh fm = _facials[_facialType];
		int idx = 0;
		for(int j=0; j<fm.masks.Count; j++) {
			idx = fm.masks[j].AsInt;
			// Vertex idx takes its coordinates from entries idx*3 to idx*3+2; for idx 5, those are
			// entries 15, 16 and 17.
			myVector.Set(fm.vertices[idx*3].AsFloat, fm.vertices[idx*3+1].AsFloat, fm.vertices[idx*3+2].AsFloat);
			Direction = myVector - _originVertices[idx];
			_originVertices[idx] = _originVertices[idx] + _deltaTime * Direction;
			}
		// change mesh
		_cloneMesh.vertices = _originVertices;
		srcMesh.sharedMesh = _cloneMesh;
	}
}
