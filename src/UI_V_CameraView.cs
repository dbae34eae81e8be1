/*
 * Shows or hides the camera view. Start hides it at once, so it stays hidden until OpenSelf, and
 * Instance still refers to it afterwards.
 */
using UnityEngine;
using UnityEngine.UI; 

public class UI_V_CameraView : MonoBehaviour {


    public static UI_V_CameraView Instance;
    public Transform m_MyGameObject;
   

	// Use this for initialization
	void Start () {
        Instance = this;
        m_MyGameObject = transform;
        m_MyGameObject.gameObject.SetActive(false);
	}

    public void CloseSelf()
    {
        m_MyGameObject.gameObject.SetActive(false);
    }

    public void OpenSelf()
    {
        m_MyGameObject.gameObject.SetActive(true);
    }
}
