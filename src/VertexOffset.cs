/*
 * Loads one set of 8072 per-vertex offsets from a text file and stores it reordered into the
 * mesh's vertex order for GalvorioFace to add. Awake reads the reorder table, so it must run
 * before any Load method; GetVertexOffset(0) returns the set, all zeros until loaded.
 */
using UnityEngine;
using System.IO;
using System.Globalization;

public class VertexOffset : MonoBehaviour {
	public static readonly int VertexCount = 8072;

	// The number of faces , we only use 1 here
	// and the number of targets line
	private const int FaceCount = 1;
	private const int TargetLine = 0;

	private Vector3[][] vertexNewIndex;
	private int[] vertexIndex;
	private int vertexTempIndex;
	private string androidSDCardPath = "/sdcard/";

	void Awake()
	{
		vertexNewIndex = new Vector3[FaceCount][];
		for(int i=0;i<FaceCount;i++)
		{
			vertexNewIndex[i] = new Vector3[VertexCount];
		}
		vertexIndex = new int[VertexCount];

		TextAsset sequenceText = Resources.Load("Galvorio/Galvorio_obj_break_unity_vs_dae_break_longneck_alltext_3") as TextAsset;
		string sequenceFile = sequenceText.text;
		
		//We only want to get some data from vertex and normal
		//we don't need to do anything in vt
		string[] sequence = sequenceFile.Split(' ');
		// Only the second value of each space-separated pair is kept, stored at the pair's
		// position.
		for(int j=0;j<sequence.Length;j+=2)
		{
			vertexTempIndex = int.Parse(sequence[j+1]);
			this.vertexIndex[j/2] = vertexTempIndex;
		}
	}
	
	private void TranslateIndex(int index,Vector3[] v)
	{
		Vector3[] a = new Vector3[VertexCount];

		for(int i=0;i<VertexCount;i++)
		{
			a[i] = v[vertexIndex[i]];
		}
		vertexNewIndex[index] = a;
	}	
	
	public void LoadByDataPath(string avatarId)
	{
		LoadByWhichPath(avatarId, "dataPath");
	}
	
	public void Load(string avatarId)
	{
		LoadByWhichPath(avatarId, "persistentDataPath");
	}
	public void LoadByAndroidSDCard(string avatarId)
	{
		LoadByWhichPath(avatarId, "AndroidSDCard");
	}

	private void LoadByWhichPath(string avatarId, string pathName)
	{			
		Vector3[] v = new Vector3[VertexCount];
		Vector3 v3 = new Vector3(0f,0f,0f);
		string fullFileName = string.Empty;
		
		if(pathName == "dataPath")
		{
			fullFileName = Application.dataPath + "/Resources/" + avatarId + ".delta";
		}
		else if(pathName == "persistentDataPath")
		{
			fullFileName = Application.persistentDataPath + "/" + avatarId + ".delta";
		}
		else if(pathName == "AndroidSDCard")
		{
			// Here avatarId is the path itself, with .txt appended.
			fullFileName = avatarId + ".txt";
		}
		using (StreamReader sr = new StreamReader(fullFileName))
		{
		
		//data in unity coordinate
		//for simplification, the index of face also construct here
		for(int i=1;i<TargetLine;i++)
		{
			string nextLine = sr.ReadLine();
		}
		
		for(int i=0;i<FaceCount;i++)
		{
			for(int j=0;j<VertexCount;j++)
			{
				string vertexLine = sr.ReadLine();
				string[] vertexOneLine = vertexLine.Split(' ');
				// Each line gives three values: x negated, the second becomes z and the third,
				// negated, becomes y, all divided by 39.37. Example: 39.37 78.74 -118.11 gives
				// (-1, 3, 2).
				for(int k=0;k<3;k++)
				{
					//Galvorio z and y are reverse. Need to negative because left-hand
					if(k==0)
						v3.x = -float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture)/39.37f;
					else if(k==1)
						v3.z = (float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture))/39.37f;
					else if(k==2)
						v3.y = -(float.Parse(vertexOneLine[k], CultureInfo.InvariantCulture))/39.37f;
				}
				v[j] = v3;
			}
			// Slot i of the stored set takes file line vertexIndex[i]; the set is a new array, not
			// v itself.
			TranslateIndex(i,v);
		}
		}
	}

	public Vector3[] GetVertexOffset(int index)
	{
		return vertexNewIndex[index];
	}
}
