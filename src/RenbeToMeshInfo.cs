/*
 * Logs the vertex count of the mesh on this object, reading the shared mesh from a MeshFilter if
 * there is one, otherwise from a SkinnedMeshRenderer.
 */
using System;
using UnityEngine;

[Serializable]
public class RenbeToMeshInfo : MonoBehaviour
{
	public virtual void checkMeshInfo()
	{
		MeshFilter meshfilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		Mesh mesh;
		Vector3[] meshVertices;
		Vector3[] meshNormals;
		// With no MeshFilter, the mesh comes from the SkinnedMeshRenderer's shared mesh. Normals
		// are read in both branches, but only the vertex count is logged.
		if (!meshfilter)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer));
			mesh = skinnedMeshRenderer.sharedMesh;
			meshVertices = mesh.vertices;
			meshNormals = mesh.normals;
			Debug.Log("Vertex count:" + meshVertices.Length);
		}
		else
		{
			mesh = meshfilter.sharedMesh;
			meshVertices = mesh.vertices;
			meshNormals = mesh.normals;
			Debug.Log("Vertex count:" + meshVertices.Length);
		}
	}

	public virtual void Main()
	{
		checkMeshInfo();
	}
}
