/*
 * Writes all meshes under a GameObject into one OBJ file, plus an MTL file and JPG textures in the
 * same folder. MeshesToFile resets the static counters, writes the mtllib header, then writes each
 * MeshFilter and then each SkinnedMeshRenderer as a group. Each group holds world-space positions
 * and normals with x negated, raw uvs, and faces per submesh. Materials collected along the way
 * are written to the MTL file once the OBJ file is closed. The static offsets carry across meshes
 * so that face indices, which are 1-based, point into the whole file's lists; Clear must run
 * before each new file.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

using System.IO;
using System.Globalization;

namespace RenbeTo
{
	public partial class ObjExporter : ScriptableObject
	{
		/// <summary>
		/// These are running counts of the v, vn and vt lines written so far to the current file;
		/// they are shared by every call and reset by Clear.
		/// </summary>
		private static int vertexOffset = 0;
		private static int normalOffset = 0;
		private static int uvOffset = 0;
		
		public static void exportMesh(GameObject obj, string folder, string filenameWithoutExtension)
		{
			MeshFilter[] mf = obj.GetComponentsInChildren<MeshFilter>();
			SkinnedMeshRenderer[] smr = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
			MeshesToFile(mf, smr, folder, filenameWithoutExtension);
		}
		
		private static string MeshToString(SkinnedMeshRenderer smr, Dictionary<string, ObjMaterial> materialList) {
			var m = new Mesh();
			m.name = smr.sharedMesh.name;
			// BakeMesh copies the current deformed pose into m, so the export shows the skinned
			// pose rather than the shared mesh.
			smr.BakeMesh(m);
			
			Material[] mats = smr.sharedMaterials;
			Transform t = smr.gameObject.transform;
			
			string s = MeshToString(m, mats, t, materialList);
			// The baked copy is needed only for this export.
			Destroy(m);
			return s;
		}

		private static string MeshToString(MeshFilter mf, Dictionary<string, ObjMaterial> materialList)
		{
			Mesh m = mf.sharedMesh;
			Material[] mats = mf.GetComponent<Renderer>().sharedMaterials;
			Transform t = mf.transform;

			return MeshToString(m, mats, t, materialList);
		}

		private static string MeshToString(Mesh m, Material[] mats, Transform transform, Dictionary<string, ObjMaterial> materialList) {
			StringBuilder sb = new StringBuilder();
			
			sb.Append("g ").Append(Util.MakeValid(m.name)).Append("\n");
			foreach(Vector3 v in m.vertices) {
				// TransformPoint puts vertices in world space so that meshes from different
				// objects line up in one file.
				Vector3 wv = transform.TransformPoint(v);
				
				//This is sort of ugly - inverting x-component since we're in
				//a different coordinate system than "everyone" is "used to".
				sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n",-wv.x,wv.y,wv.z));
			}
			sb.Append("\n");
			
			foreach(Vector3 nv in m.normals) {
				Vector3 wv = transform.TransformDirection(nv);
				
				sb.Append(string.Format(CultureInfo.InvariantCulture, "vn {0} {1} {2}\n",-wv.x,wv.y,wv.z));
			}
			sb.Append("\n");
			
			foreach(Vector3 v in m.uv)
			{
				sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n",v.x,v.y));
			}
			
			// A corner is written v/vt/vn, each index into its own list: a mesh without uv or
			// normals leaves that part out, and the later meshes' vt and vn count only what was written.
			string corner = m.uv.Length > 0 ? (m.normals.Length > 0 ? "{0}/{1}/{2}" : "{0}/{1}") : (m.normals.Length > 0 ? "{0}//{2}" : "{0}");
			// After a first mesh with 4 vertices, 4 normals and no uvs, a second mesh gets uvShift
			// -4 and normalShift 0; its vertex 0 becomes index 5, uv 1 and normal 5.
			int uvShift = uvOffset - vertexOffset, normalShift = normalOffset - vertexOffset;
			
			for (int i = 0; i < m.subMeshCount; i++) {
				sb.Append("\n");
				// Submesh i uses material i.
				sb.Append("usemtl ").Append(Util.MakeValid(mats[i].name)).Append("\n");
				sb.Append("usemap ").Append(Util.MakeValid(mats[i].name)).Append("\n");
				
				try{
					var mat = new ObjMaterial();
					mat.name = Util.MakeValid(mats[i].name);
					if (mats[i].mainTexture)
					{
						mat.texture = mats[i].mainTexture;
					}
					else
						mat.texture = null;
					
					// Dictionary.Add throws ArgumentException for a name already present; the
					// empty catch keeps the first entry, so a shared material appears once in the
					// MTL file.
					materialList.Add(mat.name, mat);
				} catch (ArgumentException){}
				
				
				int[] triangles = m.GetTriangles(i);
				
				for(int j = 0; j < triangles.Length; j+=3) {
					//Because we inverted the x-component, we also needed to alter the triangle winding.
					int firstIdx = triangles[j + 0]+1 + vertexOffset;
					int secondIdx = triangles[j + 1]+1 + vertexOffset;
					int thirdIdx = triangles[j + 2]+1 + vertexOffset;
					
					// Triangles with a repeated vertex are degenerate and are not written.
					if (firstIdx == secondIdx || secondIdx == thirdIdx || firstIdx == thirdIdx)
					{
						continue;
					}
					
					// The first two corners are swapped to reverse winding. Triangle (0,1,2) with
					// zero offsets writes "f 2/2/2 1/1/1 3/3/3".
					sb.Append("f ").Append(string.Format(corner, secondIdx, secondIdx + uvShift, secondIdx + normalShift));
					sb.Append(" ").Append(string.Format(corner, firstIdx, firstIdx + uvShift, firstIdx + normalShift));
					sb.Append(" ").Append(string.Format(corner, thirdIdx, thirdIdx + uvShift, thirdIdx + normalShift)).Append("\n");
				}
			}
			
			// Offsets advance only after the faces are written, so this mesh used the counts from
			// before it.
			vertexOffset += m.vertices.Length;
			normalOffset += m.normals.Length;
			uvOffset += m.uv.Length;
			
			return sb.ToString();
		}
		
		private static void Clear() {
			vertexOffset = 0;
			normalOffset = 0;
			uvOffset = 0;
		}
		
		private static Dictionary<string, ObjMaterial> PrepareFileWrite() {
			Clear();
			
			return new Dictionary<string, ObjMaterial>();
		}
		
		private static void MaterialsToFile(Dictionary<string, ObjMaterial> materialList, string folder, string filename) {
			// Every material gets the same fixed colours. A texture is encoded as <material>.jpg
			// in the same folder and referenced by map_Kd.
			using(StreamWriter sw = new StreamWriter(Path.Combine(folder, filename + ".mtl"))) {
				foreach (KeyValuePair<string, ObjMaterial> kvp in materialList) {
					sw.Write("\n");
					sw.Write("newmtl {0}\n", kvp.Key);
					sw.Write("Ka  0.6 0.6 0.6\n");
					sw.Write("Kd  0.6 0.6 0.6\n");
					sw.Write("Ks  0.0 0.0 0.0\n");
					sw.Write("d  1.0\n");
					sw.Write("Ns  0.0\n");
					sw.Write("illum 2\n");
					
					if (kvp.Value.texture != null)
					{
						string textureEntryName = kvp.Key + ".jpg";
						string textureFullPath = Path.Combine(folder, textureEntryName);
						Debug.Log("Copying texture from " + kvp.Value.name + " to " + textureFullPath);
						// Encode texture into JPG
						byte[] bytes = (kvp.Value.texture as Texture2D).EncodeToJPG();
						
						File.WriteAllBytes(textureFullPath, bytes);
						Debug.Log("Done writing texture");
						
						sw.Write("map_Kd {0}", textureEntryName);
					}
					
					sw.Write("\n\n\n");
				}
			}
		}
		
		private static void MeshToFile(MeshFilter mf, string folder, string filename) {
			// Same sequence as MeshesToFile, for a single MeshFilter.
			Dictionary<String, ObjMaterial> materialList = PrepareFileWrite();
			
			using (StreamWriter sw = new StreamWriter(Path.Combine(folder, filename + ".obj"))) 
			{
				sw.Write("mtllib " + filename + ".mtl\n");
				sw.Write(MeshToString(mf, materialList));
			}
			
			MaterialsToFile(materialList, folder, filename);
		}
		
		private static void MeshesToFile(MeshFilter[] mf, SkinnedMeshRenderer[] smr, string folder, string filename) {
			Dictionary<string, ObjMaterial> materialList = PrepareFileWrite();
			
			using (StreamWriter sw = new StreamWriter(Path.Combine(folder, filename + ".obj")))
			{
				// The mtllib name is relative, so the MTL file written after this file closes must
				// stay beside it.
				sw.Write("mtllib " + filename + ".mtl\n");

				// Filters come before skinned renderers; the index offsets follow this write
				// order.
				for (int i = 0; i < mf.Length; i++)
				{
					sw.Write(MeshToString(mf[i], materialList));
				}
				
				for (int i = 0; i < smr.Length; i++)
				{
					sw.Write(MeshToString(smr[i], materialList));
				}
			}
			
			MaterialsToFile(materialList, folder, filename);
		}
	}
}
