/*
 * Attaches a hair mesh to an avatar's skeleton by re-parenting it, not by copying it. Stitch
 * indexes every transform under bones by name and finds the one named Head. It moves the first
 * MeshRenderer under sourceHair onto that transform, turns it half a turn about its own forward
 * axis, and returns sourceHair.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshStitcher
{
    /// <summary>
    /// Maps every transform name in a hierarchy to its transform, walking depth-first from the
    /// root. Dictionary.Add throws on a duplicate name, so names under the root must be unique.
    /// </summary>
    private class TransformCatalog : Dictionary<string, Transform>
    {
        public TransformCatalog(Transform transform)
        {
            Catalog(transform);
        }

        private void Catalog(Transform transform)
        {
            Add(transform.name, transform);

            foreach (Transform child in transform)
            {
                Catalog(child);
            }
        }
    }
    
    private class DictionaryExtensions
    {
        /// <summary>
        /// Returns the default value, null for a Transform, instead of throwing when the key is
        /// missing.
        /// </summary>
        public static TValue Find<TKey, TValue>(Dictionary<TKey, TValue> source, TKey key)
        {
            TValue result;
            source.TryGetValue(key, out result);
            return result;
        }
    }

    public GameObject Stitch(GameObject sourceHair, GameObject targetAvatar, Transform bones)
    {
        TransformCatalog transformCatalog = new TransformCatalog(bones);
        MeshRenderer hair = sourceHair.GetComponentInChildren<MeshRenderer>();
        string test_sourceHair = hair.transform.parent != null ? hair.transform.parent.name : null;
        Debug.Log(test_sourceHair);
        Debug.Log(hair.transform.parent);
        // With no transform named Head this is null, and the next line moves the hair to the scene
        // root.
        Transform neckjoint = DictionaryExtensions.Find(transformCatalog, "Head");

        hair.gameObject.transform.parent = neckjoint;

        Transform t = hair.gameObject.transform;
        // A 180 degree turn about its own position and forward axis flips the hair in place
        // without moving it.
        t.RotateAround(t.position, t.forward, 180.0f);

        return sourceHair;
    }

    private MeshRenderer AddMeshRenderer(MeshRenderer source, GameObject parent)
    {
        MeshRenderer newMeshRenderer = parent.AddComponent<MeshRenderer>();
        newMeshRenderer.materials = source.materials;

        return newMeshRenderer;
    }

    private GameObject AddChild(GameObject source, Transform parent)
    {
        return new GameObject(source.name)
        {
            transform =
            {
                parent = parent,
                localPosition = source.transform.localPosition,
                localRotation = source.transform.localRotation,
                localScale = source.transform.localScale
            }
        };
    }

    /// <summary>
    /// Maps each source bone to the same-named transform in the catalog, leaving null where no name
    /// matches.
    /// </summary>
    private Transform[] TranslateTransforms(Transform[] sources, TransformCatalog transformCatalog)
    {
        Transform[] results = new Transform[sources.Length];
        for (int i = 0; i < sources.Length; i++)
        {
            results[i] = DictionaryExtensions.Find(transformCatalog, sources[i].name);
        }

        return results;
    }
}
