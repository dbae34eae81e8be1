// Engine stand-in: Mesh as plain arrays (vertices, normals, uv, triangles by submesh, blend shapes)
// and CombineMeshes. Reading an array gives a copy, as in Unity; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
	}

	public class Mesh : Object
	{
		/// <summary>One blend shape: its deltas at full frame weight. Never changed once added.</summary>
		internal class BlendShape
		{
			public float frameWeight;
			public Vector3[] deltaVertices, deltaNormals;
		}

		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		internal List<BlendShape> blendShapes = new List<BlendShape>();

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
		public int vertexCount { get { return m_Vertices.Length; } }
		public int blendShapeCount { get { return blendShapes.Count; } }

		/// <summary>Every submesh's triangles in turn; setting makes them the one submesh.</summary>
		public int[] triangles
		{
			get { return m_SubMeshes.SelectMany(t => t).ToArray(); }
			set { m_SubMeshes = new List<int[]> { Copy(value) }; }
		}
		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count > Math.Max(value, 0)) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
				while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
			}
		}
		public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { m_SubMeshes[submesh] = Copy(triangles); }

		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			blendShapes.Add(new BlendShape { frameWeight = frameWeight, deltaVertices = Copy(deltaVertices), deltaNormals = Copy(deltaNormals) });
		}

		/// <summary>
		/// Joins the meshes' vertices, normals and uv one after another; each instance gives the
		/// triangles of its subMeshIndex, as one submesh each or all merged into one. The stand-in's
		/// CombineInstance holds no matrix, so useMatrices changes nothing.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var v = new List<Vector3>();
			var n = new List<Vector3>();
			var uvs = new List<Vector2>();
			var subs = new List<int[]>();
			bool hasNormals = false, hasUv = false;
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				Mesh m = ci.mesh;
				int offset = v.Count;
				v.AddRange(m.m_Vertices);
				n.AddRange(m.m_Normals.Length == m.m_Vertices.Length ? m.m_Normals : new Vector3[m.m_Vertices.Length]);
				uvs.AddRange(m.m_Uv.Length == m.m_Vertices.Length ? m.m_Uv : new Vector2[m.m_Vertices.Length]);
				hasNormals |= m.m_Normals.Length > 0;
				hasUv |= m.m_Uv.Length > 0;
				subs.Add(m.m_SubMeshes[ci.subMeshIndex].Select(i => i + offset).ToArray());
			}
			m_Vertices = v.ToArray();
			m_Normals = hasNormals ? n.ToArray() : new Vector3[0];
			m_Uv = hasUv ? uvs.ToArray() : new Vector2[0];
			m_SubMeshes = mergeSubMeshes || subs.Count == 0 ? new List<int[]> { subs.SelectMany(t => t).ToArray() } : subs;
			blendShapes = new List<BlendShape>();
		}

		static T[] Copy<T>(T[] array) { return array == null ? new T[0] : (T[])array.Clone(); }
	}
}
