/*
 * After a one-second wait, looks up an already loaded asset bundle named "Android" through
 * AssetBundleManager. It loads that bundle's AssetBundleManifest and logs each bundle name with
 * its hash. If the bundle is not loaded, nothing is logged. A separate coroutine downloads a PNG
 * with WWW into texture once the request completes.
 */
using System.Collections;
using UnityEngine;
using DralaTra;
using AssetBundles;

public class TestS3 : MonoBehaviour {

    public Texture2D texture;
    AssetBundleManifest assetBundleManifest;


    LoadAssets loadAssets;

    // Use this for initialization
    IEnumerator Start () {


        loadAssets = LoadAssets.Instance;

        yield return new WaitForSeconds(1.0f);

        yield return DownloadManifestFromServer();
    }

    IEnumerator DownloadTextureFromServer()
    {
        string assetPathS3 = "https://assets.example/UI/casualwear_b_01/H_Q3_M_Hr_6506_T.png";

        WWW www = new WWW(assetPathS3);

        yield return www;

        texture = www.texture;
    }

    IEnumerator DownloadManifestFromServer()
    {
        string error;
        LoadedAssetBundle loadedAssetBundle = AssetBundleManager.GetLoadedAssetBundle("Android", out error);

        if (loadedAssetBundle != null)
        {
            // Unity's build stores the manifest inside the bundle under the asset name
            // AssetBundleManifest.
            AssetBundleManifest assetBundleManifest = (AssetBundleManifest) loadedAssetBundle.m_AssetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest));

            Debug.Log(assetBundleManifest);

            string[] allAssetBundle =  assetBundleManifest.GetAllAssetBundles();

            foreach (var assetBundle in allAssetBundle)
            {
                var hash = assetBundleManifest.GetAssetBundleHash(assetBundle);
                Debug.Log("assetBundleName: " + assetBundle + " , assetBundleHash: " + hash);
            }

        }

        yield break;
    }
}
