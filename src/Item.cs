/*
 * Holds one item read from a tab-separated line of a style file. set_code splits the line, checks
 * its field count against the column kinds and hands each field to SetData; load_obj later fetches
 * the prefab through LoadingStyle.load_item, which fills obj and asset_bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Item {
	public Version ver;
	public string Name;
	public string About;
	public eItemCollation kind;
	public eGenderType gender;
	public string id;
	public eItemStatusType status;
	public AssetBundle asset_bundle;
	public string path;
	public Sprite icon;
	public GameObject obj;

	public Item()
	{
		clear ();
	}
	public Item (string in_code,eStyleCollation[] code_kind)
	{
		set_code (in_code,code_kind);
	}
	public void clear ()
	{
		ver = new Version ();
		Name = "未命名物品";
		kind = eItemCollation.none;
		gender = eGenderType.both;
		path = string.Empty;
		id = string.Empty;
		icon = null;
		obj = null;
	}
	public void set_code (string in_code,eStyleCollation[] code_kind)
	{
		string[] code_str = in_code.Split("\t"[0]);
		int len = code_str.Length;
		// On a mismatch no field is assigned, so a line with eight fields against seven kinds sets
		// nothing.
		if (code_kind.Length != len) {
			msg.error("資料欄位數不符 於: index.txt - " + in_code);
			return;
		}
		else {
			for (int f = 0;f < len;f++)
			{
				SetData(code_kind[f],code_str[f]);
			}
		}
	}

	void SetData(eStyleCollation p_col , string p_value)
	{
		switch (p_col)
		{
		
		case eStyleCollation.ver:		
			ver = new Version ();
			// Invariant culture makes "1.5" parse as 1.5 whatever the device locale.
			ver.ver = float.Parse(p_value, System.Globalization.CultureInfo.InvariantCulture);
			break;
		case eStyleCollation.id:
			id = p_value;
			break;
		case eStyleCollation.name:
			Name = p_value;
			break;
		case eStyleCollation.about:
			About = p_value;
			break;
		case eStyleCollation.kind:
			// The number is cast straight to the enum, so a value with no named member is kept as
			// is; int.Parse throws on non-numeric text.
			kind = (eItemCollation)int.Parse(p_value);
			break;
		case eStyleCollation.gender:
			gender = (eGenderType)int.Parse(p_value);
			break;
		case eStyleCollation.status:
			status = (eItemStatusType)int.Parse(p_value);
			break;
		}
	}
	
	public IEnumerator load_obj ()
	{
		// Unity's bool test also treats a destroyed prefab as missing.
		if (!obj){
			// Loads the item bundle only when no prefab has been loaded yet; after that, later
			// calls return at once.
			yield return LoadingStyle.Instance.StartCoroutine (LoadingStyle.load_item (this));
		}
	}
}
