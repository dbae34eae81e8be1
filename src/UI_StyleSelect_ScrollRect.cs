/*
 * Keeps a handle to the style list's ScrollRect so other code can jump the list back to the top
 * through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StyleSelect_ScrollRect : MonoBehaviour {

    /// <summary>
    /// 1 is the top for ScrollRect.verticalNormalizedPosition.
    /// </summary>
    public const float InitialScrollPositionValue = 1;
    public static UI_StyleSelect_ScrollRect Instance;
    public GameObject m_MyGameObject;
    public ScrollRect m_ScrollRect;
    public float m_ScrollPositionValue;

    void Start()
    {
        Instance = this;
        m_MyGameObject = gameObject;
        m_ScrollRect = m_MyGameObject.GetComponent<ScrollRect>();
    }

    public void ReLocatePositionValue()
    {
        m_ScrollRect.verticalNormalizedPosition = InitialScrollPositionValue;
        m_ScrollPositionValue = m_ScrollRect.verticalNormalizedPosition;

    }

   
}
