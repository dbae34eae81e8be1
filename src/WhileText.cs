/*
 * Passes its own GameObject to ShowLog.FindObj when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhileText : MonoBehaviour{

    void Awake()
    {
        ShowLog.FindObj(gameObject);
    }
}
