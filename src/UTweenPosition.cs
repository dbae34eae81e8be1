using UnityEngine;

/// <summary>
/// While enabled, moves transform.localPosition from Form to To over Duration seconds, then turns
/// itself off and calls its Onfinished entries (PageManager.IsFinished, the curtains' callbacks).
/// </summary>
public class UTweenPosition : UTweener
{
    public Vector3 Form;
    public Vector3 To;

    protected override void Sample(float t)
    {
        transform.localPosition = Vector3.Lerp(Form, To, t);
    }
}
