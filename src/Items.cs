/*
 * Downloads a style's item list text and indexes its rows. DownloadItemData fetches the file;
 * ParseItemList reads the style name from its second line and item rows from the fourth line on;
 * ParseItem stores each row's tab-split fields under the item id. GetItemData and GetAllItems read
 * those tables back.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using SimpleJSON;


public class Items : MonoBehaviour
{
	public const int ItemIndex_Version 	= 0;
	public const int ItemIndex_ID 		= 1;
	public const int ItemIndex_Name 	= 2;
	public const int ItemIndex_About	= 3;
	public const int ItemIndex_Type 	= 4;
	public const int ItemIndex_Gender 	= 5;
	public const int ItemIndex_Status 	= 6;

	public const int GenderType_Male 	= 1;
	public const int GenderType_Female 	= 0;

	static Hashtable ItemData = new Hashtable ();
	static Hashtable StyleItemList = new Hashtable ();
	public static Hashtable StyleItemData = new Hashtable ();

	public static IEnumerator DownloadItemData (string p_styleName)
	{
		string _url = GloablData.AssetsBundleDownloadURL + "style_" + p_styleName + ".txt";
		WWW _www = new WWW (_url);
		yield return _www;
		
		var _error = _www.error;
		if (_error != null){
			Debug.LogError ("WWW download " + _url + " had an error:" + _error);
			_www.Dispose ();
			yield break; 
		}
		
		var _data = _www.text;
		_www.Dispose ();
		ParseItemList (p_styleName , _data);
		// Hashtable.Add throws on a key already present, so each style name can be stored here
		// only once, as in StyleItemList.
		StyleItemData.Add (p_styleName , _data);

	}

	static string ParseItem (string p_style , string p_data)
	{
		// Data 長度不足
		if (p_data == null || p_data.Length < 5)
			return null;

		// 切割資料
		object[] _ary = p_data.Split('\t');

		// 項目數量不足
		if (_ary.Length < 5)
			return null;

		// 取出id
		var _id = (string)_ary[1];

		// 已經有資料?
		if (ItemData.ContainsKey (_id))
			return null;

		// 加入資料庫
		ItemData.Add (_id , _ary);

		return _id;
	}

	static string GetStyleName (string p_data)
	{
		if (p_data == null || p_data.Length < 1)
			return null;

		if (!Regex.IsMatch(p_data, "name:"))
			return null;

		// Returns the text between the first and second colon, so "name:Summer" gives "Summer".
		return p_data.Split (':')[1];
	}

	public static void ParseItemList (string p_style , string p_data)
	{
		// 長度不足?
		if (p_data == null || p_data.Length < 10)
			return;

		// 切割資料
		var _datas = p_data.Split('\n');
		var _len = _datas.Length;

		// 項目數量不足
		if (_len < 4)
			return;
		var _styleName = GetStyleName(_datas[1]);

		Styles.SetStyleName (p_style , _styleName);

		// 解析每一個ITEM
		var _items = new System.Collections.Generic.List<string> ();
		// Rows 0 and 2 are not read as items, row 1 only supplies the name, and items start at
		// index 3.
		int i = 3;
		for (; i < _len ; i ++)
		{
			var _item = ParseItem (p_style , _datas[i]);
			if (_item != null)
				_items.Add (_item);
		}

		StyleItemList.Add (p_style , _items.ToArray ());
	}

	public static object GetItemData (string p_item , int p_index)
	{
		// 沒有此項目?
		if (!ItemData.ContainsKey (p_item))
			return null;

		var _items = ItemData[p_item] as object[];
		// p_index is not range checked against the stored fields.
		return _items[p_index];
	}

	public static string[] GetAllItems (string p_style)
	{
		if (!StyleItemList.ContainsKey (p_style))
			return null;

		return (string[])StyleItemList[p_style];
	}
}
