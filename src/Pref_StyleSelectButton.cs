/*
 * Style choice button in the Dressingview list. SetData must come before Init, which parents the
 * button under the list's ButtonCtrl, shows the style's button image and wires a click. The click
 * logs the style id and passes the style to UI_StyleSelectList.Select. The pointer handlers do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using BrileRa;
using UnityEngine.EventSystems;

public class Pref_StyleSelectButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler
{
    public StyleData m_data;
    Transform m_Parent;
    GameObject UI_StyleSelect;
    UI_StyleSelectList UI_StyleSelectListComponent;
    Image m_img;

    void Awake()
    {
        m_Parent = GameObject.Find("Main Camera/Canvas").transform.Find("Dressingview/StyleSelectScrollList/ScrollBar/ButtonCtrl");
        UI_StyleSelect = GameObject.Find("Main Camera/Canvas").transform.Find("Dressingview/StyleSelectScrollList").gameObject;
        UI_StyleSelectListComponent = UI_StyleSelect.GetComponent<UI_StyleSelectList>();
        m_img = transform.FindChild("Image").GetComponent<Image>();
    }

    public void SetData(StyleData p_data)
    {
        m_data = p_data;
    }

    public void Init()
    {
        transform.SetParent(m_Parent);
        // The scale is reset to 1 because SetParent keeps the world transform by default.
        transform.localScale = new Vector3(1, 1, 1);
        m_img.sprite = m_data.but_img;
        transform.GetComponent<Button>().onClick.AddListener(() => { AfterClick(); });
    }

    #region interface
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
    #endregion

    public void AfterClick()
    {

        print(m_data.id);
        // The list component is looked up once in Awake, so each click goes straight to that
        // instance.
        UI_StyleSelectListComponent.Select(m_data);
    }
}
