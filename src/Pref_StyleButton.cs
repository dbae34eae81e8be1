/*
 * Style card in the NowShowing list. SetSytleData must come before InitStyleButton, which
 * reparents the card, fills in its photo and price and adds a click listener. A child overlay is
 * shown while the card is pressed and hidden on release or exit. A click hands the style to the
 * UI_ShowStyle component and switches to the ShowStylePage page.
 */
using UnityEngine;
using UnityEngine.UI;
using BrileRa;
using UnityEngine.EventSystems;

public class Pref_StyleButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler
{
    public StyleData m_data;
    Transform myTransform;
    Transform m_ButtonParent;
    GameObject m_ShowStyle;

    Image m_PressSprite;

    void Awake()
    {
        myTransform = transform;
        m_ButtonParent = GameObject.Find("Main Camera/Canvas").transform.Find("NowShowing/NowShowingScrollList/Scrollbar/ButtonCtrl");
        m_ShowStyle = GameObject.Find("Main Camera/Canvas").transform.Find("ShowStyle").gameObject;
        m_PressSprite = myTransform.FindChild("PressedSpirte").GetComponent<Image>();
    }

    public void SetSytleData(StyleData p_data)
    {
        m_data = p_data;
    }

    public void InitStyleButton()
    {
        // SetParent keeps the world transform by default, which is why the scale is reset to 1
        // right after.
        myTransform.SetParent(m_ButtonParent);
        myTransform.localScale = new Vector3(1, 1, 1);
        myTransform.FindChild("StylePhoto").GetComponent<Image>().sprite = m_data.title_img;
        // The text is built by concatenation with a fixed ".0", so a price of 1200 displays as
        // "NT$ 1200.0".
        myTransform.FindChild("Price").GetComponent<Text>().text = "NT$ " + m_data.price + ".0";
        myTransform.GetComponent<Button>().onClick.AddListener(() => {AfterClick(); });
    }

    #region interface
    public void OnPointerDown(PointerEventData eventData)
    {
        m_PressSprite.enabled = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_PressSprite.enabled = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Exit also hides the overlay, so dragging off the card ends the pressed look before the
        // button is released.
        m_PressSprite.enabled = false;
    }
    #endregion

    public void AfterClick()
    {
        UI_ShowStyle l_ShowStyleComponent = m_ShowStyle.GetComponent<UI_ShowStyle>();
        l_ShowStyleComponent.SetStyleData(m_data);
        // The style data is set and InitStyle runs before the page change, so the page is filled
        // when it opens.
        l_ShowStyleComponent.InitStyle();
        //行為控制
        PageManager.ChangePage(ChangePage.viewCtrl[ChangePage.ShowStylePage].name);
    }
}
