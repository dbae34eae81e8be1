/*
 * Downloads a tab-separated style index from the asset-bundle URL and keeps it in a static table
 * keyed by style key. The first line must contain "ver" followed by a tab and a positive version
 * number. The second line is skipped, and each later non-empty line becomes an array of key, image
 * and status, with the name slot left null until SetStyleName fills it. isDone becomes true after
 * a successful parse, and the table also holds the version under the key "version".
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
public class Styles : MonoBehaviour
{

    public static readonly string StypeListFile="index.txt";
    public static readonly string StypeListURL = GloablData.AssetsBundleDownloadURL + StypeListFile;
    public static bool isDone=false;
    static Hashtable StyleData = new Hashtable ();
    public const int Index_KEY=0;
    public const int Index_IMG=1;
    public const int Index_Status=2;
	public const int Index_Name=3;
	public const int Index_MaxData=4;
    public static string FileData;
    public static int Version;
    public static IEnumerator GetStyleList ()
    {

        WWW _www = new WWW (StypeListURL);
        yield return _www;

        // On a download error nothing is parsed, so the previous table and isDone stay as they
        // were.
        if (_www.error != null) {
            Debug.LogError ("WWW download " + StypeListURL + " had an error:" + _www.error);
        } else {
            string FileData = _www.text;
            ParseStyleData (FileData);
        }
        _www.Dispose ();
    }
    static int GetStyleVersion (string p_data)
    {
        int _version;
        // A first line containing "ver" is split on tabs and its second field parsed; for example,
        // "ver\t3" gives 3. A failed parse or a line without "ver" returns 0, which ParseStyleData
        // rejects.
        if (Regex.IsMatch (p_data, "ver")) {
            string[] str = p_data.Split ('\t');
            bool isParseSuccess= int.TryParse(str[1],out _version);
            if(isParseSuccess ==false){
                Debug.LogError("Can't parse StyleData version number:"+p_data);
                return 0;
            }
			Version=_version;
            return _version;
        } else {
            return 0;
        }

    }
    static object[] ParseData (string p_data)
    {
        string[] str = p_data.Split ('\t');
        object[] _datas = new object[Index_MaxData];
        _datas [Index_KEY] = str [Index_KEY];
        _datas [Index_IMG] = str [Index_IMG];
        _datas [Index_Status] = str [2];
        _datas [Index_Name] = null;
        return _datas;
    }
    static void ParseStyleData (string p_data)
    {
        if (p_data == null || p_data.Length < 1) {
            return;
        }

        string[] lineData = p_data.Split ('\n');
        int cnt = lineData.Length;
        // Fewer than three lines leaves no style rows after the version line and the skipped line,
        // so the old table is kept.
        if (cnt < 3) {
            return;
        }
        int version = GetStyleVersion (lineData [0]);
        if (version == 0) {
            Debug.LogError ("Error style data version is 0");
            return;
        }

        // The table is replaced only after the version check passes. Because the version is stored
        // under "version", GetStyleDataList also returns that key.
        StyleData = new Hashtable ();
        StyleData.Add ("version", version);
        for (int i=2; i<cnt; i++) {
            if (lineData [i].Length == 0) continue;
            object[] _dataBuff = ParseData (lineData [i]);
            string key = (string)_dataBuff [0];
            // Hashtable.Add throws on a duplicate key, including a style keyed "version".
            StyleData.Add (key, _dataBuff);
        }
        isDone = true;
    }
    public static object GetStyleData (string p_key, int p_index)
    {
        // Returns one field of a row, chosen by the Index_ constants; an out-of-range index or an
        // unknown key gives null.
        if (p_index >= Index_MaxData || p_index < 0) {
            return null;
        }
        if (!StyleData.ContainsKey (p_key)) {
            return null;
        }
        object[] _datas= StyleData [p_key] as object[] ;
        return _datas [p_index];
    }
    public static string[] GetStyleDataList ()
    {
        // Keys come out in Hashtable order, which is not sorted.
        ArrayList lstKey = new ArrayList (StyleData.Keys);
        int len = lstKey.Count;
        string[] ret = new string[len];
        lstKey.CopyTo (ret, 0);
        return ret;
    }
    /// <summary>
    /// Writes the name into the row's array and re-adds the row under the same key; returns false
    /// for an unknown style.
    /// </summary>
    public static bool SetStyleName (string p_style, string p_name)
    {
        if (!StyleData.ContainsKey (p_style)) {
            return false;
        }
        object[] _datas= StyleData [p_style] as object[] ;
		StyleData.Remove(p_style);
        _datas [Index_Name] = p_name;
        StyleData.Add (p_style, _datas);
        return true;
    }


}
