/*
 * Downloads, caches, decrypts and loads Android asset bundles, and loads or instantiates assets
 * from them. Init sets up the AssetBundleManager manifest, fetches the IAP information file, and
 * then compares server bundle hashes with the hashes saved on disk, deleting stale cached bundles
 * so that DecryptAsset downloads them again. DecryptAsset gets bundle bytes from streaming assets
 * in local mode, otherwise from the persistent cache or the server, decrypts them, and stores the
 * AssetBundle in a dictionary that the load methods read. Results come back through shared fields
 * (last loaded asset, last instance), not return values, so callers read them after the coroutine
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using AssetBundles;

namespace DralaTra
{
    /// <summary>
    /// One component holds all loading state: decrypted bundles, manifest hashes, the last loaded
    /// asset and the last instantiated prefab, so concurrent loads overwrite one another's results.
    /// </summary>
    public class LoadAssets : Singleton<LoadAssets>
    {
        public const string AssetBundlesOutputPath = "/AssetBundles/";
        public const string serverAssetBundleURL = "https://content-cdn.example/";

        /// <summary>
        /// Bundle name to decrypted AssetBundle, filled only by DecryptAsset; a name present here
        /// is never fetched or decrypted again.
        /// </summary>
        Dictionary<string, AssetBundle> loadedBundleDict = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Filled from the platform manifest during the comparison; the list holds the same pairs
        /// as "name hash" lines in the format the saved manifest file is parsed with.
        /// </summary>
        Dictionary<string, string> serverManifestBundleHashDict = new Dictionary<string, string>();
        Dictionary<string, string> localManifestBundleHashDict = new Dictionary<string, string>();
        List<string> serverManifestBundleHashList = new List<string>();

        /// <summary>
        /// Bundles whose cached file exists and whose saved hash differs from the server hash;
        /// their cached files get deleted.
        /// </summary>
        List<string> needUpdateBundles = new List<string>();

        //for local mode(not from server)
        public bool isLocalMode;

        /// Private Fields
        GameObject prefabInstatiated;
        /// <summary>
        /// Static and shared by both preload methods; nothing here resets it, so a completion
        /// handler runs only on the third successful preload counted across both.
        /// </summary>
        static int downloadedBundleCounter;
        Object loadedAsset;

        protected LoadAssets()
        {
        }

        /// <summary>
        /// Runs when the component starts, so decryption is initialised before any DecryptAsset
        /// call.
        /// </summary>
        IEnumerator Start()
        {
            EncryptionAndDecryption.Init();
            Debug.Log("LoadAssets.Start()");

            yield break;
        }

        /// <summary>
        /// Order matters: the comparison reads the manifest bundle that Initialize loads, so it
        /// must come after it.
        /// </summary>
        public IEnumerator Init()
        {
            yield return StartCoroutine(Initialize());
            yield return DownloadIAPInformation();
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(CompareManifestAndUpdateAssetBundle());
        }

        IEnumerator CompareManifestAndUpdateAssetBundle()
        {
            // In local mode bundles come from streaming assets, so there is no server manifest to
            // compare.
            if (isLocalMode)
            {
                Debug.Log("isLocalMode for assets test ! (CompareManifestAndUpdateAssetBundle)");
                yield break;
            }

            string platformName = "Android";

            string error;
            // The manifest bundle is named after the platform, so "Android" selects it.
            var loadedAssetBundle = AssetBundleManager.GetLoadedAssetBundle(platformName, out error);
            Debug.Log("loadedAssetBundle: " + loadedAssetBundle);

            if (loadedAssetBundle != null)
            {
                AssetBundleManifest loadedManifest = (AssetBundleManifest)loadedAssetBundle.m_AssetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest));
                string[] bundles = loadedManifest.GetAllAssetBundles();

                foreach (var bundle in bundles)
                {
                    var hash = loadedManifest.GetAssetBundleHash(bundle).ToString();
                    serverManifestBundleHashDict.Add(bundle, hash);
                    serverManifestBundleHashList.Add(bundle + " " + hash);
                }
            }
            else
            {
                Debug.Log("loadedAssetBundle is null and stop CompareManifestAndUpdateAssetBundle !");
                yield break;
            }

            // Saved hashes from the last run, one "name hash" line per bundle, as written at the
            // end of this method.
            string localPath = Application.persistentDataPath + "/" + platformName + ".txt";

            if (File.Exists(localPath))
            {
                string[] contents = File.ReadAllLines(localPath);
                foreach (string content in contents)
                {
                    // For example "menu 9f2c" gives key "menu" and hash "9f2c".
                    string[] splits = content.Split(' ');

                    localManifestBundleHashDict.Add(splits[0], splits[1]);

                    foreach (KeyValuePair<string, string> item in localManifestBundleHashDict)
                    {
                        // A bundle is stale only if the server still lists it and its hash
                        // changed; bundles missing from the server manifest are left alone.
                        if (serverManifestBundleHashDict.ContainsKey(item.Key)&& item.Value != serverManifestBundleHashDict[item.Key])
                        {
                            string updateBundlePath = Application.persistentDataPath + "/" + item.Key;

                            // Only bundles actually cached on disk need deleting; uncached ones
                            // will be downloaded anyway.
                            if (File.Exists(updateBundlePath))
                            {
                                needUpdateBundles.Add(item.Key);
                            }
                        }
                    }

                    foreach (string bundle in needUpdateBundles)
                    {
                        string updateBundlePath = Application.persistentDataPath + "/" + bundle;

                        // Removing the cached file makes DecryptAsset take its download branch the
                        // next time the bundle is requested.
                        File.Delete(updateBundlePath);
                        Debug.Log("needUpdateBundle: " + bundle);
                    }
                }
            }

            // Always overwrites the saved manifest with the server hashes, so the next run
            // compares against this one.
            File.WriteAllLines(localPath, serverManifestBundleHashList.ToArray());

            Debug.Log("Updated assetBundles and manifest !");
        }

        void InitializeSourceURL()
        {      
            // Bundles are looked up relative to the application's data folder.
            AssetBundleManager.SetSourceAssetBundleURL(Application.dataPath + "/");
        }

        protected IEnumerator Initialize()
        {
            // Don't destroy this gameObject as we depend on it to run the loading script.
            DontDestroyOnLoad(gameObject);
            InitializeSourceURL();
            // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
            var request = AssetBundleManager.Initialize();
            if (request != null)
                yield return StartCoroutine(request);
        }

        protected IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName)
        {
            // Real time is used so that the logged duration is not affected by time scaling.
            float startTime = Time.realtimeSinceStartup;

            // Load asset from assetBundle.
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
            if (request == null)
                yield break;

            yield return StartCoroutine(request);

            // Instantiate the asset with gameobject type.
            GameObject prefab = request.GetAsset<GameObject>();

            // The instance is kept for GetInstatiatedPrefab; each later instantiation replaces it.
            if (prefab != null)
                prefabInstatiated = Instantiate(prefab);

            // Calculate and display the elapsed time.
            float elapsedTime = Time.realtimeSinceStartup - startTime;
            
            Debug.Log(assetName + (prefab == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
        }

        public IEnumerator InstantiateAssetAsync(string assetBundleName, string assetName)
        {
            yield return StartCoroutine(InstantiateGameObjectAsync(assetBundleName, assetName));
        }

        public GameObject GetInstatiatedPrefab()
        {
            return (prefabInstatiated != null) ? prefabInstatiated : null;
        }

        protected IEnumerator PreloadAssetBundle(string assetBundleName, string assetName, System.Action completionHandler = null)
        {
            float startTime = Time.realtimeSinceStartup;

            // Load asset from assetBundle.
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(AssetBundle));
            if (request == null)
                yield break;
            yield return StartCoroutine(request);

            // Calculate and display the elapsed time.
            float elapsedTime = Time.realtimeSinceStartup - startTime;
            // The message reports success whenever the operation ran, since a null request already
            // left the method above.
            Debug.Log(assetName + (request == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");

            // Handle completion.
            if (request != null && completionHandler != null) {
                downloadedBundleCounter++;
                // Fires only when the count equals exactly 3; later successes never call the
                // handler again.
                if (downloadedBundleCounter == 3) {
                    completionHandler();
                    Debug.Log("Counter: " + downloadedBundleCounter + " , Last downloaded bundle: " + assetName);
                }
            }
        }

        protected IEnumerator DownloadIAPInformation()
        {
            string serverPath = serverAssetBundleURL + "IAP_information.yaml";
            string persistentDataPath = Application.persistentDataPath + "/IAP_information.yaml";

            int connectStatus = InternetReachability.ConnectStatus();

            // Status 0 skips the download; only 1 or 2 fetch the file, and any other value does
            // nothing.
            if (connectStatus == 0)
            {
                Debug.Log("DownloadIAPInformation ShowAlert connectStatus: " + connectStatus);
            }
            else if (connectStatus == 1 || connectStatus == 2)
            {
                WWW www = new WWW(serverPath);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                }
                Debug.Log("www.bytes.Length: " + www.bytes.Length);

                // An empty response keeps whatever file was cached before rather than overwriting
                // it with nothing.
                if (www.bytes.Length != 0)
                {
                    File.WriteAllBytes(persistentDataPath, www.bytes);
                }
            }
        }

        /// <summary>
        /// Works only on bundles already decrypted into the dictionary; it never downloads. The
        /// asset is also kept for GetDecryptedAsset.
        /// </summary>
        public Object GetLoadedAsset(string assetBundleName, string assetName)
        {
            if (loadedBundleDict.ContainsKey(assetBundleName))
            {
                AssetBundle bundle = loadedBundleDict[assetBundleName];
                loadedAsset = bundle.LoadAsset(assetName);
                return loadedAsset;
            }

            return null;
        }

        public Object GetDecryptedAsset()
        {
            return loadedAsset;
        }

        /// <summary>
        /// Decryption is awaited first, so the dictionary check below sees this call's result; the
        /// counter is the same one PreloadAssetBundle uses.
        /// </summary>
        protected IEnumerator PreloadandDecryptAsset(string assetBundleName, string assetName, System.Action completionHandler = null)
        {
            yield return StartCoroutine(DecryptAsset(assetBundleName));

            if (loadedBundleDict.ContainsKey(assetBundleName) && loadedBundleDict[assetBundleName] != null && completionHandler != null)
            {
                downloadedBundleCounter++;
                if (downloadedBundleCounter == 3)
                {
                    completionHandler();
                    Debug.Log("Counter: " + downloadedBundleCounter + " , Last downloaded bundle: " + assetName);
                }
            }

            yield break;
        }

        /// <summary>
        /// Source order: streaming assets in local mode, otherwise the persistent cache, otherwise
        /// the server, with the download written to the cache for next time.
        /// </summary>
        protected IEnumerator DecryptAsset(string assetBundleName)
        {
            if (!loadedBundleDict.ContainsKey(assetBundleName))
            {
                byte[] encryptedData = new byte[0];

                if (isLocalMode)
                {
                    string targetPath = Application.streamingAssetsPath + "/Encrypt/Android/" + assetBundleName;
                    WWW www = new WWW(targetPath);
                    yield return www;
                    encryptedData = www.bytes;
                }
                else
                {
                    // Spaces become '+' only in the URL; for "title screen" the request goes to
                    // ".../Android/title+screen" while the cache file keeps the name "title
                    // screen".
                    string urlFormatString = assetBundleName.Replace(' ', '+');
                    string serverPath = serverAssetBundleURL + "Android" + "/" + urlFormatString;
                    string localPath = Application.persistentDataPath + "/" + assetBundleName;

                    if (File.Exists(localPath))
                    {
                        Debug.Log("localPath: " + localPath);
                        encryptedData = File.ReadAllBytes(localPath);
                        Debug.Log("encryptedData.Length: " + encryptedData.Length);

                        // An empty cached file is deleted so the next request downloads it again;
                        // loading is ended because nothing can be decrypted.
                        if (encryptedData.Length == 0)
                        {
                            File.Delete(localPath);
                            // Every early exit ends the loading display so it does not stay on
                            // screen.
                            yield return StartCoroutine(LoadingManager.Instance.EndLoading());
                            yield break;
                        }
                    }
                    else
                    {                       
                        int connectStatus = InternetReachability.ConnectStatus();

                        if (connectStatus == 0)
                        {
                            yield return StartCoroutine(LoadingManager.Instance.EndLoading());
                            loadedAsset = null;
                            // The last two arguments name this object and the OKReceived method
                            // below, which handle the dialog's answer.
                            Android.Util.ShowConfirmDialog(Message.ALERT, Message.OLINE_CHECK, Message.OK, "LoadAssets", "OKReceived");
                            Debug.Log("DecryptAsset ShowAlert connectStatus: " + connectStatus);
                            yield break;
                        }

                        WWW www = new WWW(serverPath);
                        yield return www;

                        // On a failed download nothing is cached and no bundle is stored, so a
                        // later call tries again.
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            Debug.Log(www.error);
                            yield return StartCoroutine(LoadingManager.Instance.EndLoading());
                            yield break;
                        }
                        Debug.Log("www.bytes.Length: " + www.bytes.Length);

                        if (www.bytes.Length != 0)
                        {
                            Debug.Log("serverPath: " + serverPath);
                            encryptedData = www.bytes;
                            // Cached under the unescaped bundle name, the path the File.Exists
                            // check above looks for.
                            File.WriteAllBytes(localPath, www.bytes);
                        }
                    }
                }

                // Another call for the same bundle may have loaded it while this one waited.
                if (loadedBundleDict.ContainsKey(assetBundleName))
                    yield break;

                // The bytes are decrypted in memory and the bundle is loaded from memory, so no
                // decrypted copy is written to disk.
                byte[] decryptedData = EncryptionAndDecryption.Decrypt(encryptedData);            
                AssetBundle bundle = AssetBundle.LoadFromMemory(decryptedData);

                // Add is reached only after the re-check above, so a bundle another call finished
                // meanwhile is not added twice.
                loadedBundleDict.Add(assetBundleName, bundle);
            }

            yield break;
        }

        /// <summary>
        /// Loads from the bundle only if it is already in the dictionary when the check runs; with
        /// isInstantiate the asset is instantiated into prefabInstatiated, otherwise kept in
        /// loadedAsset.
        /// </summary>
        public IEnumerator DecryptAndLoadAsset(string assetBundleName, string assetName, bool isInstantiate = false, bool NeedWaitForDecryptAsset = false)
        {
            if (NeedWaitForDecryptAsset)
            {
                yield return StartCoroutine(DecryptAsset(assetBundleName));
            }
            else
            {
                // Not awaited: a coroutine runs up to its first yield at once, so a cached bundle
                // is decrypted before the check below, but a download or local-mode read is not,
                // and then nothing is loaded on this call.
                StartCoroutine(DecryptAsset(assetBundleName));
            }

            if (loadedBundleDict.ContainsKey(assetBundleName))
            {
                AssetBundle bundle = loadedBundleDict[assetBundleName];

                if (!isInstantiate)
                {
                    loadedAsset = bundle.LoadAsset(assetName);
                }
                else
                {
                    GameObject prefab = bundle.LoadAsset(assetName) as GameObject;

                    if (prefab != null)
                        prefabInstatiated = Instantiate(prefab);
                }
            }
        }
        /// <summary>
        /// Called by name from the offline dialog shown in DecryptAsset.
        /// </summary>
        public void OKReceived()
        {
            Android.Util.ShowLongToast("Okay!");
        }
    }
}
