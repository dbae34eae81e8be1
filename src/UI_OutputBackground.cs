/*
 * Moves this overlay among its parent's children so it draws just after the touch control or just
 * before the button control. That order decides which layer it sits over. Start looks up both
 * target siblings once, and each move reads their current sibling indexes again first.
 */
using UnityEngine;

public class UI_OutputBackground : MonoBehaviour {
    public static UI_OutputBackground Instance;
    public GameObject m_DressingViewPageTouchCtrl;
    public GameObject m_DressingViewPageButtonCtrl;
    public GameObject m_MyGameObject;
    public int m_DressingViewPageTouchCtrlIndex;
    public int m_DressingViewPageButtonCtrlIndex;
    void Start()
    {
        Instance = this;
        m_MyGameObject = gameObject;
        m_DressingViewPageTouchCtrl = transform.parent.FindChild("DressingViewPageTouchCtrl").gameObject;
        m_DressingViewPageButtonCtrl = transform.parent.FindChild("DressingViewPageButtonCtrl").gameObject;
    }

    /// <summary>
    /// Read again on each move because sibling indexes shift whenever siblings move.
    /// </summary>
    public void CheckDestinationHierarchyIndex()
    {
        m_DressingViewPageTouchCtrlIndex= m_DressingViewPageTouchCtrl.transform.GetSiblingIndex();
        m_DressingViewPageButtonCtrlIndex = m_DressingViewPageButtonCtrl.transform.GetSiblingIndex();
      
    }

    public void DoChangeHierarchyPositionUp()
    {
        CheckDestinationHierarchyIndex();
        print(m_DressingViewPageTouchCtrlIndex);
        // Example: with the touch control at 2 and the overlay at 5, the overlay goes to 3,
        // directly after it. The += also stores 3 in the field.
        m_MyGameObject.transform.SetSiblingIndex(m_DressingViewPageTouchCtrlIndex+=1);
        
        
    }

    public void DoChangeHierarchyPositionDown()
    {
        CheckDestinationHierarchyIndex();
        print(m_DressingViewPageButtonCtrlIndex);
        // Taking the button control's index pushes that control one slot down, so this overlay
        // sits just before it; an overlay above it leaves first, which moves the control up one.
        if (m_MyGameObject.transform.GetSiblingIndex() < m_DressingViewPageButtonCtrlIndex) m_DressingViewPageButtonCtrlIndex -= 1;
        m_MyGameObject.transform.SetSiblingIndex(m_DressingViewPageButtonCtrlIndex);
         

    }
    
}
