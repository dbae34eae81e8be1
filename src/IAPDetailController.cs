/*
 * Fills the pack detail view for one pack. SetData stores the pack name, SetBuyButton wires a real
 * or fake buy button depending on platform, and Initial writes the title, price and banner,
 * rebuilds the item buttons and repositions the scroll list. Awake finds the child UI by path and
 * publishes this instance in a static field. The item button list is static, so buttons built for
 * one pack are destroyed when the next pack's details are built.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DralaTra;

public class IAPDetailController : MonoBehaviour
{
    public static IAPDetailController iapDetailController;
    private static List<GameObject> itemList = new List<GameObject>();

    private string buttonName;
    private Button buyButton;
    private GameObject prefItemButton;
    private Text topics;
    private Text introduction;
    private Text price;
    private Image packImage;

    void Awake()
    {
        iapDetailController = this;

        //Find in prefab not public (Tidy Structure)
        buyButton = transform.Find("ShowStylePageButtonCtrl/B_BUY").GetComponent<Button>();

        topics = transform.Find("ShowStylePageTextCtrl/Txt_Topics").GetComponent<Text>();
        introduction = transform.Find("ShowStylePageTextCtrl/Txt_Introduction").GetComponent<Text>();
        price = transform.Find("ShowStylePageTextCtrl/Txt_Price").GetComponent<Text>();
        
        packImage = transform.Find("PackImage").GetComponent<Image>();

        prefItemButton = Resources.Load("system/prefabs/PackItemButton") as GameObject;
    }

    public void SetData(string nameData)
    {
        buttonName = nameData;
    }

    public void SetBuyButton()
    {        
        // iPhone and Android get the store button, and the macOS and Windows editors get the fake
        // one; any other platform leaves the button unwired.
        if(Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            Singleton<IAPManager>.Instance.SetBuyButton(buyButton, buttonName);
        }
        else if(Application.platform == RuntimePlatform.OSXEditor || 
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            Singleton<IAPManager>.Instance.SetFakeBuyButton(buyButton, buttonName);
        }
    }

    public IEnumerator Initial()
    {
        // SetData must run first, since every lookup here is keyed on buttonName.
        topics.text = Singleton<IAPManager>.Instance.GetProductTitle(buttonName);
        price.text = Singleton<IAPManager>.Instance.GetProductPrice(buttonName);

        List<string> freePackList = StyleManager.GetFreePackList();
        // Free packs show "Free" in place of the store price.
        if (freePackList.Contains (buttonName))
		{
			price.text = "Free";
        }

        packImage.sprite = StyleManager.GetSpriteFromIDAndCategory(buttonName, ImageCategory.Banner);

        //Reset pack item list
        if (itemList.Count > 0)
        {
            ResetItemList();
        }
        
        Dictionary<string, List<string>> packItemDict = StyleManager.GetPackItemDictionary();
        // The indexer throws KeyNotFoundException if the pack has no entry in the dictionary.
        List<string> packItemList = packItemDict[buttonName];
        foreach (string item in packItemList)
        {
            //Select different image
            int imageNumber = 0;
            // The item equal to the list's first gets image 1 and the rest get 0; a later item
            // with the same string as the first also gets 1.
            if (item == packItemDict[buttonName].First())
            {
                imageNumber = 1;
            }
            
            GameObject itembutton = Instantiate(prefItemButton);
            itembutton.name = item;
            PackItemButton viewButton = itembutton.GetComponent<PackItemButton>();
            viewButton.SetData(item, buttonName);
            viewButton.Initial(imageNumber);

            itemList.Add(itembutton);
        }

        // The 0.1 s wait comes after the new buttons are created and before the scroll list is
        // repositioned.
        yield return new WaitForSeconds(0.1f);

        SetScrollRectPos();
    }

    public void ResetItemList()
    {
        int count = itemList.Count;
        for (int i = 0; i < count; i++)
        {
            Destroy(itemList[i]);
        }
        itemList.Clear();
    }

    void SetScrollRectPos()
    {
        StyleSelectScrollRect scrollRect = GameObject.Find("Main Camera/Canvas/ShowStyle/ShowStyleScrollList/Scrollbar").GetComponent<StyleSelectScrollRect>();
        scrollRect.ReLocatePositionValue();
    }
}
