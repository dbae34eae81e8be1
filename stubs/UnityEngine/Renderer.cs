// Engine stand-in: MeshFilter, the renderers, Material and Shader as bookkeeping; nothing is drawn.
// As in Unity, reading a renderer's material or materials first gives it its own copies of the
// shared materials, and a SkinnedMeshRenderer bakes its mesh with its blend shape weights.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly string[] builtIn = { "Standard", "Standard (Specular setup)", "Diffuse", "Unlit/Texture", "Unlit/Color",
			"Unlit/Transparent", "Mobile/Diffuse", "Legacy Shaders/Diffuse", "Sprites/Default", "UI/Default" };
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>The shader of a built-in name, else null.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (found.TryGetValue(name, out s)) return s;
			if (Array.IndexOf(builtIn, name) < 0) return null;
			return found[name] = new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		List<KeyValuePair<string, Texture>> textures = new List<KeyValuePair<string, Texture>>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			textures = new List<KeyValuePair<string, Texture>>(source.textures);
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Texture GetTexture(string propertyName)
		{
			foreach (var t in textures) if (t.Key == propertyName) return t.Value;
			return null;
		}
		public void SetTexture(string propertyName, Texture texture)
		{
			textures.RemoveAll(t => t.Key == propertyName);
			textures.Add(new KeyValuePair<string, Texture>(propertyName, texture));
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		[NonSerialized] bool m_Own;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Own = false; } }
		/// <summary>This filter's own mesh: the first read copies a shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && !m_Own)
				{
					string n = m_Mesh.name;
					m_Mesh = Instantiate(m_Mesh);
					m_Mesh.name = n + " Instance";
					m_Own = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Own = true; }
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Own;

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Own = false; }
		}
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
		public Material[] materials { get { Own(); return sharedMaterials; } set { sharedMaterials = value; m_Own = true; } }
		public Material material { get { Own(); return sharedMaterial; } set { sharedMaterial = value; } }

		void Own()
		{
			if (m_Own) return;
			m_Own = true;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null)
					m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		Transform[] m_Bones = new Transform[0];
		List<float> m_Weights = new List<float>();

		public Mesh sharedMesh;
		public Transform rootBone;
		public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }

		public float GetBlendShapeWeight(int index) { return index < m_Weights.Count ? m_Weights[index] : 0f; }
		public void SetBlendShapeWeight(int index, float value)
		{
			while (m_Weights.Count <= index) m_Weights.Add(0f);
			m_Weights[index] = value;
		}

		/// <summary>
		/// Puts the mesh as it is shown now into mesh: the shared mesh with every blend shape added
		/// at its weight (100 being the shape's full frame). The stand-in's bones never deform it.
		/// </summary>
		public void BakeMesh(Mesh mesh)
		{
			Vector3[] v = sharedMesh.vertices, n = sharedMesh.normals;
			for (int s = 0; s < sharedMesh.blendShapes.Count; s++)
			{
				Mesh.BlendShape shape = sharedMesh.blendShapes[s];
				float w = GetBlendShapeWeight(s) / shape.frameWeight;
				if (w == 0f) continue;
				for (int i = 0; i < v.Length && i < shape.deltaVertices.Length; i++) v[i] += shape.deltaVertices[i] * w;
				for (int i = 0; i < n.Length && i < shape.deltaNormals.Length; i++) n[i] += shape.deltaNormals[i] * w;
			}
			mesh.vertices = v;
			mesh.normals = n;
			mesh.uv = sharedMesh.uv;
			mesh.subMeshCount = sharedMesh.subMeshCount;
			for (int i = 0; i < sharedMesh.subMeshCount; i++) mesh.SetTriangles(sharedMesh.GetTriangles(i), i);
		}
	}
}
