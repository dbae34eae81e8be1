/*
 * Shows the child named RawImage while the pointer is held on this object and hides it on release,
 * through onDown and onUp callbacks registered on an EventTriggerListener in Awake.
 */
using UnityEngine;

public class B_PhotoExport : MonoBehaviour
{

	public GameObject PressObj;

	// Use this for initialization
	void Awake () 
	{
		PressObj = transform.FindChild("RawImage").gameObject;
		// 給予 Event Trigger
		EventTriggerListener.Get(gameObject).onDown = this.onMouseDown;
		EventTriggerListener.Get(gameObject).onUp = this.OnMouseUP;
	}

	public void onMouseDown(GameObject p_go)
    {
        if (PressObj == null)
        {
            return;
        }

		PressObj.SetActive(true);
    }

	public void OnMouseUP(GameObject p_go)
    {
        if (PressObj == null)
        {
            return;
        }

		PressObj.SetActive(false);
    }
}
