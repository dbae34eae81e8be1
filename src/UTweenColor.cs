using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, changes the colour of the Graphic it sits on from Form to To over Duration
/// seconds, then turns itself off.
/// </summary>
public class UTweenColor : UTweener
{
    public Color Form = Color.white;
    public Color To = Color.white;

    protected override void Sample(float t)
    {
        GetComponent<Graphic>().color = Color.Lerp(Form, To, t);
    }
}
