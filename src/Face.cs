/*
 * Replaces the renderer's face shape with the first face RefInfo has loaded, working on a private
 * copy of the mesh so the shared mesh asset is not edited.
 */
using UnityEngine;

public class Face : MonoBehaviour {

	private Mesh _amDefaultMesh;
	private Vector3[] amDefaultMeshVertex = new Vector3[RefInfo.VertexCount];
	private RefInfo refInfo;

	public void SetUserFace()
	{
		InstantiateMesh ();
		SetAmDefaultFace();
	}

	private void InstantiateMesh()
	{
		Mesh shared = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		// A later call reuses the copy it made, whose vertices are all set again.
		if(shared != _amDefaultMesh)
			_amDefaultMesh = Mesh.Instantiate(shared);
	}

	private void SetAmDefaultFace()
	{
		if(refInfo == null)
		{
			refInfo = GetComponent<RefInfo>();
		}
		//If index = 0, that means the shape is the same as AMdefault.
		amDefaultMeshVertex = refInfo.GetVertex(0);
		_amDefaultMesh.vertices = amDefaultMeshVertex;
		GetComponent<SkinnedMeshRenderer>().sharedMesh = _amDefaultMesh;
	}
	
}
