using UnityEngine;

public class GalvorioFace : MonoBehaviour {

	private Mesh _defaultMesh;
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
		_defaultMesh = (Mesh)Mesh.Instantiate(GetComponent<SkinnedMeshRenderer>().sharedMesh);
	}
	
	private void SetGalvorioFace()
	{
		if(vertexOffset == null)
		{
			vertexOffset = GetComponent<VertexOffset>();
		}
		tempVertex = _defaultMesh.vertices;
		GalvorioVertexOffset = vertexOffset.GetVertexOffset (0);
		for(int i=0; i<GalvorioVertexOffset.Length; i++) {
			tempVertex[i] += GalvorioVertexOffset[i];
		}
		_defaultMesh.vertices = tempVertex;
		GetComponent<SkinnedMeshRenderer>().sharedMesh = _defaultMesh;
	}
	
}
