using UnityEngine;
using BrileRa;

/// <summary>
/// Each page is a child with two UTweenPosition components: [0] opens it and [1] closes it. Their
/// order on the object matters.
/// </summary>
public class PageManager : MonoBehaviour {
	
	public static PageManager m_PageManager;
	
	public bool canChangePage = true;
	
	public GameObject nowPage;
	public GameObject PreviousPage;
	
	private string m_ToPageName;
	
	private UTweenPosition[] m_NowPagePos;
	private UTweenPosition[] m_ToPagePos;
	private UTweenPosition[] m_PreviousPagePos;	//ひとつ前にいたページ情報を保存
	
	void Awake()
	{
		m_PageManager = this;
		//最初のページ設定 初期化
		transform.FindChild("Main").GetComponent<UTweenPosition>().Form = new Vector3(0, 0, 0);
		transform.FindChild("Main").GetComponent<UTweenPosition>().To = new Vector3(0, 0, 0);
		transform.FindChild("Main").GetComponent<UTweenPosition>().ReSetToStart();
		transform.FindChild("Main").GetComponent<UTweenPosition>().enabled = true;
		
		nowPage = transform.FindChild("Main").gameObject;
	}
	
	/// <summary>
	/// ページ遷移のメイン関数。
	/// 外部からよばれるのはこれのみ
	/// </summary>
	/// <param name="p_ToPageName">P_to page name.</param>
	public static void ChangePage(string p_ToPageName)
	{
		m_PageManager.MChangePage( p_ToPageName );
	}
	
	/// <summary>
	/// ベタ書きするとまずいから定義します
	/// </summary>
	/// <param name="p_ToPageName">P_to page name.</param>
	public void MChangePage(string p_ToPageName)
	{
		if( UI_Loading.isBusy == true )
		{
			return;
		}
		//移動できないときは呼ばんでほしい
		if(canChangePage == false) return;
		UI_Loading.SetBusy();
		
		m_ToPageName = p_ToPageName;
		
		//今いるページの位置を変更するコンポーネント取得
		m_NowPagePos = transform.FindChild(nowPage.name).GetComponents<UTweenPosition>();
		
		//行くページの位置を変更するコンポーネント取得
		m_ToPagePos = transform.FindChild(p_ToPageName).GetComponents<UTweenPosition>();
		
		//移動してほしくないときに移動されるのを防ぐ
		canChangePage = false;	
		
		// Only a move to MyStyle records PreviousPage, which MChangePreviousPage returns to.
		if(p_ToPageName == "MyStyle")
		{
			PreviousPage = nowPage;
		}
		
		//ページをクローズさせます
		MClosePage(nowPage.name, m_NowPagePos);
		
		//次のページをOpenさせます
		MOpenPage(p_ToPageName, m_ToPagePos);


		CharacterSystem.TakeDeleteButton(false);

		UI_Loading.RemoveBusy();
	}
	
	public static void ChangePreviousPage(string p_ToPageName)
	{
		m_PageManager.MChangePreviousPage( p_ToPageName );
	}
	
	public void MChangePreviousPage(string p_ToPageName)
	{
		if( UI_Loading.isBusy == true )
		{
			return;
		}
		if(canChangePage == false) return;
		UI_Loading.SetBusy();
		
		m_ToPageName = p_ToPageName;
		
		//戻るページの位置を変更するコンポーネント取得
		m_PreviousPagePos = transform.FindChild(PreviousPage.name).GetComponents<UTweenPosition>();
		
		//今いるページの位置を変更するコンポーネント取得
		m_NowPagePos = transform.FindChild(nowPage.name).GetComponents<UTweenPosition>();
		
		//移動できないようにする
		canChangePage = false;
		
		//ページをクローズさせます
		MClosePage(nowPage.name, m_NowPagePos);
		
		//戻るページをOpenさせます
		MOpenPage(PreviousPage.name, m_PreviousPagePos);

		UI_Loading.RemoveBusy();
	}
	
