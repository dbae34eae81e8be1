using UnityEngine;
using BrileRa;


public class Pref_FilmButton : MonoBehaviour {
	
	public Item m_item;
	
	public Film_kind kind;
	
	//this is assetID
	public string assetName;
	//this is assetBundleID
	public string bundleName;
	
	public Color color;
	
	public int emote;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// A cell built from an Item dresses that item. Otherwise Hair, Glass and Body pass the stored
	/// names, the asset id without the "_T" suffix. Kinds not listed do nothing on a tap.
	/// </summary>
	public void click()
	{
		if(m_item != null && !string.IsNullOrEmpty(m_item.id))
		{
			AvatarTools.Instance.CallChangeItem(m_item);
			return;
		}
		switch(kind)
		{
		case Film_kind.Hair:
			AvatarTools.Instance.CallChangeItem(bundleName,assetName,kind);
		break;
		case Film_kind.Glass:
			AvatarTools.Instance.CallChangeItem(bundleName,assetName,kind);
		break;
		case Film_kind.Body:
			AvatarTools.Instance.CallChangeItem(bundleName,assetName,kind);
		break;
		case Film_kind.Color:
			AvatarTools.ChangeBodyColor(color);
		break;
		case Film_kind.Emote:
			AvatarTools.ChangeEmote(emote);
		break;
		}
	}
}
