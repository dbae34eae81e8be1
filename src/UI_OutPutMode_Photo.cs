/*
 * Switches the output screen into photo mode when its button is clicked. AfterClick runs the
 * switch in a fixed order. It disables the camera button and gives it its closed sprite, sets the
 * shared mode and slides the record button left. It then enables the background button, hides the
 * camera view and shows the top shadow and both motion panels. Start finds the sibling buttons
 * under the parent, so it must run before AfterClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_OutPutMode_Photo : MonoBehaviour {
    Button m_B_ChangeBackGround;
    Button m_B_ChangeCamera;
    Image m_I_ChangeBackGround;
    Image m_I_ChangeCamera;
    GameObject m_ChangeBackGround;
    GameObject m_ChangeCamera;
    /// <summary>
    /// Never assigned here, so it stays 0, the value UI_RecordButton treats as photo mode.
    /// </summary>
    int PhotoMode;
    UTweenPosition[] m_RecordButtonPos;
    public Sprite Close_ChangeCamera_Texture;
    public Sprite Open_ChangeBackGround_Texture;
    public GameObject m_MyGameObject;

    void Start()
    {
        m_MyGameObject = gameObject;
        m_ChangeBackGround = transform.parent.FindChild("B_ChangeBG").gameObject;
        m_ChangeCamera = transform.parent.FindChild("B_ChangeCamera").gameObject;
         
        m_I_ChangeBackGround = m_ChangeBackGround.gameObject.GetComponent<Image>();
        m_I_ChangeCamera = m_ChangeCamera.gameObject.GetComponent<Image>();

        m_B_ChangeBackGround = transform.parent.FindChild("B_ChangeBG").gameObject.GetComponent<Button>();
        m_B_ChangeCamera = transform.parent.FindChild("B_ChangeCamera").gameObject.GetComponent<Button>();

      
    }

    public void AfterClick()
    {
        Close_ChangeCamera_Button();
        ChangeMode();
        MoveRecordButton();
        Open_ChangeCamera_Button();
        UI_V_CameraView.Instance.CloseSelf();
        UI_TopShadow.Instance.OpenSelf();
        UI_ChangeMotionLeft.Instance.OpevSelf();
        UI_ChangeMotionRight.Instance.OpevSelf();

    }

    public void Close_ChangeCamera_Button()
    {
        m_B_ChangeCamera.enabled = false;
        m_I_ChangeCamera.sprite = Close_ChangeCamera_Texture;

        
    }

    public void ChangeMode()
    {
        UI_VideoOutPutMode.NowMode = PhotoMode;
    }

    public void MoveRecordButton()
    {
        UI_RecordButton.Instance.MoveToLeft();
    }

    public void Open_ChangeCamera_Button()
    {
        // Enables the background-change button, not the camera one.
        m_B_ChangeBackGround.enabled = true;
        m_I_ChangeBackGround.sprite = Open_ChangeBackGround_Texture;

    }
      
}
