using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class httpGetModel : MonoBehaviour {

	public string imgUrl = "https://assets.example/sample_Hd.jpg";
	public string objUrl = "https://assets.example/sample.obj";
	public string mrlUrl = "https://assets.example/sample.mtl";

	public void ChangeFaceTexture () {
		Debug.Log ("Button click event....");
		StartCoroutine (ChangeMaterialTexture ());
	
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Waits for the image download, then, unless it failed, sets it on this renderer's material. Renderer.material
	/// gives an instance, so the shared material is unchanged.
	/// </summary>
	IEnumerator ChangeMaterialTexture () {

		WWW imgWWW = new WWW (imgUrl);
		yield return imgWWW;
		if (!string.IsNullOrEmpty (imgWWW.error)) {
			Debug.Log (imgWWW.error);
			yield break;
		}

		GetComponent<Renderer> ().material.mainTexture = imgWWW.texture;
	} 

}
