/*
 * Builds the scrolling rows of thumbnail buttons for hair, glasses, dress, skin color and saved
 * style, each row being a child container under scrollBarTransform. Start loads the film and tail
 * prefabs, maps each Film_kind to its container and fills the color row once. LoadFilm later
 * clears the hair, body, glass and style rows and refills them through a coroutine, setting isDone
 * when all four are rebuilt. A row is built as a transparent, untappable filler cell, then picture
 * cells, then a tail cell, appended as children in that order. Each picture cell carries its kind
 * and asset names or item in a Pref_FilmButton, which the tap reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DralaTra;
public class LoadData : MonoBehaviour
{
	/// <summary>
	/// Size of FilmGrid; Start fills exactly six slots, so any Film_kind cast used as an index must
	/// stay below 6.
	/// </summary>
	const int MaxGrid = 6;
#region 設定
	const int MinFilmSize = 1;//フィルムの最低ストック数
	
#endregion
	
	/// <summary>
	/// Parent searched by name in Start for the six row containers; if a named child is absent,
	/// FindChild yields null and Start throws on .transform.
	/// </summary>
	public Transform scrollBarTransform;
	public static string[] m_DefaultHair;
	public static string[] m_DefaultGlass;
	public static string[] m_DefaultSuit = null;

	private GameObject m_FilmTail;

	/// <summary>
	/// Set in Awake; every static method goes through it, and those touching rows also need Start
	/// to have filled FilmGrid.
	/// </summary>
	public static LoadData Instance;//シングルトン
	
	private LoadAssets loadAssets;
	/// <summary>
	/// Filmのベース
	/// </summary>
	private GameObject m_FilmBase;
	
	/// <summary>
	/// Row containers indexed by (int)Film_kind; every new cell is parented to one of these.
	/// </summary>
	public Transform[] FilmGrid;
	
	/// <summary>
	/// Set true only at the end of WaitLoadFilm; nothing in this class sets it back to false.
	/// </summary>
	static public bool isDone;
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Picks the StyleManager catalogue read by CreateFilm(Film_kind); compared with
	/// (int)eGenderType.boy and girl, and any other value yields no catalogue cells. LoadFilm(int)
	/// writes it.
	/// </summary>
	static public int gender;
	
	/// <summary>
	/// Gender used by the Item-based and id-based cell builders to filter entries; it is separate
	/// from the static gender field.
	/// </summary>
	public eGenderType m_thisGender;
	
	void Start()
	{
		loadAssets = Singleton<LoadAssets>.Instance;
		
		FilmGrid = new Transform[MaxGrid];
		
		// Cloned for every row cell; the FilmTail prefab is cloned once per row as its closing
		// cell.
		m_FilmBase = Resources.Load("system/prefabs/film") as GameObject;
		m_FilmTail = Resources.Load("system/prefabs/FilmTail") as GameObject;
		
		Transform st = scrollBarTransform;
		
		FilmGrid[(int)Film_kind.Hair] 	= st.FindChild("HairButtonCtrl").transform;
		FilmGrid[(int)Film_kind.Glass] 	= st.FindChild("GlassesButtonCtrl").transform;
		FilmGrid[(int)Film_kind.Body] 	= st.FindChild("DressButtonCtrl").transform;
		FilmGrid[(int)Film_kind.Color]	 = st.FindChild("ColorButtonCtrl").transform;
		FilmGrid[(int)Film_kind.Face]	 = st.FindChild("FaceButtonCtrl").transform;
		FilmGrid[(int)Film_kind.Style]	 = st.FindChild("StyleButtonCtrl").transform;

		// Runs last because it needs m_FilmBase and the Color container set above; ClearAllFilm
		// never clears this row, so it is built once.
		CreateColorFilm();
	}
	
	#region 空フィルム作成
	
	/// <summary>
	/// Walks from the last child down to index 0. Unity destroys objects after the current Update
	/// loop, so the cells remain children until then.
	/// </summary>
	static public void ClearFilm(Film_kind p_type)
	{
		Transform fil = Instance.FilmGrid[(int)p_type];
		//Destroy
		
		for(int Cut = fil.childCount-1; Cut >= 0; Cut--){
			Transform ob = fil.GetChild(Cut);
			DestroyObject(ob.gameObject);
		}
	}
	
	/// <summary>
	/// Only the four rows that WaitLoadFilm rebuilds are cleared; Color and Face keep their cells.
	/// </summary>
	static public void ClearAllFilm()
	{
		ClearFilm(Film_kind.Hair);
		ClearFilm(Film_kind.Body);
		ClearFilm(Film_kind.Glass);
		ClearFilm(Film_kind.Style);
	}
	#endregion
	
	/// <summary>
	/// Clearing happens now but the rows are rebuilt over later frames, so callers should wait for
	/// isDone rather than expect cells on return.
	/// </summary>
	static public void LoadFilm()
	{
		ClearAllFilm();
		
		Instance.StartCoroutine(Instance.WaitLoadFilm());
	}
	
	static public void LoadFilm (int gender)
	{
		// Stored before the rebuild starts so CreateFilm reads the new catalogue.
		LoadData.gender = gender;
		
		ClearAllFilm();
		
		Instance.StartCoroutine(Instance.WaitLoadFilm());
	}
	
	public IEnumerator WaitLoadFilm()
	{
		// The first wait lets the cells destroyed by ClearAllFilm leave the hierarchy before new
		// ones are added; each later wait spreads the remaining rows one per frame.
		yield return new WaitForEndOfFrame();
		UpdateFilm(Film_kind.Body);
		yield return new WaitForEndOfFrame();
		UpdateFilm(Film_kind.Hair);
		yield return new WaitForEndOfFrame();
		UpdateFilm(Film_kind.Glass);
		yield return new WaitForEndOfFrame();
		UpdateFilm(Film_kind.Style);

		isDone = true;
	}
	
	/// <summary>
	/// EmptyFilm adds a transparent filler cell and removes nothing, so the row must already be
	/// cleared, as LoadFilm does. Order: filler, a fixed "none" cell for Hair and Glass, catalogue
	/// cells, tail.
	/// </summary>
	public void UpdateFilm(Film_kind p_type)
	{
		//一度空っぽにしましょうね。埋まってると追加されるので困ったりするので
		EmptyFilm(p_type);

		if (p_type == Film_kind.Hair)
		{
			// Built from a Resources thumbnail; its stored asset name drops the "_T" suffix,
			// giving "H_Q3_Hr_none".
			string HairNone = "H_Q3_Hr_none_T";
			CreateFilm( HairNone, p_type );
		}
		else if (p_type == Film_kind.Glass)
		{
			string GlassNone = "B_Q3_Acc_none_T";
			CreateFilm( GlassNone, p_type);
		}


		//各種情報から画像を当てはめていきましょうね
		CreateFilm(p_type);
		FilmTail(p_type);
	}
	
	/// <summary>
	/// Hair, Body and Glass rows list every style of their category for the current gender, while
	/// the Style row lists only the current styles of all three categories together.
	/// </summary>
	private void CreateFilm(Film_kind p_type)
	{
		//全てのアイテムを取得。なぜならmy-styleも作るから。

		if(gender == (int)eGenderType.boy){	//男の处理
			if(p_type == Film_kind.Hair){	//头发
				//IDと名前を取得しスタイルをげとって画像を表示していく
				Dictionary<string, string>.Enumerator e = StyleManager.GetAllStyleDictionary(Gender.Male, AvatarCategory.Hair).GetEnumerator();
				
				while(e.MoveNext()){
					// The dictionary key is the asset id and the value the bundle id, so they are
					// passed value first to match the parameter order.
					CreateFilm(e.Current.Value, e.Current.Key, p_type);
				}
			}else if(p_type == Film_kind.Body){//衣装
				Dictionary<string, string>.Enumerator e = StyleManager.GetAllStyleDictionary(Gender.Male, AvatarCategory.Suit).GetEnumerator();
				
				while(e.MoveNext()){
					CreateFilm(e.Current.Value, e.Current.Key, p_type);
				}
			}else if(p_type == Film_kind.Glass){//アクセ
				Dictionary<string, string>.Enumerator e = StyleManager.GetAllStyleDictionary(Gender.Male, AvatarCategory.Acc).GetEnumerator();
				
				while(e.MoveNext()){
					CreateFilm(e.Current.Value, e.Current.Key, p_type);
				}
			}
			else if(p_type == Film_kind.Style){//マイスタイル
				
				// Each current style goes into the Style container through isStyle, but keeps its
				// own kind, so a tap changes the right category.
				Dictionary<string, string>.Enumerator e = StyleManager.GetCurrentStyleDictionary(Gender.Male, AvatarCategory.Hair).GetEnumerator();
				
				while(e.MoveNext()){
					CreateFilm(e.Current.Value, e.Current.Key, Film_kind.Hair, true);
				}
				
				Dictionary<string, string>.Enumerator es = StyleManager.GetCurrentStyleDictionary(Gender.Male, AvatarCategory.Suit).GetEnumerator();
				
				while(es.MoveNext()){
					CreateFilm(es.Current.Value, es.Current.Key, Film_kind.Body, true);
				}
				
				Dictionary<string, string>.Enumerator ess = StyleManager.GetCurrentStyleDictionary(Gender.Male, AvatarCategory.Acc).GetEnumerator();
				
				while(ess.MoveNext()){
					CreateFilm(ess.Current.Value, ess.Current.Key, Film_kind.Glass, true);
				}
				
				
			}
		}else if(gender == (int)eGenderType.girl){//女子の处理
			// Mirrors the boy branch with Gender.Female.
			if(p_type == Film_kind.Hair){	//头发
				//IDと名前を取得しスタイルをげとって画像を表示していく
				Dictionary<string, string>.Enumerator e = StyleManager.GetAllStyleDictionary(Gender.Female, AvatarCategory.Hair).GetEnumerator();
				
				while(e.MoveNext()){
					CreateFilm(e.Current.Value, e.Current.Key, p_type);
				}
			}else if(p_type == Film_kind.Body){//衣装
				Dictionary<string, string>.Enumerator e = StyleManager.GetAllStyleDictionary(Gender.Female, AvatarCategory.Suit).GetEnumerator();
				
				while(e.MoveNext()){
					CreateFilm(e.Current.Value, e.Current.Key, p_type);
				}
			}else if(p_type == Film_kind.Glass){//アクセ
				Dictionary<string, string>.Enumerator e = StyleManager.GetAllStyleDictionary(Gender.Female, AvatarCategory.Acc).GetEnumerator();
				
				while(e.MoveNext()){
					CreateFilm(e.Current.Value, e.Current.Key, p_type);
				}
			}
			else if(p_type == Film_kind.Style){//マイスタイル
				
				Dictionary<string, string>.Enumerator e = StyleManager.GetCurrentStyleDictionary(Gender.Female, AvatarCategory.Hair).GetEnumerator();
				while(e.MoveNext()){
					CreateFilm(e.Current.Value, e.Current.Key, Film_kind.Hair, true);
				}
				
				Dictionary<string, string>.Enumerator es = StyleManager.GetCurrentStyleDictionary(Gender.Female, AvatarCategory.Suit).GetEnumerator();
				while(es.MoveNext()){
					CreateFilm(es.Current.Value, es.Current.Key, Film_kind.Body, true);
				}
				
				Dictionary<string, string>.Enumerator ess = StyleManager.GetCurrentStyleDictionary(Gender.Female, AvatarCategory.Acc).GetEnumerator();
				while(ess.MoveNext()){
					CreateFilm(ess.Current.Value, ess.Current.Key, Film_kind.Glass, true);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Example: assetID "X1" and bundle "B2" give the cell name "X1_T" and bundleName "thumbnail_B2".
	/// The click handler passes "X1" and the bundle name to CallChangeItem.
	/// </summary>
	private void CreateFilm(string assetBundleID, string assetID, Film_kind p_type, bool isStyle = false)
	{
		//3D側はID持ってるから、画像名にサフィックスを追加しました
		string assetName = assetID + "_T";
		string bundleName = "thumbnail_" + assetBundleID;
		
		GameObject up = GameObject.Instantiate(m_FilmBase);
		up.name = assetName;
		
		// isStyle changes only the parent; fb.kind still holds p_type.
		if(!isStyle)
		{
			up.transform.SetParent(FilmGrid[(int)p_type]);	//アクセスしたい移住が収納されている親を指定してあげましょう
		}else
		{
			up.transform.SetParent(FilmGrid[(int)Film_kind.Style]);
		}
		
		up.transform.localScale = new Vector3(1,1,1);	//フィルムのサイズって一定なの？
		
		// Only kind and the two names are set here, which click passes on to AvatarTools.
		Pref_FilmButton fb = up.GetComponent<Pref_FilmButton>();	//なう
		//メガネだったらメガネ情報
		fb.kind = p_type;
		fb.assetName = assetID;
		fb.bundleName = bundleName;
		
		UnityEngine.UI.Image i = up.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
		
		
		i.color = Color.white;	//色指定はしない
		// Looked up by the suffixed name in the Button image category through StyleManager, not
		// from Resources.
		i.sprite = StyleManager.GetSpriteFromIDAndCategory(assetName, ImageCategory.Button);	//スプライトを渡し処します
	}
	
	/// <summary>
	/// Builds a cell from a Resources thumbnail named with a trailing "_T"; used for the fixed
	/// "none" cells.
	/// </summary>
	private void CreateFilm(string assetName, Film_kind p_type)
	{
		string file = "Thumbnail/" + assetName;	//ファイル名を化成するんやでえ
		
		GameObject up = GameObject.Instantiate(m_FilmBase);
		string[] Kesu = {"_T"};
		// Split keeps the text before the first "_T": "B_Q3_Acc_none_T" becomes "B_Q3_Acc_none". A
		// name holding "_T" earlier would be cut there too.
		up.name = assetName.Split( Kesu, System.StringSplitOptions.None)[0];
		up.transform.SetParent(FilmGrid[(int)p_type]);	//アクセスしたい移住が収納されている親を指定してあげましょう
		up.transform.localScale = new Vector3(1,1,1);	//フィルムのサイズって一定なの？
		
		Pref_FilmButton fb = up.GetComponent<Pref_FilmButton>();	//なう
		//メガネだったらメガネ情報
		fb.kind = p_type;
		// bundleName is not assigned here, so a tap passes whatever the prefab holds.
		fb.assetName = up.name;
		
		UnityEngine.UI.Image i = up.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
		
		
		i.color = Color.white;	//色指定はしない
		// Resources path uses the full name with "_T", unlike the cell name.
		i.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(file);	//スプライトを渡し処します
	}

	/// <summary>
	/// このスクリプトでつかう
	/// </summary>
	/// <param name="p_type">P_type.</param>
	private void CreateFilm(List<Item> in_list, Film_kind p_type)
	{
		// One cell per item; items rejected by the per-item overload are skipped silently.
		foreach(Item i in in_list)
		{
			CreateFilm(i,p_type);
		}
	}

	/// <summary>
	/// このスクリプトでのみつかう
	/// </summary>
	/// <returns><c>true</c>, if film was created, <c>false</c> otherwise.</returns>
	/// <param name="in_item">In item.</param>
	/// <param name="p_type">P_type.</param>
	private bool CreateFilm(Item in_item, Film_kind p_type)
	{
		// Items marked both always pass; others must equal m_thisGender, otherwise nothing is
		// instantiated and false is returned.
		if(in_item.gender != eGenderType.both)
		{
			if(in_item.gender != m_thisGender) return false;
		}

		GameObject up = GameObject.Instantiate(m_FilmBase);

		Film_kind fkind;

		// The cell kind comes from the item, not p_type, so one row such as Style can mix hair,
		// suit and acc cells; p_type only picks the parent.
		switch (in_item.kind)
		{
		case eItemCollation.suit:
				fkind =  Film_kind.Body;
		break;
		case eItemCollation.hair:
				fkind =  Film_kind.Hair;
		break;
		case eItemCollation.acc:
				fkind =  Film_kind.Glass;
		break;
		default:
			// The clone is destroyed before returning so no stray cell is left in the scene.
			Destroy(up);
			msg.error("can't add " + in_item.kind + " to Film");
			return false;
		}

		up.transform.SetParent(FilmGrid[(int)p_type]);	//アクセスしたい移住が収納されている親を指定してあげましょう
		up.transform.localScale = new Vector3(1,1,1);	//フィルムのサイズって一定なの？
		
		Pref_FilmButton fb = up.GetComponent<Pref_FilmButton>();	//なう

		fb.kind = fkind;
		// With m_item set, click dresses this item directly instead of using names.
		fb.m_item = in_item;
		
		UnityEngine.UI.Image i = up.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
		
		i.color = Color.white;	//色指定はしない
		i.sprite = in_item.icon;	//スプライトを渡し処します

		return true;
	}	

	/// <summary>
	/// 汎用用関数
	/// </summary>
	/// <returns><c>true</c>, if image to film was put, <c>false</c> otherwise.</returns>
	/// <param name="p_kind">P_kind.</param>
	/// <param name="p_id">P_id.</param>
	private bool PutImgToFilm(Film_kind p_kind, string p_id)
	{
		return PutImgToFilm( p_kind, p_id , Color.white , 0);
	}
	
	/// <summary>
	/// 汎用用関数
	/// </summary>
	/// <returns><c>true</c>, if image to film was put, <c>false</c> otherwise.</returns>
	/// <param name="p_kind">P_kind.</param>
	/// <param name="p_color">P_color.</param>
	private bool PutImgToFilm(Film_kind p_kind, Color32 p_color)
	{
		return PutImgToFilm( p_kind, string.Empty , p_color , 0);
	}
	
	/// <summary>
	/// 汎用用関数
	/// </summary>
	/// <returns><c>true</c>, if image to film was put, <c>false</c> otherwise.</returns>
	/// <param name="p_kind">P_kind.</param>
	/// <param name="p_id">P_id.</param>
	/// <param name="p_emote">P_emote.</param>
	private bool PutImgToFilm(Film_kind p_kind, string p_id, int p_emote)
	{
		return PutImgToFilm( p_kind, p_id , Color.white , p_emote);
	}

	/// <summary>
	/// このクラスでのみつかう
	/// </summary>
	/// <returns><c>true</c>, if image to film was put, <c>false</c> otherwise.</returns>
	/// <param name="p_kind">P_kind.</param>
	/// <param name="p_id">P_id.</param>
	/// <param name="p_color">P_color.</param>
	/// <param name="p_emote">P_emote.</param>
	private bool PutImgToFilm(Film_kind p_kind, string p_id, Color32 p_color , int p_emote )
	{

		// The literal "#id" is rejected before any object is created.
		if(p_id == "#id") return false;

		//指定した性別と異なる
		if(p_kind <= Film_kind.Body)
		{
			string Sex =  m_thisGender == eGenderType.girl? "Female" : "Man";

			string s = Items.GetItemData(p_id,(int)eItemCollation.sex).ToString();
			if(s != Sex) return false;
		}

		
		GameObject up = GameObject.Instantiate(m_FilmBase);
		
		up.transform.SetParent(FilmGrid[(int)p_kind]);		//アクセスしたい移住が収納されている親を指定してあげましょう
		up.transform.localScale = new Vector3(1f,1f,1f);	//フィルムのサイズって一定なの？
		
		Pref_FilmButton fb = up.GetComponent<Pref_FilmButton>();	//なう
		//メガネだったらメガネ情報
		fb.kind = p_kind;
		string file = string.Empty;
		// Color, Emote and the item kinds store a payload for the click handler.
		switch(p_kind)
		{
		case Film_kind.Hair:
		case Film_kind.Glass:
		case Film_kind.Body:
			// Item kinds load "Thumbnail/<id>_T", while Emote loads "Thumbnail/<id>" without the
			// suffix.
			fb.assetName = p_id; file = "Thumbnail/" + p_id + "_T";
			break;
		case Film_kind.Color:
			fb.color =  p_color ; file = string.Empty;
			break;
		case Film_kind.Emote:
			fb.emote = p_emote; file = "Thumbnail/" + p_id;
			break;
		}
		
		UnityEngine.UI.Image i = up.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
		
		// Tint is p_color: white from the id overloads, the skin color from the color overload.
		i.color = p_color;
		i.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(file);	//スプライトを渡し処します

		return true;
	}

	/// <summary>
	/// 基本色透明。フィルムをなにもないようにしますよ
	/// </summary>
	/// <returns>The film.</returns>
	/// <param name="p_type">P_type.</param>
	private GameObject EmptyFilm(Film_kind p_type)
	{

		// Zero alpha makes the filler invisible.
		return EmptyFilm(p_type, new Color(0, 0, 0, 0)); 
	}
	
	/// <summary>
	/// Adds a cell with its Button disabled and no Pref_FilmButton data, so a tap does nothing;
	/// callers here ignore the returned object.
	/// </summary>
	private GameObject EmptyFilm(Film_kind p_type, Color32 p_color)
	{
		GameObject up = GameObject.Instantiate(m_FilmBase);
		
		up.transform.SetParent(FilmGrid[(int)p_type]);		//アクセスしたい移住が収納されている親を指定してあげましょう
		up.transform.localScale = new Vector3(1,1,1);	//フィルムのサイズって一定なの？
		
		UnityEngine.UI.Image i = up.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
		
		i.color = p_color;
		
		UnityEngine.UI.Button b = up.GetComponent<UnityEngine.UI.Button>(); 
		b.enabled = false;	//押させない

		return up;
	}
	
	/// <summary>
	/// Must be created after all picture cells so it ends up as the row's last child.
	/// </summary>
	private void FilmTail(Film_kind p_type)
	{
		GameObject up = GameObject.Instantiate(m_FilmTail);
		
		up.transform.SetParent(FilmGrid[(int)p_type]);		//アクセスしたい移住が収納されている親を指定してあげましょう
		up.transform.localScale = new Vector3(1,1,1);	//フィルムのサイズって一定なの？
	}
	/// <summary>
	/// ゴリ押し版
	/// </summary>
	/// <param name="p_type">P_type.</param>
	public void DoUpDateFilm(Film_kind p_type)
	{
		// For kinds without a case, list stays this empty list, so the row still gains a filler
		// and a tail; only a null result from StyleDatabase skips the update. Existing cells are
		// not removed here.
		List<Item> list = new List<Item>();
		switch(p_type)
		{
		case Film_kind.Body:			list = StyleDatabase.GetItemListByKind(eItemCollation.suit); break;
		case Film_kind.Glass:			list = StyleDatabase.GetItemListByKind(eItemCollation.acc); break;
		case Film_kind.Hair:			list = StyleDatabase.GetItemListByKind(eItemCollation.hair); break;
		case Film_kind.Style:			list = StyleDatabase.GetItemListByStyle(UI_StyleSelectList.now_select_style); break;
		default:						msg.log(string.Empty); break;
		}

		if(list != null)
		{
			EmptyFilm(p_type);
			CreateFilm(list,p_type);
			FilmTail(p_type);
		}
	}
	
	/// <summary>
	/// ゴリ押し版
	/// </summary>
	/// <param name="p_type">P_type.</param>
	public void DoUpDateFilm(string[] p_png, Film_kind p_type)
	{
		int True_count = 0;
		
		// True_count is 0 at this point, so aa is 1 and exactly one filler is added before the
		// pictures.
		int aa = 1-True_count;
		
		if(aa > 0)
		{
			while(aa-- > 0) EmptyFilm(p_type);	//埋める
		}
		
		foreach (string i in p_png)
		{
			// PutImgToFilm returns false for "#id" or a gender mismatch; such entries get no cell.
			if(PutImgToFilm(p_type, i) == false) continue;
			
			True_count++;	//表示すべき
		}
		
		FilmTail(p_type);
	}
	
	/// <summary>
	/// The cell shows p_color but its Button is disabled, so it cannot be tapped.
	/// </summary>
	public void ColorFilm(Color32 p_color)
	{
		EmptyFilm(Film_kind.Color, p_color);
	}
	
	public void CreateColorFilm()
	{
		
		// One tappable cell per AvatarTools.SkinColor entry, placed between a filler and a tail;
		// each stores its color for click.
		Color32[] col = AvatarTools.SkinColor;
		
		EmptyFilm(Film_kind.Color);
		
		foreach(Color32 i in col)
		{
			PutImgToFilm(Film_kind.Color, i);
		}
		
		FilmTail(Film_kind.Color);
	}
}
