/*
 * Slides the Rate, Tips and About siblings out and back on alternate clicks of this object, moving
 * them each frame in Update for half a second and then snapping them to fixed end positions.
 */
using UnityEngine;

public class MoveMenu : MonoBehaviour {
	
	/// <summary>
	/// 0 when closed, 1 when open; flipped on each accepted click.
	/// </summary>
	int openState;
	float time = 0;
	int timeScale = 1;
	
	bool toolsCtrlOn = false;
	bool toolsCtrlOff = false;
	
	Transform rate;
	Transform about;
	Transform tips;

	void Awake()
	{
		EventTriggerListener.Get(gameObject).onClick = OnClick;
		
		rate = gameObject.transform.parent.FindChild("Rate");
		about = gameObject.transform.parent.FindChild("About");
		tips = gameObject.transform.parent.FindChild("Tips");
	}

	void Update () {
		ButtonCtrl();
	}

	void OnClick(GameObject button)
	{
		// time is 0 only when no slide is running, so clicks during a slide are ignored.
		if(time == 0)
		{
			if(openState == 0)
			{
				toolsCtrlOn = true;
				openState = 1;
			}else
			{
				toolsCtrlOff = true;
				openState =0;
			}
		}
	}
	
	public void ButtonCtrl()
	{
		if(toolsCtrlOn == true)
		{
			// time grows at twice real time, so reaching timeScale 1 takes 0.5 s; in that span the
			// three buttons move about 88, 176 and 264 units.
			time += Time.deltaTime*2;

			rate.transform.localPosition += new Vector3(88*Time.deltaTime*2,0,0);
			tips.transform.localPosition += new Vector3(176*Time.deltaTime*2,0,0);
			about.transform.localPosition += new Vector3(264*Time.deltaTime*2,0,0);
		}
		

		if(time >= timeScale)
		{
			// Snapping to exact end points stops frame-time differences from leaving the buttons
			// off target.
			rate.transform.localPosition = new Vector3(190,-500,0);
			tips.transform.localPosition = new Vector3(300,-500,0);
			about.transform.localPosition = new Vector3(410,-500,0);

			toolsCtrlOn = false;
			time = 0;
		}


		if(toolsCtrlOff == true)
		{
			time += Time.deltaTime*2;

			rate.transform.localPosition += new Vector3(-88*Time.deltaTime*2,0,0);
			tips.transform.localPosition += new Vector3(-176*Time.deltaTime*2,0,0);
			about.transform.localPosition += new Vector3(-264*Time.deltaTime*2,0,0);
		}
		
		
		if(time >= timeScale)
		{
			// Closing ends with all three stacked at x -300.
			rate.transform.localPosition = new Vector3(-300,-500,0);
			tips.transform.localPosition = new Vector3(-300,-500,0);
			about.transform.localPosition = new Vector3(-300,-500,0);

			toolsCtrlOff = false;
			time = 0;
		}
	}


}
