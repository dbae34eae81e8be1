/*
 * On pointer release, returns from style selection to the dressing view through the back-button
 * path.
 */
using UnityEngine;

public class UI_StyleSelectBackButton : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(gameObject).onUp = ButtonUp;
    }

    public void ButtonUp(GameObject p_obj)
    {
        UI_DressView.Instance.FormStyleSelectToDressingView_BackButton();
    }
}
