/*
 * Holds one style row from index.txt together with the asset bundles and sprites built from it.
 * set_code splits a tab-separated row, assigns each column by the matching entry of a column-kind
 * array, and then builds a Style whose version combines the image and icon versions.
 * downloadImgBundle and downloadIconBundle fetch the two bundles, from local files when offline or
 * through the versioned cache otherwise. They must finish before LoadImgBundle and LoadIconBundle,
 * which read sprites out of the stored bundles and then unload the bundles while keeping the
 * loaded assets. to_sprite turns a loaded texture or sprite into a Sprite.
 */
using UnityEngine;
using System.Collections;

namespace BrileRa{
	[System.Serializable]
	public class StyleData  {
		public string id;
		public int price;
		public eItemStatusType status;
		public Version img_ver;
		public Version icon_ver;
		public string[] img_id;
		public Sprite big_title_img;
		public Sprite title_img;
		public Sprite but_img;
		public Style style;
		public AssetBundle img_assetbundle;
		public AssetBundle icon_assetbundle;
		
		public StyleData(){
			id = "UnNamed";
			img_ver = new Version();
			icon_ver = new Version();
		}

		public StyleData (string in_code,eStyleCollation[] code_kind) {
			set_code (in_code,code_kind);
		}
		
		public void set_code (string in_code , eStyleCollation[] code_kind){
			// Columns are tab separated; if their count differs from code_kind, an error is logged
			// and the method returns before any field is set, so style also stays unset.
			string[] code_str = in_code.Split("\t"[0]);
			int len = code_str.Length;
			if (code_kind.Length != len) {
				msg.error("資料欄位數不符 於: index.txt - " + in_code);
				return;
			}
			else {

				
				img_ver = new Version();
				icon_ver = new Version();
				for (int f = 0;f < len;f++){
					switch(code_kind[f])
					{
					case eStyleCollation.id:
						id = code_str[f];
						break;
					case eStyleCollation.img:
						// The img column is a comma-separated list of asset names; LoadImgBundle
						// reads its first three entries as the big title, title and button images.
						img_id = code_str[f].Split(","[0]);
						break;
					case eStyleCollation.price:
						price = int.Parse(code_str[f]);
						break;
					case eStyleCollation.img_ver:
						img_ver.ver = int.Parse(code_str[f]);
						break;
					case eStyleCollation.icon_ver:
						icon_ver.ver = int.Parse(code_str[f]);
						break;
					case eStyleCollation.status:
						status = (eItemStatusType)int.Parse(code_str[f]);
						break;
					}
					
				}
			}
			style = new Style(id);
			style.ver = new Version();
			// The image version is shifted by 10000 and the icon version is added, so img_ver 3
			// and icon_ver 12 give 30012; this value later keys the text cache in Style.load.
			style.ver.ver = img_ver.ver*10000f + icon_ver.ver;
		}

		public int getStyleVersion()
		{
			return Styles.Version;
		}


		IEnumerator load_img ()
		{
			WWW www = new WWW ("file://" + LoadingStyle.bundle_path + "/img_" + id);
			yield return www;
			AssetBundle bundle = www.assetBundle;
		}

		///<summary>
		/// Downloads Images from the asset bundle.
		///</summary>
		public IEnumerator downloadImgBundle ()
		{
			// The bundle name is the lowercased id after "img_", appended directly to bundle_path,
			// so bundle_path must end with a separator.
			string T_path = LoadingStyle.bundle_path + "img_" + id.ToLower();
			img_assetbundle = null;
			WWW www ;
			// Offline reads a file URL; online, LoadFromCacheOrDownload is keyed by img_ver, so a
			// changed version downloads again while an unchanged one comes from the cache. On
			// error img_assetbundle stays null and LoadImgBundle does nothing.
			if (StyleDatabase.isOffline){
				using(www = new WWW ("file://" + T_path)){
				yield return www;
				
				if (string.IsNullOrEmpty(www.error)) {
					msg.log ("load img " + T_path);
				}else { 
					msg.error ("download " + T_path + " get error:" + www.error);
					yield break;
				}
				img_assetbundle = www.assetBundle;
				}
			}
			else {
				using(www = WWW.LoadFromCacheOrDownload (T_path, (int)img_ver.ver)){
				     yield return www;
				
				if (string.IsNullOrEmpty(www.error)) {
					msg.log ("load img " + T_path);
				}else { 
					msg.error ("download " + T_path + " get error:" + www.error);
					yield break;
				}
				img_assetbundle = www.assetBundle;
				}
			}
			yield return null;
		}

