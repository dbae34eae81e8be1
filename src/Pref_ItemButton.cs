/*
 * Item thumbnail button. After SetItemData, InitItemButton moves the button under the ShowStyle
 * item list, shows the item icon and wires a click that copies the same icon onto the shared 3D
 * view background image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pref_ItemButton : MonoBehaviour
{
    Item m_Item;
    Transform m_ItemButtonParent;
    Transform m_Transfrom;
    Image m_Photoview;

    void Awake()
    {
        m_Transfrom = transform;
        m_ItemButtonParent = GameObject.Find("Main Camera/Canvas").transform.Find("ShowStyle/ShowStyleScrollList/Scrollbar/ButtonCtrl");
        m_Photoview = GameObject.Find("Main Camera/Canvas").transform.Find("ShowStyle/3DViewBackground").GetComponent<Image>();   
    }

    public void SetItemData(Item p_item)
    {
        m_Item = p_item;
    }

    public void InitItemButton()
    {
        // Setting parent keeps the world transform, so the local scale is forced back to 1
        // afterwards.
        m_Transfrom.parent = m_ItemButtonParent;
        m_Transfrom.localScale = new Vector3(1, 1, 1);
        m_Transfrom.transform.Find("ItemPhoto").GetComponent<Image>().sprite = m_Item.icon;
        m_Transfrom.gameObject.GetComponent<Button>().onClick.AddListener(() => { ChangePhotoView(); });
    }

    public void ChangePhotoView()
    {
        m_Photoview.sprite = m_Item.icon;
    }
}
