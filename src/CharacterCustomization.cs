/*
 * At start, merges every skinned mesh under the source into one new skinned mesh renderer added to
 * the target. Renderers are gathered by name, each material gets one combine entry, and materials
 * are appended in that same order, so each resulting submesh lines up with its material.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCustomization : MonoBehaviour {
	public Transform source;
	public Transform target;
	
	public Transform head_bone;
	
	public Transform hips_bone;
	
	Dictionary<string, SkinnedMeshRenderer> data = new Dictionary<string, SkinnedMeshRenderer>();
	
	// Use this for initialization
	void Start () {
		var meshes = source.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		foreach(var m in meshes)
		{
			// Only the first renderer found with a given name is kept; later ones with the same
			// name are skipped.
			if(!data.ContainsKey(m.name))
				data.Add(m.name,m);
		}
		
		var smr = target.gameObject.AddComponent<SkinnedMeshRenderer>();
		
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		
		foreach(KeyValuePair<string, SkinnedMeshRenderer> meshPair in data)
		{
			SkinnedMeshRenderer smr3 = new SkinnedMeshRenderer();
			smr3 = meshPair.Value;
			Material[] mats = smr3.materials;
			// One entry per material, with the submesh it draws (the last one draws any extra materials).
			for(int sub = 0; sub < mats.Length; sub++)
			{
				CombineInstance ci = new CombineInstance();
				ci.mesh = smr3.sharedMesh;
				ci.subMeshIndex = sub < smr3.sharedMesh.subMeshCount ? sub : smr3.sharedMesh.subMeshCount - 1;
				combineInstances.Add(ci);
			}
            materials.AddRange(mats);
		}
		
		smr.sharedMesh = new Mesh();
		// With mergeSubMeshes false, each entry stays its own submesh to match the material list;
		// with useMatrices false, each part's transform is ignored.
		smr.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		smr.materials=materials.ToArray();
	}
}
