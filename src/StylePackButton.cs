/*
 * Drives one banner button in a style-pack store list. Initial parents the button under the list,
 * shows the pack's price, or Free for packs on the free list, sets its banner sprite and adds a
 * click handler. Pointer down shows a pressed overlay, and pointer up or exit hides it. A click
 * runs ProcessUI, which, behind a loading screen, loads the pack thumbnail, builds the detail
 * page, sets its buy button and switches to that page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using DralaTra;
using System.Collections.Generic;

public class StylePackButton : MonoBehaviour,IPointerUpHandler, IPointerDownHandler, IPointerExitHandler {

	public string buttonName;

	private Transform myTransform;
	private Transform buttonCtrl;
	private Image buttonImage;

	private Image pressSprite;

	void Awake () {
		myTransform = this.transform;
		buttonCtrl = GameObject.Find ("Main Camera/Canvas").transform.Find("NowShowing/NowShowingScrollList/Scrollbar/ButtonCtrl");

		// An object named B_Focus skips the photo and pressed-overlay lookups, and all later
		// overlay toggles skip it too.
		if (gameObject.name != "B_Focus") {
			buttonImage = myTransform.FindChild ("StylePhoto").GetComponent<Image> ();
			pressSprite = myTransform.FindChild ("PressedSpirte").GetComponent<Image> ();
        }
	}

	public void SetData (string nameData) {
		buttonName =nameData;
	}

	public void Initial () {
        
		myTransform.SetParent (buttonCtrl);
		myTransform.localScale = new Vector3(1, 1, 1);

        // The price comes from IAPManager first; the text Free then overwrites it for packs on the
        // free list.
        myTransform.FindChild ("Price").GetComponent<Text> ().text = Singleton<IAPManager> .Instance.GetProductPrice (buttonName);
        // check for free style pack
        List<string> freeStyleIdList = StyleManager.GetFreePackList();
        if (freeStyleIdList.Contains(buttonName))
        { 
            myTransform.FindChild("Price").GetComponent<Text>().text = "Free";
        }


		buttonImage.sprite = StyleManager.GetSpriteFromIDAndCategory(buttonName, ImageCategory.Banner);

		// add listener
		myTransform.GetComponent<Button> ().onClick.AddListener (() => AfterClick ());
	}

	// add click event for inner purcased buttons
	public void AddClickEvent () {
		// Adds the same listener that Initial adds; if both run on one button, AfterClick runs
		// twice per click.
		myTransform.GetComponent<Button> ().onClick.AddListener (() => AfterClick ());
	}

	public void InitialTestButton () {

		this.transform.SetParent (buttonCtrl);
		this.transform.localScale = new Vector3(1, 1, 1);

		// Test buttons show no banner, so the photo image is hidden.
		buttonImage.enabled = false;
	}

	//override the OnPointerDown function
	public void OnPointerDown (PointerEventData eventData) {
		if (gameObject.name != "B_Focus") {
			pressSprite.enabled = true;
        }
	}
	
	//override the OnPointerUp function
	public void OnPointerUp (PointerEventData eventData) {
		if (gameObject.name != "B_Focus") {
			pressSprite.enabled = false;
        }
	}

	//override the OnPointerExit function
	public void OnPointerExit (PointerEventData eventData) {
		// Exit also clears the overlay, so dragging off the button before release does not leave
		// it looking pressed.
		if (gameObject.name != "B_Focus") {
			pressSprite.enabled = false;
        }
	}

	public void AfterClick () {
		StartCoroutine (ProcessUI ());
    }

    IEnumerator ProcessUI () {

        // The loading screen starts first and ends last, so it covers both the thumbnail load and
        // the page build.
        yield return StartCoroutine (Singleton<LoadingManager>.Instance.StartLoading ());

        string thumbnailFID = "thumbnail_" + buttonName;
        // The asset name is thumbnail_ plus the pack name; the first argument is its lowercase
        // form.
        yield return StartCoroutine (Singleton<LoadAssets>.Instance.DecryptAndLoadAsset (thumbnailFID.ToLower (), thumbnailFID, false, true));

        IAPDetailController.iapDetailController.SetData (buttonName);
        // SetBuyButton runs only after the detail page's Initial coroutine has finished.
        yield return StartCoroutine (IAPDetailController.iapDetailController.Initial ());
        IAPDetailController.iapDetailController.SetBuyButton ();

        // ChangePage receives the name of the view object at index showStylePage, and
        // isShowDetailPage then records that the detail page is showing.
        IAPPageManager.ChangePage (IAPChangePage.viewCtrl[IAPChangePage.showStylePage].name);
        IAPPageManager.isShowDetailPage = true;

        yield return StartCoroutine( Singleton<LoadingManager>.Instance.EndLoading ());
        yield break;
    }
}
