/*
 * Drives one character's button in the list: a short tap opens that character in the dressing
 * view, and a hold of one second or more shows the delete buttons. ButtonDown, ButtonUp and
 * ButtonExit are wired through EventTriggerListener. Update times a hold that is still going, so
 * delete mode appears without waiting for release. m_isExit and isDown are shared by these paths
 * so that each gesture acts only once.
 */
using System;
using UnityEngine;
using System.Collections;
using BrileRa;

public class CharacterButton : MonoBehaviour
{

    public BrileRa.Character _thisChar;
    private UTweenAlpha m_twAlpha;
    private GameObject m_DeleteButton;
    ChangePage m_CP;
    UI_DressView m_UI_Dressview;
    PageManager m_PageManager;
    private float m_ClickTime;
    private bool isDown;
    private float PressTime;
    /// <summary>
    /// Seconds of holding that separate a tap from a press.
    /// </summary>
    private float holdThreshold = 1;

    private bool m_isExit = true;
    void Awake()
    {
        m_CP = GameObject.Find("Main Camera/Canvas").GetComponent<ChangePage>();
        m_UI_Dressview = GameObject.Find("Main Camera/Canvas/Dressingview").GetComponent<UI_DressView>();
        m_DeleteButton = transform.FindChild("delete").gameObject;
        m_PageManager = GameObject.Find("Main Camera/Canvas").GetComponent<PageManager>();

        EventTriggerListener.Get(this.gameObject).onDown = ButtonDown;
        EventTriggerListener.Get(this.gameObject).onUp = ButtonUp;
        EventTriggerListener.Get(this.gameObject).onExit = ButtonExit;
    }

    
    public void DeleteChar()
    {
        
        _thisChar.Delete();
        BrileRa.CharacterSystem.TakeDeleteButton(false);
        Destroy(this.gameObject);
    }

    #region Click OR Press
    public void ButtonDown(GameObject p_ob)
    {
        PressTime = 0;
        isDown = true;

        m_isExit = false;

        m_ClickTime = Time.time;
    }

    public void ButtonExit(GameObject p_ob)
    {
        // After the pointer leaves, OnClick and OnPress ignore the release.
        m_isExit = true;
        isDown = false;
    }

    public void ButtonUp(GameObject p_ob)
    {
        float heldTime = Time.time - m_ClickTime;
        // Example: a release after 0.4 s gives a tap. If the button was held for 1.2 s, Update
        // already fired OnPress at about 1 s and set m_isExit, so this OnPress call returns
        // without acting.
        if (heldTime < holdThreshold)
        {
            OnClick();
        }
        else
        {
            OnPress();
        }

        m_isExit = false;
        isDown = false;
    }

    public void OnClick()
    {
        if (m_isExit)
            return;

        if (UI_Loading.isBusy)
        {
            return;
        }

        UI_Loading.OpenLoadingUI();
        
        m_UI_Dressview.FormExportToDressingView();
        // The dressing view gets a copy made by CopyTo, not the stored character itself.
        m_CP.MyStyleDressingView(_thisChar.CopyTo());

        // Clearing the selection makes TakeDefaultSelect apply the default style.
        UI_StyleSelectList.now_select_style = string.Empty;
        UI_StyleSelectList.TakeDefaultSelect();

        StartCoroutine(WaitForCharacter());
        

    }

    public IEnumerator WaitForCharacter()
    {
        // Waits one frame, then polls every frame until the main character reports done.
        yield return new WaitForEndOfFrame();
        while (!BrileRa.CharacterSystem.MainCharacter.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        UI_Loading.CloseLoadingUI();
        UI_Loading.RemoveBusy();
    }
    
    void CheckPress()
    {
        PressTime += Time.deltaTime;
        if (PressTime < holdThreshold)
            return;

        OnPress();
        // Marks the gesture as used, so the ButtonUp that follows does nothing more.
        m_isExit = true;
        isDown = false;
    }

    public void OnPress()
    {
        if (m_isExit)
            return;
        BrileRa.CharacterSystem.TakeDeleteButton();
    }

    #endregion

    #region Button Function
    public void OpenDelete()
    {
        m_DeleteButton.SetActive(true);

    }

    public void CloseDelete()
    {
        m_DeleteButton.SetActive(false);
    }

    public void TakeDelete(bool p_active)
    {
        m_DeleteButton.SetActive(p_active);
    }

    #endregion
	// Update is called once per frame
	void Update () {
        if (!isDown)
            return;

        CheckPress();
        
	}
}
