/*
 * Shows or hides the top shadow object. Instance is set in Start, so calls made before then find
 * it null.
 */
using UnityEngine;
using UnityEngine.UI; 

public class UI_TopShadow : MonoBehaviour {
    public static UI_TopShadow Instance;
    public GameObject m_MyGameObject;
    // Use this for initialization
    void Start()
    {
        Instance = this;
        m_MyGameObject = gameObject;

    }

    public void CloseSelf()
    {
        m_MyGameObject.SetActive(false);
    }

    public void OpenSelf()
    {
        m_MyGameObject.SetActive(true);
    }
}
