/*
 * Builds the face shape by adding VertexOffset's face 0 offsets to the renderer's starting mesh
 * and shows the result on a private copy of that mesh.
 */
using UnityEngine;

public class GalvorioFace : MonoBehaviour {

	private Mesh _defaultMesh;
	// The mesh the offsets are added to: the renderer's mesh before this component put its copy there.
	private Mesh _originalMesh;
	private Vector3[] GalvorioVertexOffset = new Vector3[VertexOffset.VertexCount];
	private Vector3[] tempVertex = new Vector3[VertexOffset.VertexCount];
	private VertexOffset vertexOffset;

	public void SetUserFace()
	{
		InstantiateMesh ();
		SetGalvorioFace();
	}
	
	private void InstantiateMesh()
	{
		Mesh shared = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		if(shared != _defaultMesh)
		{
			_originalMesh = shared;
			_defaultMesh = Mesh.Instantiate(shared);
		}
	}
	
	private void SetGalvorioFace()
	{
		if(vertexOffset == null)
		{
			vertexOffset = GetComponent<VertexOffset>();
		}
		// The sum always starts from _originalMesh, whose vertices getter returns a fresh array,
		// so repeated calls do not stack offsets.
		tempVertex = _originalMesh.vertices;
		GalvorioVertexOffset = vertexOffset.GetVertexOffset (0);
		// The loop runs over the offsets, so the mesh needs at least VertexOffset.VertexCount
		// vertices.
		for(int i=0; i<GalvorioVertexOffset.Length; i++) {
			tempVertex[i] += GalvorioVertexOffset[i];
		}
		_defaultMesh.vertices = tempVertex;
		GetComponent<SkinnedMeshRenderer>().sharedMesh = _defaultMesh;
	}
	
}
