using UnityEngine;

public class StyleViewController : MonoBehaviour {

	// style panel
	public GameObject stylePanel;

	// style model
	public GameObject elvisStyle;
	public GameObject elvisStyle1;
	public GameObject swimStyle;
	public GameObject swimStyle1;

	// record current style
	private int currentStyle;

	// Use this for initialization
	void Start () {
	}
	
	public void ToggleStylePanel () {
		stylePanel.SetActive (!stylePanel.activeInHierarchy);
	}

	/// <summary>
	/// Hides both swim objects and shows only the first Elvis object, so switching style always
	/// resets to motion 0.
	/// </summary>
	public void SwitchToElvis () {

		swimStyle.SetActive (false);
		swimStyle1.SetActive (false);

		elvisStyle.SetActive (true);
		elvisStyle1.SetActive (false);

		stylePanel.SetActive (false);

		currentStyle = 0;
	}

	public void SwitchToSwim () {
		elvisStyle.SetActive (false);
		elvisStyle1.SetActive (false);

		swimStyle.SetActive (true);
		swimStyle1.SetActive (false);

		stylePanel.SetActive (false);

		currentStyle = 1;
	}

	/// <summary>
	/// Acts only on the pair chosen by currentStyle. The other pair stays as the style switch left
	/// it.
	/// </summary>
	public void SwitchToMotion0 () {

		if (currentStyle == 0) {
			elvisStyle.SetActive (true);
			elvisStyle1.SetActive (false);
		} else {
			swimStyle.SetActive (true);
			swimStyle1.SetActive (false);
		}
	}

	public void SwitchToMotion1 () {

		if (currentStyle == 0) {
			elvisStyle.SetActive (false);
			elvisStyle1.SetActive (true);
		} else {
			swimStyle.SetActive (false);
			swimStyle1.SetActive (true);
		}		
	}

}
