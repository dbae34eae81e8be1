using UnityEngine;

/// <summary>
/// Rotates this object around Y while the pointer is held over an object named "RotateCollider".
/// </summary>
public class RotateCharacter : MonoBehaviour 
{
	
	GameObject m_Character;
	Vector3 m_LastMousePosition;
	Vector3	m_NowMousePosition;
	Vector3	m_DeltaPosition;
	Ray m_ray;
	bool	_checkhit;
    public static int MRight = 0;
	
	void Awake()
	{
		m_Character = gameObject;
	}

    void Update()
    {
        if (Input.GetMouseButton(MRight))
        {
            m_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit l_hit;
            if (Physics.Raycast(m_ray, out l_hit))
            {
				if ( l_hit.collider.gameObject.name == "RotateCollider" )
				{
				     _checkhit = true;
				     if(Input.GetMouseButtonDown(0))
				     {
				         // The last position is reset on the press frame, and to each frame's
				         // position during a drag, so the delta runs from the previous frame.
				         m_LastMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				     }
				     m_NowMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				     // The horizontal world movement becomes a Y rotation. Scaled by -0.5 in
				     // CharacterRotate, a delta of 2 turns the object -1 degree per frame.
				     m_DeltaPosition = new Vector3(0, (m_NowMousePosition.x - m_LastMousePosition.x),0);
				     m_LastMousePosition = m_NowMousePosition;
				     CharacterRotate();
				}
            }
           
        }

    }
    public void CharacterRotate()
    {
        m_Character.transform.Rotate(-m_DeltaPosition*0.5f);
        _checkhit =false;
    }
}
