/*
 * Runs the live-camera side of the video output page. After a click it switches the video mode to
 * live, moves the record button, disables the change-background button, enables the change-camera
 * button and starts a webcam on the V_CameraView renderer. A single WebCamTexture is kept in
 * m_NowCamera; opening or switching stops the running one and creates a new texture for the chosen
 * device. m_WebCamId persists between calls, so reopening uses the last device chosen.
 */
using UnityEngine;

public class UI_OutPutMode_Live : MonoBehaviour {
	
	private UnityEngine.UI.Button m_B_ChangeBackGround;		// 變換背景按鈕
	private UnityEngine.UI.Button m_B_ChangeCamera;			// 變化鏡頭按鈕
	
	private UnityEngine.UI.Image m_I_ChangeBackGround;
	private UnityEngine.UI.Image m_I_ChangeCamera;
	
	public Sprite Close_ChangeBackGround_Texture;
	public Sprite Open_ChangeCamera_Texture;
	
	public static UI_OutPutMode_Live Instance;
	
	private GameObject m_ChangeBackGround;
	private GameObject m_ChangeCamera;
	private GameObject m_CameraView;
	public GameObject m_MyGameObject;
	private int m_WebCamId;
	int LiveMode = 1;
	private WebCamTexture m_NowCamera;
	private UTweenPosition[] m_RecordButtonPos;
	
	void Start () {
		// Instance is set in Start, not Awake, so it stays null until this object's first frame.
		Instance = this;
		
		m_MyGameObject = this.gameObject;
		
		m_ChangeBackGround = transform.parent.FindChild("B_ChangeBG").gameObject;
		m_ChangeCamera = transform.parent.FindChild("B_ChangeCamera").gameObject;
		
		m_I_ChangeBackGround = m_ChangeBackGround.gameObject.GetComponent<UnityEngine.UI.Image>();
		m_I_ChangeCamera = m_ChangeCamera.gameObject.GetComponent<UnityEngine.UI.Image>();
		
		m_B_ChangeBackGround = transform.parent.FindChild("B_ChangeBG").gameObject.GetComponent<UnityEngine.UI.Button>();
		m_B_ChangeCamera = transform.parent.FindChild("B_ChangeCamera").gameObject.GetComponent<UnityEngine.UI.Button>();
		
		m_CameraView = transform.parent.parent.FindChild("V_CameraView").gameObject;
	}
	
	public void AfterClick()                                        //按鈕點了之後
	{		
		// The background button is disabled and shows its closed sprite, while the camera button
		// is enabled and shows its open sprite; afterwards the top shadow and motion arrows are
		// hidden.
		Close_ChangeBackGround_Button();				//將背景設定為現出狀態
		ChangeMode();									//切換 攝影機模式 
		MoveRecordButton();								//將按鈕移動到現出的位置
		Open_ChangeCamera_Button();						//將鏡頭模式設定為現出狀態
		OpenWebCamera();								//現出web攝影機 
		
		UI_TopShadow.Instance.CloseSelf();			
		UI_ChangeMotionLeft.Instance.CloseSelf();
		UI_ChangeMotionRight.Instance.CloseSelf();
	}
	
	public void Close_ChangeBackGround_Button()
	{
		m_B_ChangeBackGround.enabled = false;
		m_I_ChangeBackGround.sprite = Close_ChangeBackGround_Texture;
	}
	
	public void ChangeMode()					//變化為攝影機模式
	{
		// UI_DressView.ToVideoOutputPage compares NowMode with this value to decide whether to
		// open the webcam.
		UI_VideoOutPutMode.NowMode = LiveMode; //把畫面框設定為拍攝模式
	}
	
	public void MoveRecordButton()
	{
		UI_RecordButton.Instance.MoveToRight();
	}
	
	public void Open_ChangeCamera_Button()
	{
		m_B_ChangeCamera.enabled = true;					//把鏡頭按鈕打開
		m_I_ChangeCamera.sprite = Open_ChangeCamera_Texture;
	}
	
	public void OpenWebCamera()
	{
		UI_V_CameraView.Instance.OpenSelf(); //開啟攝影機模式
		
		WebCamDevice[] _devices = WebCamTexture.devices; //這區是看看使用者是否有cam
		// With no webcams, the camera view is still opened but nothing plays.
		if(_devices.Length == 0){
			return;
		}
		
		// m_WebCamId keeps the last chosen device across openings, which lets the user's camera
		// choice persist. The webcam of an earlier opening still runs: it is stopped first.
		if(m_NowCamera != null)
		{m_NowCamera.Stop();}
		// m_WebCamId must be below the device count; ChangeWebCamera keeps it there.
		m_NowCamera = new WebCamTexture(_devices[m_WebCamId].name); //建立WebCamTexture實體
		m_CameraView.GetComponent<Renderer>().material.mainTexture = m_NowCamera; //darwing as a texture
		m_NowCamera.Play();
	} 

	//偵測有無前後兩顆鏡頭，偵測主要攝影機哪台為主 
	public void ChangeWebCamera()
	{
		// Switching works only after OpenWebCamera has created a texture.
		if(m_NowCamera == null)
		{return;}
		WebCamDevice[] _devices = WebCamTexture.devices;
		
		m_NowCamera.Stop(); //cam stop
		m_WebCamId ++ ; 
		// Cycles through at most two devices. With three devices the id goes 0, 1, 0; with one
		// device it goes to 1 and wraps straight back to 0.
		if(m_WebCamId >= 2 || m_WebCamId >= _devices.Length)
		{m_WebCamId = 0;}
		
		m_NowCamera = new WebCamTexture(_devices[m_WebCamId].name);//重新建立六一類實體
		m_CameraView.GetComponent<Renderer>().material.mainTexture = m_NowCamera;	//render as new texture
		m_NowCamera.Play();
		
	}
	
	public void ColseCamera()
	{
		if(m_NowCamera == null)
		{return;}
		UI_V_CameraView.Instance.CloseSelf();
		// m_NowCamera keeps the stopped texture, so OpenWebCamera stops it again before replacing
		// it.
		m_NowCamera.Stop(); 				//cam stop
	}
	
}
