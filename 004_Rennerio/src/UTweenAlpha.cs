using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, fades the alpha of the Graphic it sits on from Form to To over Duration seconds,
/// then turns itself off. ReSetToStart rewinds it to Form. TweenCGAlpha fades a CanvasGroup the
/// same way.
/// </summary>
public class UTweenAlpha : MonoBehaviour
{
    public float Form = 1;
    public float To = 0;
    public float Duration = 0.5f;

    float m_Time;

    public void ReSetToStart()
    {
        m_Time = 0;
        SetAlpha(Form);
    }

    void Update()
    {
        m_Time += Time.deltaTime;
        float t = Duration > 0 ? Mathf.Clamp01(m_Time / Duration) : 1;
        SetAlpha(Mathf.Lerp(Form, To, t));
        if (t >= 1)
        {
            enabled = false;
        }
    }

    protected virtual void SetAlpha(float alpha)
    {
        Graphic graphic = GetComponent<Graphic>();
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
