/*
 * Drives the dressing screen's panel changes: a curtain, a style list, an export button bar and
 * two output pages (photo and video) slide in and out through UTweenPosition components, using
 * element 0 to slide in and element 1 to slide out. Most page changes first check the shared
 * UI_Loading busy lock; the one that starts a change sets the lock and the first tween, and a
 * matching _Onfinish method runs the second stage and removes the lock. Calls made while the lock
 * is held return early. On-top flags stop a panel from replaying a move it has already made. The
 * class also forwards photo calls to an AlbumPhoto component it adds to itself, and steps the
 * character through its motion clips.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_DressView : MonoBehaviour
{
	//static instance 元素
	public static UI_DressView Instance;

	private Transform m_Curtains;
	private Transform m_StyleSelectScrollList;
	private Transform m_ExportButtonCtrl;

	private Transform m_OutputTopButton;
	private Transform m_CameraOutputMode;
	private Transform m_VideoOutputMode;
	private Transform m_OutputBackground;



	
	private GameObject m_MyGameObject;
	
	public SpriteRenderer cmr_Background;
	public Camera m_cmr;
	public Sprite[] BG_img;
	private int BG_len;
	private int BG_index;
	
	public UTweenPosition[] m_CurtainsPos;
	public UTweenPosition[] m_StyleSelectScrollListPos;
	public UTweenPosition[] m_ExportButtonCtrlPos;

	public UTweenPosition[] m_OutputTopButtonPos;
	public UTweenPosition[] m_CameraOutputModePos;
	public UTweenPosition[] m_VideoOutputModePos;
	public UTweenPosition[] m_OutputBackgroundPos;

	public bool isCurtainsOnTop = true;//是否開啟狀態，是就不能再開啟了
	public bool isStyleSelectListOnTop = true;//是否開啟狀態，是就不能再開啟了
	public bool isExportButtonCtrlOnTop = true;//是否開啟狀態，是就不能再開啟了
	
	/// <summary>
	/// Awake fills this from the CurtainsBody object; Open/ColseCurtainsCollider index elements 0
	/// and 1, so that object needs at least two colliders.
	/// </summary>
	private Collider[] m_CurtainsCollider;	//Collider 物件
	public bool m_isCurtainsUping;			//測試拉簾子用
	private bool m_NotHit;					//Raycast值為 false所存放値
	private bool m_ButtonSwitch;			//測試用
	public bool isFromOutPutPage; 			//確認是否從OutPut頁面回來的
	/// <summary>
	/// Set to 0 by ToCameraOutputPage and to 1 by ToVideoOutputPage; DoOutOfOutPutPage reads it to
	/// choose which page to leave.
	/// </summary>
	private int m_NowOutPutPage;			//確認是哪一個OutPut頁面
	private AlbumPhoto m_AlbumPhoto;		//拍照處理

	private int Num_Hit;					//碰撞偵測
	private int _right = 0;					//偵測應該是左邊的功能還是又邊的功能
	private int _motiontype = 0;			// 應該是左右邊動作的標記
	/// <summary>
	/// Compared with UI_VideoOutPutMode.NowMode, which UI_OutPutMode_Live.ChangeMode sets to its
	/// own LiveMode of 1.
	/// </summary>
	int LiveMode = 1;

	/// <summary>
	/// Indexed by _right, which stays 0, so ChangeCharacterMotion treats "right" as the forward
	/// direction.
	/// </summary>
	string[] _rightorleft = {"right", "left"};	// 做字串
	void Awake()
	{
		Instance = this;
		
		m_MyGameObject = this.gameObject;

		//碰撞偵測
		m_CurtainsCollider = m_MyGameObject.transform.FindChild("CurtainsBody").GetComponents<Collider>();

		//眼前的物件路徑
		m_Curtains = this.gameObject.transform.FindChild ("CurtainsBody");
		m_ExportButtonCtrl = this.gameObject.transform.FindChild ("ExportButtonCtrl");
		m_StyleSelectScrollList = this.gameObject.transform.FindChild("StyleSelectScrollList");

		m_OutputTopButton = this.gameObject.transform.FindChild("OutputTopButton");
		m_CameraOutputMode = this.gameObject.transform.FindChild("CameraOutputMode");
		m_VideoOutputMode = this.gameObject.transform.FindChild("VideoOutputMode");
		m_VideoOutputMode = this.gameObject.transform.FindChild("VideoOutputMode");

		m_OutputBackground = this.gameObject.transform.FindChild("OutputBackground");
		
		//取得目前物件裡面有幾個 UTP (UTweenPosition) 
		m_StyleSelectScrollListPos = m_StyleSelectScrollList.GetComponents<UTweenPosition>();
		// DoChangeIn uses element 0 and DoChangeOut element 1 of each of these arrays, so each
		// panel needs at least two UTweenPosition components.
		m_ExportButtonCtrlPos = m_ExportButtonCtrl.GetComponents<UTweenPosition>();
		m_CurtainsPos = m_Curtains.GetComponents<UTweenPosition>();

		m_OutputTopButtonPos = m_OutputTopButton.GetComponents<UTweenPosition>();
		m_CameraOutputModePos = m_CameraOutputMode.GetComponents<UTweenPosition>();
		m_VideoOutputModePos = m_VideoOutputMode.GetComponents<UTweenPosition>();
		m_OutputBackgroundPos = m_OutputBackground.GetComponents<UTweenPosition>();


		// The added AlbumPhoto gets the RawImage under OutputBackground's first child, along with
		// the public cmr_Background and m_cmr values, so those must be set before this object
		// wakes.
		m_AlbumPhoto = gameObject.AddComponent<AlbumPhoto>();
		m_AlbumPhoto.UI_Background = m_OutputBackground.GetChild (0).GetComponent<UnityEngine.UI.RawImage> ();
		m_AlbumPhoto.cmr_Background = cmr_Background;
		m_AlbumPhoto.shot_cmr = m_cmr;

		//存下長度
		BG_len = BG_img.Length;
		BG_index = 0;
	}

	void Update()
	{
		//判斷碰撞偵測
		if(Input.GetMouseButtonDown(0))			//如果有點擊哪一個物件
		{	
			// Only a left-button press starts a raycast, cast from Camera.main through the pointer
			// position.
			CheckClick(Camera.main.ScreenPointToRay(Input.mousePosition));
		}
	}

	public void change_BG(){
		m_AlbumPhoto.get_photo ();
	}

	//拍照功能
	public void shot_photo(){
		m_AlbumPhoto.shot_photo ();
	}
	
	//碰撞偵測
	public void CheckClick(Ray p_ray)
	{
		RaycastHit _hit;
		
		// m_NotHit keeps its default of false, so this returns when the ray hits no collider and
		// _hit holds nothing usable.
		if(Physics.Raycast(p_ray, out _hit) == m_NotHit){
			return;
		}
		
		// While the curtain is moving, further clicks are ignored until ReSetm_isCurtainsUping
		// clears the flag; so are clicks while another transition holds the busy lock.
		if(m_isCurtainsUping || UI_Loading.isBusy){ //如果已經在拉簾的動作中，就不執行下列指令
			return;
		}
		
		// Only a hit on the curtain object itself starts the return from the style list; the flag
		// stays true until FormStyleSelectToDressingView_CurtainsDownUp_Onfinish clears it.
		if(_hit.collider.gameObject.name == "CurtainsBody"){
			m_isCurtainsUping = true;
			FormStyleSelectToDressingView();
			// Num_Hit keeps its default of 0 in this class, so ChangePage is told page 0.
			ChangePage.Instance.RememberFromTopage(Num_Hit);
		}
		
	}
	
	/// <summary>
	/// Same path as a click on the curtain, used by the style list's back button; it locks the
	/// curtain the same way, so clicks during the tween are dropped.
	/// </summary>
	public void FormStyleSelectToDressingView_BackButton(){
		m_isCurtainsUping = true; //布簾下到底 暫時把布簾鎖定起來
		FormStyleSelectToDressingView();
		
		ChangePage.Instance.RememberFromTopage(Num_Hit);
		
	}
	
	//在讓布簾又動作一次
	public void ReSetm_isCurtainsUping()
	{
		//將 true ＝開啟　設定 false = 關閉
		m_isCurtainsUping = false;
	}
	
		
	//轉換style選擇的頁面
	public void ToStyleSelectPage()
	{
		if(UI_Loading.isBusy){
			return;
		}
		// With m_ButtonSwitch at its default false, the style button stops responding and
		// Back/Next are hidden before the curtain drops; ToStyleSelectPage_CurtainsDown_Onfinish
		// does the rest and frees the lock.
		UI_Loading.SetBusy();
		StyleSelectButtonCtrl(m_ButtonSwitch);
		DoCurtainsDown (); //-------------啟動UTweenPosition.cs功能
	}
	
	//轉換成報名格式的表單
	public void ToExportPage()
	{
		if(UI_Loading.isBusy){
			return;
		}
		UI_Loading.SetBusy();
		ExportButtonCtrl(m_ButtonSwitch);
		DoCurtainsDown ();
		// With the curtain colliders off, a raycast can no longer hit CurtainsBody, so clicks on
		// the curtain do nothing while the export page is open.
		ColseCurtainsCollider();
		
	}

	
	//偵測簾子演出動作下到目前的底
	public void ToStyleSelectPage_CurtainsDown_Onfinish(){
		// Second stage after the curtain is down: the style list drops, its scroll position is
		// reset, the output background moves down in the hierarchy, and the lock taken in
		// ToStyleSelectPage is released.
		DoStyleSelectScrollListDown (); 
		UI_StyleSelect_ScrollRect.Instance.ReLocatePositionValue();
		UI_OutputBackground.Instance.DoChangeHierarchyPositionDown ();
		UI_Loading.RemoveBusy();
		
	}
	
	//偵測簾子動作達到底部
	public void ToExportPage_CurtainsDown_Onfinish()
	{
		UI_OutputBackground.Instance.DoChangeHierarchyPositionDown ();
		DoExportPageButtonCtrlDown ();
		UI_Loading.RemoveBusy();
	}
	
	//偵測簾子的動作從底部回去
	public void FormStyleSelectToDressingView()
	{
		if(UI_Loading.isBusy){
			return;
		}
		UI_Loading.SetBusy();
		DoStyleSelectScrollListUp();
	}

	public void FormExportToDressingView()
	{
		if(UI_Loading.isBusy){
			return;
		}
		UI_Loading.SetBusy();
		// Leaving the export page hides its back button at once, while the bar is still tweening
		// up.
		DoExportPageButtonCtrlUp();
		ColseExportBackButton();
	}
	
	//偵測簾子演出動作上到目前的頂
	public void FormStyleSelectToDressingView_CurtainsDownUp_Onfinish()
	{
		// DoStyleSelectButtonCtrl already calls RemoveBusy, so the lock is free before the back
		// button is closed.
		DoStyleSelectButtonCtrl();
		ReSetm_isCurtainsUping();
		
		CloseStyleSelectBackButton();
		UI_Loading.RemoveBusy();
	}
	
	public void FormExportToDressingView_CurtainsDownUp_Onfinish()
	{
		DoExportButtonCtrl();
		ReSetm_isCurtainsUping();

		// Set by ToCameraOutputPage and ToVideoOutputPage. On a return from an output page the
		// flag is used up here, the output background goes back down, and the buttons just shown
		// by DoExportButtonCtrl are hidden again with the style-select UI.
		if(isFromOutPutPage){
			isFromOutPutPage = false;
			UI_OutputBackground.Instance.DoChangeHierarchyPositionDown ();

			ExportButtonCtrl(false);
			UI_DressViewButtonCtrl.Instance.CloseB_StyleSelectUI();

			}
		
		UI_Loading.RemoveBusy();
	
	}

	public void DoStyleSelectButtonCtrl()
	{
		StyleSelectButtonCtrl(true);
		UI_Loading.RemoveBusy();
	}

	public void DoExportButtonCtrl()
	{
		ExportButtonCtrl(true);
		// OpenCurtainsCollider also removes the busy lock.
		OpenCurtainsCollider();
	}


	//開啟布簾偵測
	public void OpenCurtainsCollider()
	{
		// Undoes ColseCurtainsCollider from ToExportPage, so CheckClick can hit the curtain again.
		m_CurtainsCollider[0].enabled = true;
		m_CurtainsCollider[1].enabled = true;
		UI_Loading.RemoveBusy();
	}

	//關閉布簾偵測
	public void ColseCurtainsCollider()
	{	
		m_CurtainsCollider[0].enabled = false;
		m_CurtainsCollider[1].enabled = false;
	}

	//開啟下一頁時的頁面的返回鍵
	public void OpenExportBackButton()
	{
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_ExportPageBack").gameObject.SetActive(true);
	}

	//關閉下一頁時的頁面的返回鍵
	public void ColseExportBackButton()
	{
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_ExportPageBack").gameObject.SetActive(false);
	}

	//開啟下一頁時的頁面的返回鍵
	public void OpenStyleSelectBackButton()
	{
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_StyleSelectBack").gameObject.SetActive(true);
	}
	
	//關閉下一頁時的頁面的返回鍵
	public void CloseStyleSelectBackButton()
	{
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_StyleSelectBack").gameObject.SetActive(false);
	}
	

	//下降報名格式輸入的表單頁面
	public void DoExportPageButtonCtrlDown()
	{
		// The bar moves on y from 1320 to 0 with z held at 2000. Because the flag is cleared even
		// when no tween runs, a second call while the bar is already down does nothing.
		if(isExportButtonCtrlOnTop){
		DoChangeIn(m_ExportButtonCtrlPos,new Vector3(0,1320,2000) ,new Vector3(0,0,2000));
		}
		isExportButtonCtrlOnTop = false;

	}

	//上升報名格式輸入的表單頁面
	public void DoExportPageButtonCtrlUp()
	{
		if(!isExportButtonCtrlOnTop){
		DoChangeOut(m_ExportButtonCtrlPos, new Vector3(0,0,2000) ,new Vector3(0,1320,2000));
		}
		isExportButtonCtrlOnTop = true;
	}

	//下降style表的部分
	public void DoStyleSelectScrollListDown()
	{
		if(isStyleSelectListOnTop){
			// The list moves on y from 1310 to -65 at z 3000; the out-tween goes from -65 to 2000,
			// not back to 1310.
			DoChangeIn(m_StyleSelectScrollListPos,new Vector3(0,1310,3000) ,new Vector3(0,-65,3000));

		}
		isStyleSelectListOnTop = false;
	}

	//請求動作：上升style表的部分 
	public void DoStyleSelectScrollListUp()
	{
		if(!isStyleSelectListOnTop){
		
		// The out-tween starts at the in-tween's end of y -65.
		DoChangeOut(m_StyleSelectScrollListPos, new Vector3(0,-65,3000) ,new Vector3(0,2000,3000));
		}
		isStyleSelectListOnTop = true;
	}

	//下降布簾
	public void DoCurtainsDown()
	{
		if(isCurtainsOnTop){
		// While y drops from 1366 to 0, z also moves from 0 to 4000.
		DoChangeIn(m_CurtainsPos,new Vector3(0,1366,0) ,new Vector3(0,0,4000));
		}
		isCurtainsOnTop = false;
	}

	//上升布簾
	public void DoCurtainsUp()
	{
		if(!isCurtainsOnTop){
		// The reverse path keeps the z change: from (0,0,0) to (0,1366,4000).
		DoChangeOut(m_CurtainsPos, new Vector3(0,0,0) ,new Vector3(0,1366,4000));
		}
		isCurtainsOnTop = true;
	}







	//--------------------------------------------按鈕區塊

	
	public void ExportButtonCtrl(bool p_isOpen)
	{
		// Shows or hides the whole style-select shadow with its button. StyleSelectButtonCtrl only
		// toggles that button's Button component.
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/I_StyleSelectShadow").gameObject.SetActive(p_isOpen);
		//將機能選單控制起來
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_Back").gameObject.SetActive(p_isOpen);
		//將機能選單控制起來
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_Next").gameObject.SetActive(p_isOpen);
		
		
	}


	/// <summary>
	/// Disabling the Button component keeps B_StyleSelect visible but stops it from responding;
	/// Back and Next are hidden outright.
	/// </summary>
	public void StyleSelectButtonCtrl(bool p_isOpen)
	{
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/I_StyleSelectShadow/B_StyleSelect").GetComponent<UnityEngine.UI.Button>().enabled = p_isOpen;
		
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_Back").gameObject.SetActive(p_isOpen);
		//將機能選單控制起來
		m_MyGameObject.transform.FindChild("DressingViewPageButtonCtrl/B_Next").gameObject.SetActive(p_isOpen);
		
	}
	//--------------------------------------------


	//轉換到照相模式的頁面

	public void ToCameraOutputPage()
	{
		if(UI_Loading.isBusy){
			return;
		}
		UI_OutputBackground.Instance.DoChangeHierarchyPositionUp ();
		DoOutputTopButtonIn();
		DoCameraOutputModeIn();

		isFromOutPutPage = true;
		
		// This call takes the busy lock and lifts the export bar; isFromOutPutPage, set just
		// before, tells the matching _Onfinish to keep the export buttons hidden.
		FormExportToDressingView();
		OpenCamera();

		m_NowOutPutPage =0;
	}

	//轉換到照面的模式

	public void ToVideoOutputPage()
	{
		if(UI_Loading.isBusy){
			return;
		}
		UI_OutputBackground.Instance.DoChangeHierarchyPositionUp ();

		// In live mode, the top shadow and motion arrows are closed and the webcam view opened
		// before the video page slides in.
		if (UI_VideoOutPutMode.NowMode == LiveMode){
			UI_TopShadow.Instance.CloseSelf();
			UI_ChangeMotionLeft.Instance.CloseSelf();
			UI_ChangeMotionRight.Instance.CloseSelf();
			UI_V_CameraView.Instance.OpenSelf();
			UI_OutPutMode_Live.Instance.OpenWebCamera();
		}
		DoOutputTopButtonIn();
		DoVideoOutputModeIn();

	

		isFromOutPutPage = true;

		FormExportToDressingView();
		OpenCamera();

		m_NowOutPutPage = 1;
	}

	public void DoOutOfOutPutPage()
	{

		if(UI_Loading.isBusy){
			return;
		}
		// Both branches restore the same dressing-view controls; they differ only in which output
		// page slides out.
		if(m_NowOutPutPage == 0){ //畫面若打開的是拍照模式
			FromCameraOutputPageTOExportPage();
			UI_TopShadow.Instance.OpenSelf();
			UI_ChangeMotionLeft.Instance.OpevSelf();
			UI_ChangeMotionRight.Instance.OpevSelf();
		
			UI_V_CameraView.Instance.CloseSelf();
			UI_DressViewButtonCtrl.Instance.OpenB_StyleSelectUI();
				
			}
		else{//若打開的是視訊模式
			FromVideoOutputPageToExportPage();
			UI_TopShadow.Instance.OpenSelf();
			UI_ChangeMotionLeft.Instance.OpevSelf();
			UI_ChangeMotionRight.Instance.OpevSelf();
			
			UI_V_CameraView.Instance.CloseSelf();
			UI_DressViewButtonCtrl.Instance.OpenB_StyleSelectUI();
				
		}

	}

	public void FromCameraOutputPageTOExportPage()
	{

		UI_OutputBackground.Instance.DoChangeHierarchyPositionUp ();
		DoOutputTopButtonOut();
		DoCameraOutputModeOut();
		
		// ToExportPage's busy check passes here because nothing on this path has taken the lock
		// yet; it drops the curtain and the export bar again, and CloseCamera then restores the
		// camera.
		ToExportPage();
		CloseCamera();
	}

	public void FromVideoOutputPageToExportPage()
	{
		
		UI_OutputBackground.Instance.DoChangeHierarchyPositionUp ();
		DoOutputTopButtonOut();
		DoVideoOutputModeOut();
		
		ToExportPage();
		CloseCamera();
	}

	public void OpenCamera(){
		// Sets an opaque black background, orthographic size 80 and y -32; CloseCamera sets these
		// back to transparent, 60 and -39, keeping x and z.
		m_cmr.backgroundColor = new Color(0,0,0,1);
		m_cmr.orthographicSize = 80;
		m_cmr.transform.position = new Vector3(m_cmr.transform.position.x,-32,m_cmr.transform.position.z);
		// The parent of the AlbumPhoto background renderer is shown for the output pages and
		// hidden again in CloseCamera.
		m_AlbumPhoto.cmr_Background.transform.parent.gameObject.SetActive (true);
		DoOutputBackgroundIn();
	}
	
	public void CloseCamera(){
		m_cmr.backgroundColor = new Color(0,0,0,0);
		m_cmr.orthographicSize = 60;
		m_cmr.transform.position = new Vector3(m_cmr.transform.position.x,-39,m_cmr.transform.position.z);
		m_AlbumPhoto.cmr_Background.transform.parent.gameObject.SetActive (false);
		DoOutputBackgroundOut();
	}
	
	public void DoOutputTopButtonIn(){
		
		
		// The in- and out-paths are not mirrors: this element slides in from 120 to 0 but slides
		// out to 1200, and the mode pages come in from -175 and leave to -1750.
		DoChangeIn(m_OutputTopButtonPos,new Vector3(0,120 ,0) ,new Vector3(0,0 ,0));
		
	}
	
	public void DoOutputTopButtonOut(){
		
		
		DoChangeOut(m_OutputTopButtonPos, new Vector3(0,0 ,0) ,new Vector3(0,1200 ,0));
		
	}
	
	public void DoCameraOutputModeIn(){
		
		
		DoChangeIn(m_CameraOutputModePos,new Vector3(0,-175 ,0) ,new Vector3(0,0 ,0));
		
	}
	
	public void DoCameraOutputModeOut(){
		
		
		DoChangeOut(m_CameraOutputModePos, new Vector3(0,0 ,0) ,new Vector3(0,-1750 ,0));
		
	}
	
	public void DoVideoOutputModeIn(){
		
		
		DoChangeIn(m_VideoOutputModePos,new Vector3(0,-175 ,0) ,new Vector3(0,0 ,0));
		
	}
	
	public void DoVideoOutputModeOut(){
		
		
		DoChangeOut(m_VideoOutputModePos, new Vector3(0,0 ,0) ,new Vector3(0,-1750 ,0));
		
	}
	
	public void DoOutputBackgroundIn(){
		
		
		// The background slides on y between 2000 and 0, with z at 14000 both ways.
		DoChangeIn(m_OutputBackgroundPos,new Vector3(0,2000 ,14000) ,new Vector3(0,0 ,14000));
		
	}

	public void DoOutputBackgroundOut(){
		
		
		DoChangeOut(m_OutputBackgroundPos, new Vector3(0,0 ,14000) ,new Vector3(0,2000 ,14000));
		
	}


	
	
	
	/////////////////////////////////////////////////
	//動畫區
	public void DoChangeIn(UTweenPosition[] p_topage ,Vector3 p_from , Vector3 p_to){
		
		UTweenPosition[] _topage = p_topage;
		// Element 0's endpoints are rewritten, reset to the start and enabled on each call, so the
		// same component replays with new points.
		_topage[0].Form = p_from;
		_topage[0].To = p_to;
		_topage[0].ReSetToStart();
		_topage[0].enabled = true;
		
	}
	
	public void DoChangeOut(UTweenPosition[] p_nowpage , Vector3 p_from ,Vector3 p_to){
		
		UTweenPosition[] _nowpage = p_nowpage;
		// Same steps as DoChangeIn, but on element 1, so the array must hold at least two tweens.
		_nowpage[1].Form = p_from;
		_nowpage[1].To = p_to;
		_nowpage[1].ReSetToStart();
		
		_nowpage[1].enabled = true;
	}
	/////////////////////////////////////////////////

	public void ChangeCharacterMotion(string p_rightorleft){ //控制人偶動作的那塊
		
		// The list must hold at least one clip, because its count is the modulus below.
		List<AnimationClip> listMC = BrileRa.AvatarTools.m_NowCharacterMotion;
		int len = listMC.Count;
		
		
		// A matching direction steps forward and any other string steps back, wrapping around.
		// With 4 clips and _motiontype 0, a step back gives (0 - 1 + 4) % 4 = 3, and a step
		// forward from 3 gives 0.
		if (p_rightorleft == _rightorleft[_right])
		{_motiontype = (_motiontype + 1)% len;
		}
		else 
		{_motiontype = (_motiontype - 1 + len)% len;}
		
		// The clip's name is both played and stored as the main character's action.
		BrileRa.AvatarTools.m_Anim.Play(listMC[_motiontype].name);
		BrileRa.CharacterSystem.MainCharacter.action = listMC[_motiontype].name;
		
	}
}
