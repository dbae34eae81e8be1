using System.Collections.Generic;
using UnityEngine;

public class Stitcher
{
	/// <summary>
	/// Maps every transform name under the root, the root included, to its transform. A repeated
	/// name makes Dictionary.Add throw.
	/// </summary>
	private class TransformCatalog : Dictionary<string, Transform>
	{
		public TransformCatalog (Transform transform)
		{
			Catalog (transform);
		}

		private void Catalog (Transform transform)
		{
			Add (transform.name, transform);

			foreach (Transform child in transform) {
				Catalog (child);
			}
		}
	}

	private class DictionaryExtensions
	{
		public static TValue Find<TKey, TValue> (Dictionary<TKey, TValue> source, TKey key)
		{
			TValue result;
			source.TryGetValue (key, out result);
			return result;
		}
	}

	/// <summary>
	/// Builds a new container under targetAvatar that copies sourceClothing's local pose.
	/// sourceClothing itself is left unchanged, and its renderers are rebuilt in the container: the one on
	/// sourceClothing on the container itself, each other one on a child named and posed as its object.
	/// </summary>
	public GameObject Stitch (GameObject sourceClothing, GameObject targetAvatar, Transform bones)
	{
		TransformCatalog transformCatalog = new TransformCatalog (bones);
		SkinnedMeshRenderer[] renderers = sourceClothing.GetComponentsInChildren<SkinnedMeshRenderer> ();
		GameObject container = AddChild (sourceClothing, targetAvatar.transform);
		foreach (SkinnedMeshRenderer source in renderers) {
			// An object holds one renderer, so a renderer below sourceClothing gets a child of the container.
			GameObject holder = source.gameObject == sourceClothing ? container : AddChild (source.gameObject, container.transform);
			SkinnedMeshRenderer newSkinnedMeshRenderer = AddSkinnedMeshRenderer (source, holder);
			// Bones are matched to the avatar skeleton by name. Order is kept so that bone weights
			// still index the same slots.
			newSkinnedMeshRenderer.bones = TranslateTransforms (source.bones, transformCatalog);
		}

        return container;
	}

	private GameObject AddChild (GameObject source, Transform parent)
	{
		return new GameObject (source.name) {
			transform =  {
				parent = parent,
				localPosition = source.transform.localPosition,
				localRotation = source.transform.localRotation,
				localScale = source.transform.localScale
			}
		};
	}

	private SkinnedMeshRenderer AddSkinnedMeshRenderer (SkinnedMeshRenderer source, GameObject parent)
	{
		SkinnedMeshRenderer newSkinnedMeshRenderer = parent.AddComponent<SkinnedMeshRenderer> ();
		// The mesh asset is shared with the source, not duplicated.
		newSkinnedMeshRenderer.sharedMesh = source.sharedMesh;
		newSkinnedMeshRenderer.materials = source.materials;

		return newSkinnedMeshRenderer;
	}

	private Transform[] TranslateTransforms (Transform[] sources, TransformCatalog transformCatalog)
	{
		Transform[] results = new Transform[sources.Length];
		for (int i = 0; i < sources.Length; i++) {
			results [i] = DictionaryExtensions.Find (transformCatalog, sources [i].name);
		}

		return results;
	}
}
