/*
 * Builds one thumbnail button in a scroll list. SetData stores the asset name, and Initial parents
 * the button under the list and loads its thumbnail sprite by that name. It also wires a click so
 * that the sprite appears in a shared preview image.
 */
using UnityEngine;
using UnityEngine.UI;
using DralaTra;

public class PackItemButton : MonoBehaviour {

	private string id;
	private string origin;

	private Transform itemButtonParent;
	private Transform myTransfrom;

	private Image itemView;

	void Awake () {
		myTransfrom = this.transform;
		// Both lookups run in Awake, so the Canvas paths must exist before this object wakes;
		// Initial depends on the results.
		itemButtonParent = GameObject.Find ("Main Camera/Canvas").transform.Find("ShowStyle/ShowStyleScrollList/Scrollbar/ButtonCtrl");
		itemView = GameObject.Find ("Main Camera/Canvas").transform.Find ("ShowStyle/3DViewBackground").GetComponent<Image> ();
	}

	public void SetData (string assetName, string assetBundleName) {
		id = assetName;
		origin = assetBundleName;
	}

	public void Initial (int imageNumber) {

		myTransfrom.SetParent (itemButtonParent);
		myTransfrom.localScale = new Vector3 (1, 1, 1);

		// get sprite
		Sprite sprite = StyleManager.GetSpriteFromIDAndCategory(id, ImageCategory.IAPThumbnail);
		myTransfrom.transform.Find ("ItemPhoto").GetComponent<Image>().sprite = sprite;
		
		// click event listener	
		myTransfrom.gameObject.GetComponent<Button>().onClick.AddListener(() => ChangeItemView(sprite));

		// Only the button numbered 1 fills the preview at once, so the preview already shows
		// something before any click.
		if (imageNumber == 1) {
			ChangeItemView (sprite);
		}
	}

	public void ChangeItemView (Sprite sprite) {
		itemView.sprite = sprite;
	}

}
