/*
 * Cycles a material's color through five fixed colors, white, red, green, blue, then black and
 * back to white; Start sets the first color and each AdjustMaterialColor call advances one step.
 */
using UnityEngine;

public class DordaTixAdjustMaterialColor : MonoBehaviour {

	public Material mtr;
	private Color [] colors;
	private int colorIdx;

	// Use this for initialization
	void Start () {
		colors = new Color[5];
		colors[0] = Color.white;
		colors[1] = Color.red;
		colors[2] = Color.green;
		colors[3] = Color.blue;
		colors[4] = Color.black;

		mtr.color = colors[colorIdx];
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void AdjustMaterialColor () {

		if (colorIdx < colors.Length - 1) {
			colorIdx++;
		} else {
			colorIdx = 0;
		}
		mtr.color = colors[colorIdx];
	}

}
