/*
 * Keeps a process-wide cache of downloaded asset bundles keyed by URL and version.
 * downloadAssetBundle is a coroutine that fetches a bundle through Unity's cache and stores it,
 * getAssetBundle reads it back once stored, and Unload releases it and drops the entry. All three
 * build the same key: the URL alone for version 0, otherwise the URL with the version appended.
 * The dictionary is static, so every component and coroutine shares it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using RenbeTo;

namespace RenbeTo
{
    public class AssetBundleManager : MonoBehaviour
    {
        public static AssetBundleManager instance;


        /// <summary>
        /// Created by the static constructor before any member is used.
        /// </summary>
        static Dictionary<string, AssetBundleRef> dictAssetBundleRefs;

        void Awake()
        {
            instance = this;

        }

        /// <summary>
        /// Creates a new GameObject that carries the component; its Awake then sets instance.
        /// </summary>
        public static void getInstance()
        {
            GameObject gameObject = new GameObject();
            gameObject.AddComponent<AssetBundleManager>();
        }

        static AssetBundleManager()
        {
            dictAssetBundleRefs = new Dictionary<String, AssetBundleRef>();
        }


        class AssetBundleRef
        {
            public AssetBundle assetBundle = null;
            public int version;
            public string url;
            public AssetBundleRef(string strUrlIn, int intVersionIn)
            {
                url = strUrlIn;
                version = intVersionIn;
            }
            public string ToString()
            {
                return string.Format("{0},{1}", url, version);
            }
        };

        /// <summary>
        /// Returns null until downloadAssetBundle has stored the key, for example while a download
        /// is still running.
        /// </summary>
        public static AssetBundle getAssetBundle(string url, int version)
        {
            string keyName ;
            if (version == 0)
            {
                keyName = url;
            }
            else
            {
                // Example: url "a.bundle" with version 3 gives the key "a.bundle3".
                keyName = url + version.ToString();
            }
            AssetBundleRef abRef;
            if (dictAssetBundleRefs.TryGetValue(keyName, out abRef))
                return abRef.assetBundle;
            else
                return null;
        }

        /// <summary>
        ///entry of the new AssetBundleManager
        /// </summary>
        public static IEnumerator downloadAssetBundle(string url, int version)
        {

            string keyName;
            if (version == 0)
            {
                keyName = url;
            }
            else
            {
                keyName = url + version.ToString();
            }
            // A key that is already cached ends the coroutine without downloading again.
            if (dictAssetBundleRefs.ContainsKey(keyName))
            {
                yield break;
            }
            using (var www = WWW.LoadFromCacheOrDownload(url, version))
            {
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    // Unload acts only if an entry already exists under this key.
                    Unload(url, version, true);
                    yield break;
                }
                print("Download ver:" + version+",url:" + url);
                AssetBundleRef abRef = new AssetBundleRef(url, version);
                abRef.assetBundle = www.assetBundle;


                // Checked again because another coroutine may have added the same key during the
                // yield, and Dictionary.Add throws on a duplicate.
                if (dictAssetBundleRefs.ContainsKey(keyName))
                {

                    yield break;
                }
                dictAssetBundleRefs.Add(keyName, abRef);

   
            }//using end
        }//function end



        //卸載指定的AssetBundle並移出記錄
        //指定allObjects為true,則將asset bundle及這個bundle加載出來的其他對象全部釋放
        //若為false,則將指定的asset bundle對象釋放,而由此bundle加載出來的對象保留,當這些對象都不再使用了系統會自動釋放
        public static void Unload(string url, int version, bool allObjects)
        {

            // Same key rule as in getAssetBundle.
            string keyName = url + version.ToString();
            if (version == 0)
            {
                keyName = url;
            }

            AssetBundleRef abRef;
            if (dictAssetBundleRefs.TryGetValue(keyName, out abRef))
            {
                abRef.assetBundle.Unload(allObjects);
                abRef.assetBundle = null;

                //移除緩存
                dictAssetBundleRefs.Remove(keyName);
            }

        }//function end



    }//Class end
}