		///<summary>
		/// Loads the image from the Asset Bundle.
		/// </summary>
		public IEnumerator LoadImgBundle()
		{
			if (img_assetbundle != null){
				// Assets are loaded by the names in img_id, in order; Unload(false) afterwards
				// keeps the created sprites usable.
				Object T_obj = img_assetbundle.LoadAsset (img_id[0]);
				yield return T_obj;
				big_title_img = to_sprite(T_obj);
				//tile
				T_obj = img_assetbundle.LoadAsset (img_id[1]);
				yield return T_obj;

				title_img = to_sprite(T_obj);

				T_obj = img_assetbundle.LoadAsset (img_id[2]);
				yield return T_obj;
				but_img = to_sprite(T_obj);
				img_assetbundle.Unload (false);
			}
		}


		///<summary>
		/// Downloads Icon from the asset bundle.
		/// </summary>
		public IEnumerator downloadIconBundle ()
		{
			// Works like the image download, with the "icon_" prefix and icon_ver as the cache
			// version.
			string T_path = LoadingStyle.bundle_path + "icon_" + id.ToLower();
			icon_assetbundle = null;
			WWW www ;
			if (StyleDatabase.isOffline){
				using(www = new WWW ("file://" + T_path)){
				yield return www;
				
				if (string.IsNullOrEmpty(www.error)) {
					msg.log ("load icon " + T_path);
				}else { 
					msg.error ("download " + T_path + " get error:" + www.error);
					yield break;
				}
				icon_assetbundle = www.assetBundle;
				}
			}
			else {
				using(www = WWW.LoadFromCacheOrDownload (T_path, (int)icon_ver.ver)){
				     yield return www;
				
				if (string.IsNullOrEmpty(www.error)) {
					msg.log ("load icon " + T_path);
				}else { 
					msg.error ("download " + T_path + " get error:" + www.error);
					yield break;
				}
				icon_assetbundle = www.assetBundle;
				}
			}
			yield return null;
		}
		
		///<summary>
		///Load each Icon of Style in Asset Bundle.
		/// </summary>
		public IEnumerator LoadIconBundle ()
		{
			if (icon_assetbundle != null){
				

			Style T_style = style;
			msg.log ("load icon "+T_style.id);
			
			int len = T_style.item_list.Count;
			for (int f = 0;f < len; f++){
				Item T_item = T_style.item_list[f];
				// Each item's icon asset is named after its id plus "_T"; item_list must already
				// be filled by Style.load.
				Object T_obj = icon_assetbundle.LoadAsset (T_item.id + "_T");
				yield return T_obj;
				T_item.icon = to_sprite (T_obj);
			}
			icon_assetbundle.Unload (false);
			}
		}
		
		public static Sprite to_sprite(Object in_obj)
		{
			// Types are compared exactly, so only Texture2D or Sprite is accepted; a texture
			// becomes a sprite covering the whole image with its pivot at the bottom left, and
			// anything else logs an error and yields null.
			if (in_obj.GetType () == typeof(Texture2D)){
				Texture2D obj = (Texture2D)in_obj;
				Sprite T_sprite = Sprite.Create(obj , new Rect(0 , 0 , obj.width , obj.height) , new Vector2(0 , 0));
				T_sprite.name = in_obj.name;
				return T_sprite;
			}
			else if (in_obj.GetType () == typeof(Sprite)){
				return (Sprite)in_obj;
			}
			else {
				msg.error ("圖片轉型失敗 :" + in_obj.name + "型別為" + in_obj.GetType ());
				return null;
			}
		}
	}
}
