/*
 * Clears the shown photo, then hands control back to FaceScan's photo step.
 */
using UnityEngine;

public class UI_PhotoCheck_BackButton : MonoBehaviour {

	

    public void DoBack()
    {
        UI_PhotoCheck.ClearPhotoView();
        FaceScan.Instance.BackPhoto();
    }
}
