/*
 * A Button that carries either a TDFile or a Character. A click starts
 * CharacterManager.LoadCharacter as a coroutine on this button, passing its tDFile. Setting
 * character logs the character's facial expression.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DralaTra;
using Android;

public class AvatarStandButton : Button
{

    public TDFile tDFile;

    private Character _character;
    public Character character
    {
        get
        {
            return _character;
        }
        set
        {
            _character = value;
			Debug.Log(_character.FacialExpression);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("this.gameObject.name: " + this.gameObject.name);
        StartCoroutine(Singleton<CharacterManager>.Instance.LoadCharacter(tDFile));
    }

}
