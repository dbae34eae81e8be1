/*
 * Resets its ScrollRect to the top (vertical normalized position 1) and records the resulting
 * position in scrollPositionValue. The ScrollRect is looked up in Start.
 */
using UnityEngine;
using UnityEngine.UI;	

public class StyleSelectScrollRect : MonoBehaviour {

	public const float InitialScrollPositionValue = 1.0f;

	public GameObject myGameObject;
	public ScrollRect scrollRect;

	public float scrollPositionValue;
	
	void Start () 
	{
		myGameObject = gameObject;
		scrollRect = myGameObject.GetComponent<ScrollRect>();
	}

	public void ReLocatePositionValue()
	{
		scrollRect.verticalNormalizedPosition = InitialScrollPositionValue;
		scrollPositionValue = scrollRect.verticalNormalizedPosition;
	}
}
