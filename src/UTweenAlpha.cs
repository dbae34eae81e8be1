using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, fades the alpha of the Graphic it sits on from Form to To over Duration seconds,
/// then turns itself off. ReSetToStart rewinds it to Form. TweenCGAlpha fades a CanvasGroup the
/// same way.
/// </summary>
public class UTweenAlpha : UTweener
{
    public float Form = 1;
    public float To = 0;

    protected override void Sample(float t)
    {
        SetAlpha(Mathf.Lerp(Form, To, t));
    }

    protected virtual void SetAlpha(float alpha)
    {
        Graphic graphic = GetComponent<Graphic>();
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
