/*
 * Keeps a row of character shortcut buttons under a fixed child container, each instantiated from
 * a prefab that Awake loads from Resources. Every creation rechecks CharacterSystem.CharList.Count
 * to show or hide the add button. The overload that takes a Character also links button and
 * character in both directions, and initCharacterButton runs it once per listed character.
 */
using UnityEngine;
using BrileRa;

public class CreateCharacterButton : MonoBehaviour
{
    public static CreateCharacterButton instance;
    GameObject m_Character;
    GameObject m_MyGameObject;
    GameObject m_B_AddCahrater;
    Transform m_CharParent;

    void Awake()
    {
        m_MyGameObject = gameObject;
        // Resources.Load returns null if nothing is at this path, and the cast then leaves
        // m_Character null.
        m_Character = Resources.Load("system/prefabs/Charater") as GameObject;
        m_CharParent = m_MyGameObject.transform.FindChild("MyStyleCharaterButtonCtrl/CharaterButtonCtrl");
        m_B_AddCahrater = m_CharParent.transform.FindChild("B_AddCahrater").gameObject;
        instance = this;
    }

    /// <summary>
    /// 建立捷徑
    /// </summary>
    public CharacterButton DoCreateCharacterButton()
    {
        GameObject character = Instantiate(m_Character);
        // Setting parent keeps the world transform, so the local scale is reset to 1 afterwards.
        character.transform.parent = m_CharParent;
        character.transform.localScale = new Vector3(1f, 1f, 1f);
        CharacterButton o_CharacterButton = character.GetComponent<CharacterButton>();

        // The check counts characters in CharacterSystem.CharList, not buttons. A count of 9 or
        // more hides the add button, and 8 shows it.
        CheckAddCahraterButton();
        return o_CharacterButton;
    }

    /// <summary>
    /// 建立捷徑
    /// </summary>
    public CharacterButton DoCreateCharacterButton(Character p_char)
    {
        CharacterButton re = DoCreateCharacterButton();
        // Both links are in place before putSprite runs.
        re._thisChar = p_char;
        p_char.charButton = re.gameObject;
        p_char.putSprite();
        return re;
    }

    /// <summary>
    /// 當捷徑滿了，自動關閉按鈕
    /// </summary>
    public void CheckAddCahraterButton()
    {
        int count = CharacterSystem.CharList.Count;
        if (count >= 9)
        {
            m_B_AddCahrater.SetActive(false);
        }
        else
        {
            m_B_AddCahrater.SetActive(true);
        }
    }

    /// <summary>
    /// 初始化角色按鈕
    /// </summary>
    public void initCharacterButton()
    {
        foreach (Character _char in CharacterSystem.CharList)
        {
            DoCreateCharacterButton(_char);
        }
    }
}
