/*
 * Loads a text description of reference vertex positions, normals and a list of vertex indices,
 * either from Resources or over HTTP. It parses that text into a MeshStruct and writes the listed
 * vertices and normals into a copy of this object's skinned mesh. Both import paths feed the same
 * ParseRefInfo then SetupRefInfoToMesh sequence. The HTTP path is a coroutine and must be started
 * with StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain data holder filled by ParseRefInfo; vertices and normals have numOfFacialVtx entries and
/// vertexMasks has numVertexMasks entries.
/// </summary>
[Serializable]
public class MeshStruct
{
	public int numOfFacialVtx;
	public int numOfFacial;
	public Vector3[] vertices;
	public Vector3[] normals;
	public int numVertexMasks;
	public int[] vertexMasks;
}

[Serializable]
public class RenbeToRefInfoImporter : MonoBehaviour
{
	public virtual void ImportFileFromPath(object filePath)
	{
		string text = ((TextAsset)Resources.Load(filePath as string, typeof(TextAsset))).ToString();

		MeshStruct refInfo = ParseRefInfo(text);
		SetupRefInfoToMesh(refInfo);
	}

	public virtual IEnumerator ImportFileFromHTTP(object httpPath)
	{
		WWW w = new WWW(httpPath as string);
		// Parsing waits until the download finishes, so w.text is complete.
		yield return w;
		MeshStruct refInfo = ParseRefInfo(w.text);
		SetupRefInfoToMesh(refInfo);
	}

	public virtual MeshStruct ParseRefInfo(object text)
	{
		// Concatenating with an empty string turns the object into a string; a null argument
		// becomes an empty string.
		string ResultString = string.Empty + text;
		string[] tokens = ResultString.Split('\n');
		Vector3[] vertices = null;
		Vector3[] normals = null;
		int[] vertexMasks = null;
		int NumVtx = 0;
		int NumFacial = 0;
		int NumVertexMasks = 0;
		MeshStruct meshStruct = new MeshStruct();
		int cntVtx = 0;
		int cntVertexMasksIdx = 0;
		string str_FacialVtx = "NumFacialVertices:";
		string str_Facial = "NumFacialExpressions:";
		string str_VertexMasks = "NumVertexMasks:";
		bool hasFacial = false;
		bool hasVertexMasks = false;

		// Parsing information.
		for (int i = 0; i < tokens.Length; i++)
		{
			string token = tokens[i];
			string[] stokens = token.Split(' ');
			if (token.Length == 0)
				continue;

			// Headers are matched anywhere in a line. Data lines are told apart by token count, so
			// the header lines must come before the data they size.
			if (hasFacial == false && token.IndexOf(str_FacialVtx) != -1)
			{
				NumVtx = int.Parse(token.Substring(str_FacialVtx.Length).Trim());
				vertices = new Vector3[NumVtx];
				normals = new Vector3[NumVtx];
			}
			else
			if (hasFacial == false && token.IndexOf(str_Facial) != -1)
			{
				NumFacial = int.Parse(token.Substring(str_Facial.Length).Trim());
				hasFacial = true;
			}
			else
			if (hasVertexMasks == false && token.IndexOf(str_VertexMasks) != -1)
			{
				NumVertexMasks = int.Parse(token.Substring(str_VertexMasks.Length).Trim());
				vertexMasks = new int[NumVertexMasks];
				hasVertexMasks = true;
			}
			else
			if (hasFacial == true && stokens.Length == 6)
			{
				if (cntVtx / NumVtx == 0)
				{
					// The x coordinate of each position is negated, while the normal's components
					// are stored unchanged.
					vertices[cntVtx % NumVtx] = new Vector3(-float.Parse(stokens[0]), float.Parse(stokens[1]), float.Parse(stokens[2]));
					normals[cntVtx % NumVtx] = new Vector3(float.Parse(stokens[3]), float.Parse(stokens[4]), float.Parse(stokens[5]));
				}
				cntVtx++;
			}
			else
			if (hasVertexMasks == true && stokens.Length == 1)
			{
				vertexMasks[cntVertexMasksIdx] = int.Parse(stokens[0]);
				cntVertexMasksIdx++;
			}
		}
		meshStruct.vertices = vertices;
		meshStruct.normals = normals;
		meshStruct.numOfFacialVtx = NumVtx;
		meshStruct.numOfFacial = NumFacial;
		meshStruct.numVertexMasks = NumVertexMasks;
		meshStruct.vertexMasks = vertexMasks;
		return meshStruct;
	}

	public virtual void SetupRefInfoToMesh(object refInfo)
	{
		Mesh mesh = ((SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer))).sharedMesh;
		// Edits go to an instantiated copy, so the shared mesh asset itself is left unchanged.
		Mesh mesh_new = UnityEngine.Object.Instantiate(mesh);
		MeshStruct refMesh = refInfo as MeshStruct;
		Vector3[] vertices = mesh_new.vertices;
			Vector3[] normals = mesh_new.normals;
		if (refMesh != null && mesh_new)
		{
			int index = 0;
			// Each listed index replaces the position and normal at that same index, so indices
			// must be valid for both the mesh and the parsed arrays.
			for (int i = 0; i < refMesh.numVertexMasks; i++)
			{
				index = refMesh.vertexMasks[i];
				Debug.Log("Before vertices: " + vertices[index][0] + " , " + vertices[index][1] + " , " + vertices[index][2]);
				vertices[index] = refMesh.vertices[index];
				Debug.Log("After vertices: " + vertices[index][0] + " , " + vertices[index][1] + " , " + vertices[index][2]);
				normals[index] = refMesh.normals[index];
			}
			// The edited arrays are assigned back to the mesh, and the copy then replaces the
			// renderer's shared mesh.
			mesh_new.vertices = vertices;
			mesh_new.normals = normals;
			((SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer))).sharedMesh = mesh_new;
		}
		else
		{
			Debug.LogError("SetupRefInfoToMesh() as MeshStruct failed.");
		}
	}

	public virtual void Main()
	{
		StartCoroutine(ImportFileFromHTTP("xxx"));
	}
}
