/*
 * Loads sixteen face shapes, each 959 positions and normals, from a RefInfo text file and stores
 * them reordered into the mesh's vertex order. Awake reads the reorder table from Resources, so it
 * must run before Load or LoadByDataPath; GetVertex and GetNormal then return a face by index, all
 * zeros until a load has filled it.
 */
using System.IO;
using System.Globalization;
using UnityEngine;

public class RefInfo : MonoBehaviour {

	public static readonly int VertexCount = 959;

	// The number of faces , total is 16
	// and the number of targets line
	private const int FaceCount = 16;
	private const int TargetLine = 7;

	private Vector3[][] vertexNewIndex;
	private Vector3[][] normalNewIndex;

	private int[] vertexIndex;
	private int vertexTempIndex;

	void Awake()
	{
		vertexNewIndex = new Vector3[FaceCount][];
		normalNewIndex = new Vector3[FaceCount][];

		for(int i=0;i<FaceCount;i++)
		{
			vertexNewIndex[i] = new Vector3[VertexCount];
			normalNewIndex[i] = new Vector3[VertexCount];
		}
		vertexIndex = new int[VertexCount];
		
		TextAsset sequenceText = Resources.Load("unity_vs_dae_alltext") as TextAsset;
		string sequenceFile = sequenceText.text;

		//We only want to get some data from vertex and normal
		//we don't need to do anything in vt
		string[] sequence = sequenceFile.Split(' ');
		// The table is space-separated pairs and only the second of each pair is kept, at the
		// pair's position: 0 5 1 3 gives vertexIndex[0]=5 and vertexIndex[1]=3.
		for(int j=0;j<sequence.Length;j+=2)
		{
			vertexTempIndex = int.Parse(sequence[j+1]);
			this.vertexIndex[j/2] = vertexTempIndex;
		}
	}
	
	/// <summary>
	/// Slot i of the output takes file vertex vertexIndex[i], so with vertexIndex[0]=5 the sixth
	/// vertex line of a face becomes vertex 0.
	/// </summary>
	private void TranslateIndex(int index,Vector3[] v,Vector3[] n)
	{
		Vector3[] a = new Vector3[VertexCount];
		Vector3[] b = new Vector3[VertexCount];
	
		for(int i=0;i<VertexCount;i++)
		{
			a[i] = v[vertexIndex[i]];
			b[i] = n[vertexIndex[i]];
		}
		vertexNewIndex[index] = a;
		normalNewIndex[index] = b;
	}	

	public void LoadByDataPath(string avatarId)
	{
		LoadByWhichPath(avatarId, "dataPath");
	}

	public void Load(string avatarId)
	{
		LoadByWhichPath(avatarId, "persistentDataPath");
	}

	private void LoadByWhichPath(string avatarId, string pathName)
	{

		Vector3[] v = new Vector3[VertexCount];
		Vector3[] n = new Vector3[VertexCount];
		Vector3 v3 = new Vector3(0f,0f,0f);
		Vector3 v3_2 = new Vector3(0f,0f,0f);
		string fullFileName = string.Empty;

		if(pathName == "dataPath")
		{
			fullFileName = Application.dataPath + "/Resources/" + avatarId + "_RefInfo.txt";
		}
		else if(pathName == "persistentDataPath")
		{
			fullFileName = Application.persistentDataPath + "/" + avatarId + "_RefInfo.txt";
		}

		using (StreamReader sr = new StreamReader(fullFileName))
		{

		//data in unity coordinate
		//for simplification, the index of face also construct here
		for(int i=1;i<TargetLine;i++)
		{
			string nextLine = sr.ReadLine();
		}

		//there are 16 faces
		for(int i=0;i<FaceCount;i++)
		{
			// Each face starts with one index line that is read and not used.
			string faceIndex = sr.ReadLine();
			//total number of the vertices is 959
			for(int j=0;j<VertexCount;j++)
			{
				string vertexLine = sr.ReadLine();
				string[] vertexOneLine = vertexLine.Split(' ');
				// Positions take the first three values divided by 39.37 with x negated; normals
				// take the last three as they are. Example: 39.37 0 -78.74 gives position (-1, 0,
				// -2).
				for(int k=0;k<6;k++)
				{
					if(k==0)
						v3.x = -float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture)/39.37f;
					else if(k==1)
						v3.y = (float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture))/39.37f;
					else if(k==2)
						v3.z = (float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture))/39.37f;
					else if(k==3)
						v3_2.x = (float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture));
					else if(k==4)
						v3_2.y = (float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture));
					else if(k==5)
						v3_2.z = (float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture));
				}
				v[j] = v3;
				n[j] = v3_2;
			}
			// v and n are reused for every face; TranslateIndex copies them into new arrays, so
			// earlier faces are not overwritten.
			TranslateIndex(i,v,n);
		}
		}
	}

	public Vector3[] GetVertex(int index)
	{
		return vertexNewIndex[index];
	}

	public Vector3[] GetNormal(int index)
	{
		return normalNewIndex[index];
	}

}
