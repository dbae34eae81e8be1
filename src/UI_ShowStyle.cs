/*
 * Fills the style detail page from a StyleData: picture, title, description, price and one item
 * button per item. SetStyleData must be called before InitStyle. InitStyle first destroys the item
 * buttons from the last call. The list holding them is static, so every instance of this page
 * shares it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrileRa;
using UnityEngine.UI;

public class UI_ShowStyle : MonoBehaviour
{
    public BrileRa.StyleData m_Data;
    GameObject m_GameObject;
    GameObject pref_ItemButton;
    Text m_Topics;
    Text m_Introduction;
    Text m_Price;
    Image m_Advertisement;
    static List<GameObject> m_imteList = new List<GameObject>();

	// Use this for initialization
	void Awake ()
    { 
	    m_GameObject = gameObject;
	    m_Topics = transform.Find("ShowStylePageTextCtrl/Txt_Topics").GetComponent<Text>();
	    m_Introduction = transform.Find("ShowStylePageTextCtrl/Txt_Introduction").GetComponent<Text>();
		m_Price = transform.Find("ShowStylePageTextCtrl/Txt_Price").GetComponent<Text>();
        m_Advertisement = transform.Find("Advertisement").GetComponent<Image>();
        // Prefab for every item button, loaded once here.
        pref_ItemButton = Resources.Load("system/prefabs/ItemButton") as GameObject;
	   

	}

    public void SetStyleData(StyleData p_data)
    {
        m_Data = p_data;
    }

    public void InitStyle()
    {
        m_Advertisement.sprite = m_Data.title_img;
        m_Topics.text = m_Data.style.Name;
        m_Introduction.text = m_Data.style.About;
        // Example: a price of 1200 shows as "NT$ 1200.0".
        m_Price.text = "NT$ " + m_Data.price + ".0";
        if (m_imteList.Count > 0)
        {
            ResetItemList();
        }
        foreach (Item w_Item in m_Data.style.item_list)
        {
            GameObject obj = GameObject.Instantiate(pref_ItemButton);
            Pref_ItemButton component = obj.GetComponent<Pref_ItemButton>();
            component.SetItemData(w_Item);
            component.InitItemButton();
            m_imteList.Add(obj);
        }
    }

    public void ResetItemList()
    {
        // i holds the count read once, and the list is cleared only after every button is
        // destroyed.
        for (int i = m_imteList.Count,j = 0; j < i; j++)
        { Destroy(m_imteList[j]);  }
        m_imteList.Clear();
    }
}
