/*
 * Builds the style selection buttons and applies a chosen style. Awake finds the scene objects and
 * starts LoadStyle, which makes one button per style once the database and bundles are ready.
 * Select applies a style while the loading screen is shown. TakeDefaultSelect applies the default
 * style when none is selected. now_select_style and Instance are static, so other pages can read
 * the selection and trigger it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrileRa;

public class UI_StyleSelectList : MonoBehaviour
{
    static GameObject m_StyleSelectButton;
    static GameObject m_StyleButton;
    static GameObject m_tools_test;
    static GameObject m_DressView;

    /// <summary>
    /// Id of the applied style; empty means no selection.
    /// </summary>
    public static string now_select_style;
    public static UI_StyleSelectList Instance;
    // Use this for initialization
    void Awake()
    {
        now_select_style = string.Empty;
        m_DressView = GameObject.Find("Main Camera/Canvas/Dressingview").gameObject;
        m_StyleButton = m_DressView.transform.Find("DressingViewPageButtonCtrl/I_StyleSelectShadow/B_StyleSelect").gameObject;
        m_tools_test = m_DressView.transform.Find("DressingViewPageTouchCtrl/Tools_Test").gameObject;

        m_StyleSelectButton = Resources.Load("system/prefabs/StyleSelectButton") as GameObject;
        StartCoroutine(LoadStyle());

		Instance = this;
    }

	IEnumerator LoadStyle()
	{
		// Polls every half second until the database and its pictures are ready; no timeout.
		while(!StyleDatabase.isDone || !LoadingStyle.Instance.isBundleLoaded)
		{
			yield return new WaitForSeconds(0.5f);
		}

		int button_len = 1;

		foreach (StyleData _style in StyleDatabase.GetStyleList())
		{
			CreateButton(_style);
			button_len++;
		}


	}

	public void CreateButton(StyleData p_data)
	{
		GameObject obj = GameObject.Instantiate(m_StyleSelectButton);
        Pref_StyleSelectButton component = obj.GetComponent<Pref_StyleSelectButton>();
        component.SetData(p_data);
        component.Init();

		
	}

    public void Select(StyleData in_data)
    {
        StartCoroutine(IESelect(in_data));
    }

    public IEnumerator IESelect(StyleData in_data)
    {
        print("in_data:" + in_data.id);
        UI_Loading.OpenLoadingUI();
        now_select_style = in_data.id;
        LoadData.ClearFilm(Film_kind.Style);
        LoadData.Instance.DoUpDateFilm(Film_kind.Style);
        // Shows the chosen style's picture on the first child of the style select button.
        m_StyleButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = in_data.but_img;
        // Waits until the busy mark is cleared, then closes the loading screen and clears busy
        // itself.
        while (UI_Loading.isBusy)
        {
            yield return new WaitForEndOfFrame();
        }
        print("Busy unlock:" + UI_Loading.isBusy);
        ChangePage.Instance.RememberFromTopage(0);
        UI_Loading.CloseLoadingUI();
        UI_Loading.RemoveBusy();
    }

    public static void TakeDefaultSelect()
    {
        // An id of length 0 or 1 counts as no selection, so the default is applied.
        // CharacterButton.OnClick clears the id to force this.
        if (now_select_style != null && now_select_style.Length > 1)
            return;
        StyleData w_StyleData = LoadingStyle.GetStyleData(GloablData.DefaultStyle);
        // Needs Instance, which Awake sets.
        Instance.Select(w_StyleData);
    }

	
	
}
