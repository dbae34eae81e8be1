/*
 * Exposes this object as a static Instance that can show or hide itself. Instance is set in Start,
 * so it stays null until the object has been enabled once.
 */
using UnityEngine;

public class UI_ChangeMotionLeft : MonoBehaviour
{
    public static UI_ChangeMotionLeft Instance;
    public GameObject m_MyGameObject;

    void Start()
    {
        Instance = this;
        m_MyGameObject = gameObject;
    }

    public void OpevSelf()
    {
        m_MyGameObject.SetActive(true);
    }

    public void CloseSelf()
    {
        m_MyGameObject.SetActive(false);
    }
}
