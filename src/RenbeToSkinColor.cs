using UnityEngine;
using UnityEngine.UI;
using DralaTra;

public class RenbeToSkinColor : MonoBehaviour {

	public Material headMtr;
	public Material bodyMtr;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Needs an Image on this object. Its colour goes to both the head and body materials.
	/// </summary>
	public void AdjustSkinColor () {
		Color mtrColor = GetComponent<Image> ().color;
		headMtr.color = mtrColor;
		bodyMtr.color = mtrColor;
	}

}
