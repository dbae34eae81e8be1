/*
 * Parses a text block of face reference data into a MeshStruct of vertex positions, normals and a
 * list of mask indices, which ImportRefInfo keeps in refInfo. Header lines give counts that size
 * the arrays. After the expression-count header, lines of six numbers fill vertices and normals.
 * After the mask header, lines holding one number fill the mask list.
 */
using System;
using UnityEngine;

public class RenbeToRefInfoImport {

	public RenbeToRefInfoImport.MeshStruct refInfo;

	void Start () {
	
	}

	void Update () {
	
	}

	MeshStruct ParseRefInfo (string text) {

		string csv = string.Empty + text;

		// set lines
		var lines = csv.Split ("\n" [0]);

		Vector3 [] tmpRefV = new Vector3[0];
		Vector3 [] tmpRefN = new Vector3[0];
		int [] tmpMask = new int[0];
		int faceVtxNum = 0;
		int faceNum = 0;
		int maskNum = 0;

		// set refInfo
		MeshStruct refInfo = new MeshStruct ();

		int cnt = 0;
		int maskCnt = 0;

		string strNumFacialVertices = "NumFacialVertices:";
		string strNumFacialExpressions = "NumFacialExpressions:";
		string strNumVertexMasks = "NumVertexMasks:";

		bool b_v = false;
		bool b_mask = false;

		for (int i = 0; i < lines.Length; i++) {

			string line = lines [i];

			// trim space string
			string[] t_r = line.Split(" "[0]);

			if (line.Length == 0) {
				continue;
			}

			// The vertex-count header must come before the expression-count header; once that
			// header sets b_v, vertex-count lines are no longer matched, and six-number lines
			// divide by faceVtxNum.
			if (!b_v && line.IndexOf (strNumFacialVertices) != -1) {
				faceVtxNum = Int32.Parse (line.Substring (strNumFacialVertices.Length).Trim ());
				tmpRefV = new Vector3[faceVtxNum];
				tmpRefN = new Vector3[faceVtxNum];

			} else if (!b_v && line.IndexOf (strNumFacialExpressions) != -1) {
				faceNum = Int32.Parse (line.Substring (strNumFacialExpressions.Length).Trim ());
				b_v = true;

			} else if (!b_mask && line.IndexOf(strNumVertexMasks) != -1) {
				maskNum = Int32.Parse (line.Substring (strNumVertexMasks.Length).Trim ());
				tmpMask = new int[maskNum];
				b_mask = true;

			} else if (b_v && t_r.Length == 6) {
				// Only the first faceVtxNum six-number lines are stored, and cnt keeps counting
				// past them: with 100 vertices, the 150th such line gives cnt / 100 = 1 and is
				// skipped. X is negated for positions only, not for normals.
				if (cnt / faceVtxNum == 0) {
					tmpRefV[cnt % faceVtxNum].x = -float.Parse(t_r[0]);
					tmpRefV[cnt % faceVtxNum].y = float.Parse(t_r[1]);
					tmpRefV[cnt % faceVtxNum].z = float.Parse(t_r[2]);
					tmpRefN[cnt % faceVtxNum].x = float.Parse(t_r[3]);
					tmpRefN[cnt % faceVtxNum].y = float.Parse(t_r[4]);
					tmpRefN[cnt % faceVtxNum].z = float.Parse(t_r[5]);
				}
				cnt++;
			} else if (b_mask && t_r.Length == 1) {
				// maskCnt indexes tmpMask, which was sized by the mask header to maskNum entries.
				tmpMask[maskCnt] = Int32.Parse(t_r[0]);
				maskCnt++;
			}
		}

		// ref infos
		refInfo.vertices = tmpRefV;
		refInfo.normals = tmpRefN;
		refInfo.numOfFacialVtx = faceVtxNum;
		refInfo.numOfFacial = faceNum;
		refInfo.numVertexMasks = maskNum;
		refInfo.vertexMasks = tmpMask;

		return refInfo;
	}

	public void ImportRefInfo (string text) {

		refInfo = ParseRefInfo(text);

	}

	public class MeshStruct {
		public int numOfFacialVtx;
		public int numOfFacial;
		public Vector3 [] vertices;
		public Vector3 [] normals;
		public int numVertexMasks;
		public int [] vertexMasks;
	}

}