	/// <summary>
	/// アニメーション本体
	/// </summary>
	/// <param name="p_OpenPageName">P_open page name.</param>
	/// <param name="p_ToPagePos">P_to page position.</param>
	public static void OpenPage(string p_OpenPageName, UTweenPosition[] p_ToPagePos)
	{
		m_PageManager.MOpenPage( p_OpenPageName, p_ToPagePos );
	}
	
	/// <summary>
	/// メインページ開いて　いきまーす
	/// </summary>
	/// <param name="p_OpenPageName">P_open page name.</param>
	/// <param name="p_OpenPage">P_open page.</param>
	public void MOpenPage(string p_OpenPageName, UTweenPosition[] p_OpenPage)
	{
		Vector3 from, to;
		
		// From and To are both the origin, so the page jumps into place.
		from = new Vector3(0, 0, 0);
		to = new Vector3(0, 0, 0);
		
		DoChangeIn(p_OpenPage, from, to);
		
		nowPage = transform.FindChild(p_OpenPageName).gameObject;
	}
	
	/// <summary>
	/// 関数そのまま
	/// </summary>
	/// <param name="p_ClosePageName">P_close page name.</param>
	/// <param name="p_NowPagePos">P_now page position.</param>
	public static void ClosePage(string p_ClosePageName, UTweenPosition[] p_NowPagePos)
	{
		m_PageManager.MClosePage( p_ClosePageName, p_NowPagePos );
	}
	
	/// <summary>
	/// ベタ書きしたらMMOClosePageだか色々ややこしいこと言われそうだからこうしました
	/// </summary>
	/// <param name="p_ClosePageName">P_close page name.</param>
	/// <param name="p_ColsePage">P_colse page.</param>
	public void MClosePage(string p_ClosePageName, UTweenPosition[] p_ColsePage)
	{
		Vector3 from, to;
		
		// Both at x = -4000, which puts the closed page off-screen.
		from = new Vector3(-4000, 0, 0);
		to = new Vector3(-4000, 0, 0);
		
		DoChangeOut(p_ColsePage, from, to);
	}
	
	/// <summary>
	/// UTweenPositionのフィニッシュ関数　アタッチしてある
	/// </summary>
	public void IsFinished()
	{
		//移動できるようになりました
		canChangePage = true;
	}
	
	/// <summary>
	/// 前のページのカーテンを閉じてタイトルに行こうとしていたのをとめます。
	/// </summary>
	public void CurtainsOpenFinish()
	{
		// m_NowPagePos still holds the tweens of the page left by the last change, so this closes
		// that page again, not nowPage.
		MClosePage(nowPage.name, m_NowPagePos);
	}
	
	
	/// <summary>
	/// 移動処理　トゥイーンさせたいところに飛ぶ
	/// </summary>
	/// <param name="p_topage">P_topage.</param>
	/// <param name="p_from">P_from.</param>
	/// <param name="p_to">P_to.</param>
	public void DoChangeIn(UTweenPosition[] p_topage, Vector3 p_from, Vector3 p_to)
	{
		UTweenPosition[] up = p_topage;
		
		// Needs at least one UTweenPosition on the page.
		up[0].Form = p_from;
		up[0].To = p_to;
		up[0].ReSetToStart();
		
		up[0].enabled = true;
	}
	
	/// <summary>
	/// 移動
	/// </summary>
	/// <param name="p_nowpage">P_nowpage.</param>
	/// <param name="p_from">P_from.</param>
	/// <param name="p_to">P_to.</param>
	public void DoChangeOut(UTweenPosition[] p_nowpage, Vector3 p_from, Vector3 p_to)
	{
		UTweenPosition[] up = p_nowpage;
		// Needs a second UTweenPosition on the page.
		up[1].Form = p_from;
		up[1].To = p_to;
		up[1].ReSetToStart();
		//移動
		up[1].enabled = true;
	}
}
