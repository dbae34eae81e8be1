/*
 * Holds one style's item list, read from its style_<id>.txt file. load gets the text from disk
 * when offline; online it tries a text cache keyed by version first, and otherwise downloads the
 * file and saves it to that cache. set_code then parses "$" header lines, a '#' column header, and
 * one Item per remaining line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Style  {
	public Version ver;
	public string id;
	public string Name;
	public string About;
	public List<Item> item_list = new List<Item>();
	public Style () {
		ver = new Version ();
        Name = "未命名風格";
	}
	public Style (string in_id) {
		id = in_id;
	}
	
	public IEnumerator load ()
	{
		if (id != string.Empty) {
			string _data = string.Empty;
			string T_path = LoadingStyle.txt_path + "style_" + id + ".txt";
			if (StyleDatabase.isOffline){
				if (!System.IO.File.Exists(T_path)){
					msg.error("NO style file:" + T_path);
					yield break;
				}
				
				msg.log("load file:" + T_path);
				
				System.IO.StreamReader sr = new System.IO.StreamReader(T_path);
				_data = sr.ReadToEnd().Replace("\r" , string.Empty);
				sr.Close ();
			}
			else {
				
				//IQ2 Reducing First Loading Time-----
				if (GloablData.REDUCING_FIRST_LOADING_TIME){
					// The cache key uses ver as it was set in StyleData.set_code, the combined
					// image and icon version.
					_data = MiroMex.Utils.TxtFileCache.loadFromCache(T_path , (int)ver.ver);			
				}
				
				// An empty result, whether from a cache miss or with caching turned off, triggers
				// the download.
				if (_data == string.Empty){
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

					MiroMex.Utils.TxtFileCache.saveToCache(T_path, _data, (int)ver.ver);
				}
				
			}
			
			set_code (_data);
		}
	}

	eStyleCollation[] SetCodeKind(string p_line)
	{
		// The header text is ignored; every item row is read in this fixed seven-column order.
		eStyleCollation[] kind = new eStyleCollation[7];

		kind [0] = eStyleCollation.ver;
		kind [1] = eStyleCollation.id;
		kind [2] = eStyleCollation.name;
		kind [3] = eStyleCollation.about;
		kind [4] = eStyleCollation.kind;
		kind [5] = eStyleCollation.gender;
		kind [6] = eStyleCollation.status;

		return kind;
	}

	public void set_code ( string in_code) {
		string[] code = in_code.Split ("\n"[0]);
		string[] temp;
		eStyleCollation[] kind = new eStyleCollation[0];
		// ver is replaced here, so after parsing it holds the file's $ver, or 1, rather than the
		// combined version used as the cache key.
		ver = new Version ();
		item_list.Clear ();
		foreach (string line in code) {
			// As in index.txt, an empty line is skipped.
			if (line.Length == 0) continue;
			switch (line[0]){
			case '$':
				temp = line.Split("\t"[0]);
				switch (temp[0]){
				case "$ver":
					ver.ver = int.Parse(temp[1]);
					break;
				case "$name":
					Name = temp[1];
					break;
				case "$about":
					About = temp[1];
					break;
				default:
					msg.error ("不合法的開頭: " + temp[0] + " 於: style_" + id + ".txt - " + line);
					break;
				}
				break;
			case '#':
				kind = SetCodeKind(line);
				break;
			default:
				item_list.Add (new Item(line,kind));
				break;
			}
		}
	}
}
