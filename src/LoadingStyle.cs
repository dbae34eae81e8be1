/*
 * Drives the startup loading of all styles. load reads index.txt from disk when offline or over
 * the web otherwise, and set_code turns its rows into StyleData entries held in data_list and
 * StyleDataMatch. Each style's own item file is then loaded, and downloadBundle fetches image and
 * icon bundles before setting StyleDatabase.isDone. load_bundle is a separate later step that
 * extracts sprites from those bundles, while load_item loads one item prefab bundle on demand and
 * keeps a bounded list of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingStyle : MonoBehaviour {
	public List<BrileRa.StyleData> data_list = new List<BrileRa.StyleData>();
	static public Hashtable StyleDataMatch = new Hashtable();
	const int using_item_len = 10;
	const string m_IndexFileName = "index.txt";
	static public List<Item> using_item_list;
	
	public IEnumerator load (string in_txt_path,string in_bundle_path)
	{
		// Instance and the static paths set here are read by Style.load and the StyleData
		// downloads, so load has to run before either.
		Instance = this;
		StyleDataMatch.Clear ();
		msg.log ("--讀取 StyleDatabase 資料 開始--");
		StyleDatabase.isDone = false;
		txt_path = in_txt_path;
		bundle_path = in_bundle_path;
		string T_path= txt_path + m_IndexFileName;

		string _data;
		if (StyleDatabase.isOffline){
			if (!System.IO.File.Exists (T_path)){
				msg.error("NO index file:" + T_path);
				yield break;
			}
			
			msg.log ("load file:" + T_path);
			
			System.IO.StreamReader sr = new System.IO.StreamReader(T_path);
			// Carriage returns are stripped so that splitting on "\n" alone yields clean lines.
			_data = sr.ReadToEnd().Replace("\r" , string.Empty);
			sr.Close ();
		}
		else {
			WWW _www = new WWW (T_path);	
			yield return _www;
			var _error = _www.error;
			if (_error != null)
			{
				msg.error ("WWW download " + T_path + " had an error:" + _error);
				_www.Dispose ();
				yield break;
			}
			
			msg.log ("load file:" + T_path);
			_data = _www.text.Replace("\r" , string.Empty) ;
			_www.Dispose ();
		}

		set_code (_data);

		int len = data_list.Count;
		for (int f= 0 ; f < len ; f ++){
			// Style files load one after another; each relies on the Style created in
			// StyleData.set_code.
			yield return StartCoroutine (data_list[f].style.load ());
		}

		msg.log ("--讀取 StyleDatabase 資料 結束--");
		yield return StartCoroutine (downloadBundle ());
		// The list is only created once bundles are downloaded, so load_item cannot record items
		// before this point.
		using_item_list = new List<Item>();
	}

	///<summary>
	/// Downloads the bundle.
	/// </summary>
	IEnumerator downloadBundle()
	{
		Logger.debug(">>> download bundle started.");
		int style_len = data_list.Count;
		for (int style_f = 0 ; style_f < style_len ; style_f ++){
			BrileRa.StyleData T_data = data_list[style_f];
			yield return StartCoroutine (T_data.downloadImgBundle ());
			Style T_style = T_data.style;
			
			int item_len = T_style.item_list.Count;
			yield return StartCoroutine (T_data.downloadIconBundle ());
		}
		StyleDatabase.isDone = true;
		Logger.debug("<<< download bundle ended.");
		yield return null;	
	}

	public IEnumerator load_bundle()
	{
		Logger.debug(">>> load bundle started.");
		int style_len = data_list.Count;
		for (int style_f = 0 ; style_f < style_len ; style_f ++){
			BrileRa.StyleData T_data = data_list[style_f];
			yield return StartCoroutine (T_data.LoadImgBundle ());
			Style T_style = T_data.style;
			int item_len = T_style.item_list.Count;
			yield return StartCoroutine (T_data.LoadIconBundle ());
		}
		// Set only after every style's sprites and item icons have been extracted.
		isBundleLoaded = true;
		Logger.debug("<<< load bundle ended.");

	}

	static public BrileRa.StyleData GetStyleData (string p_id)
	{
		if (!StyleDataMatch.ContainsKey (p_id))
			return null;
		return (BrileRa.StyleData)StyleDataMatch[p_id];
	}


	static public IEnumerator load_item (Item in_item){
		string T_path = bundle_path + "item_" + in_item.id.ToLower ();
		WWW www;
		AssetBundle bundle;
		if (StyleDatabase.isOffline){
			using(www = new WWW ("file://" + T_path)){
			yield return www;
			
			if (string.IsNullOrEmpty(www.error)) {
				msg.log ("load img " + T_path);
			}else { 
				msg.error ("download " + T_path + " get error:" + www.error);
				yield break;
			}
			bundle = www.assetBundle;
			}
		}
		else {
			// Online, item bundles are cached by the item's own version, and the bundle is stored
			// on the item before its prefab is read.
			using(www = WWW.LoadFromCacheOrDownload (T_path, (int)in_item.ver.ver)){
			     yield return www;
			
				if (string.IsNullOrEmpty(www.error)) {
					msg.log ("load img " + T_path);
				}else { 
					msg.error ("download " + T_path + " get error:" + www.error);
					yield break;
				}
			in_item.asset_bundle = www.assetBundle;}
			bundle = in_item.asset_bundle;
		}
		msg.log ("load item " + in_item.id);
		// The prefab asset is named "pref_" plus the item id, and the first returned object is
		// used as the item's GameObject.
		Object[] T_obj = bundle.LoadAssetWithSubAssets ("pref_" + in_item.id);
		yield return T_obj;
		if (T_obj == null || T_obj.Length == 0){
			msg.error ("load item bundle faile: pref_" + in_item.id);
			yield break;
		}
		in_item.obj = (GameObject)T_obj[0];
		yield return in_item.obj;
		in_item.asset_bundle = bundle;
		using_item_list.Add (in_item);
		// Keeps at most ten loaded item bundles: each pass unloads the first one among the first
		// ten that is not currently worn, including its loaded objects. If all of the first ten
		// are worn, nothing is removed and the loop ends with the list over ten.
		int f = 0;
		while (using_item_list.Count > using_item_len && f < using_item_len){
			for (f = 0 ; f < using_item_len ; f ++){
				Item T_item = using_item_list[f];
				// wear_id_list, indexed by item kind, gives the id currently worn for that kind.
				if (T_item.id != BrileRa.AvatarTools.wear_id_list[(int)T_item.kind]){
					T_item.asset_bundle.Unload (true);
					using_item_list.RemoveAt (f);
					msg.log ("Remove using_item_list At:" + f);
					break;
				}
			}
		}
	}
	
	static public string txt_path;
	static public string bundle_path;

	eStyleCollation[] SetCodeKind(string p_data)
	{
		// The leading '#' is dropped and the header is split by tab; its column count sets the
		// array length, while the first six kinds are mapped in fixed order whatever the header
		// says, and StyleData.set_code then requires every row to have exactly that many columns.
		string[] data = p_data.Substring(1).Split("\t"[0]);
		int len = data.Length;
		eStyleCollation[] kind = new eStyleCollation[len];

		kind [0] = eStyleCollation.id;
		kind [1] = eStyleCollation.img;
		kind [2] = eStyleCollation.price;
		kind [3] = eStyleCollation.img_ver;
		kind [4] = eStyleCollation.icon_ver;
		kind [5] = eStyleCollation.status;

		return kind;
	}
	public Version ver;
	public void set_code ( string in_code)
	{
		string[] code = in_code.Split ("\n"[0]);
		string[] temp;
		// kind starts empty, so rows are only parsed once a '#' header line has appeared above
		// them.
		eStyleCollation[] kind = new eStyleCollation[0];
		ver = new Version ();
		data_list.Clear ();
		foreach (string line in code) {
			// Each line is routed by its first character; an empty line, such as the one after
			// a trailing newline, is skipped.
			if (line.Length == 0) continue;
			switch (line[0]){
			case '$':
				temp = line.Split("\t"[0]);
				switch (temp[0]){
				case "$ver":
					ver.ver = int.Parse(temp[1]);
					break;
				default:
					msg.error ("不合法的開頭: " + temp[0] + " 於: index.txt - " + line);
					break;
				}
				break;
			case '#':
				kind = SetCodeKind(line);
				break;
			default:
				BrileRa.StyleData T_data = new BrileRa.StyleData(line , kind);
				
				string T_id = T_data.id;
				data_list.Add (T_data);
				
				
				// A later row with the same id replaces the earlier one in the lookup table, while
				// data_list keeps both.
				if (StyleDataMatch.ContainsKey (T_id))
				{
					StyleDataMatch.Remove (T_id);
				}
				
				StyleDataMatch.Add (T_id , T_data);
				break;
			}
		}
	}

	public static LoadingStyle Instance;

	public Sprite test_img;
	public bool isBundleLoaded = false;
}
