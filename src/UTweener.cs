using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's tweens: while enabled, runs from 0 to 1 over Duration seconds, then turns itself
/// off and calls each Onfinished entry. ReSetToStart rewinds it to its start.
/// </summary>
public abstract class UTweener : MonoBehaviour
{
    public float Duration = 0.5f;
    public List<UTweenCallback> Onfinished = new List<UTweenCallback>();

    float m_Time;

    public void ReSetToStart()
    {
        m_Time = 0;
        Sample(0);
    }

    void Update()
    {
        m_Time += Time.deltaTime;
        float t = Duration > 0 ? Mathf.Clamp01(m_Time / Duration) : 1;
        Sample(t);
        if (t >= 1)
        {
            enabled = false;
            foreach (UTweenCallback callback in Onfinished)
            {
                callback.Call();
            }
        }
    }

    /// <summary>Shows the tween at t, from 0 (start) to 1 (end).</summary>
    protected abstract void Sample(float t);
}

/// <summary>
/// A finish callback of a tween: the method named FunctionName on the Target's object.
/// </summary>
[System.Serializable]
public class UTweenCallback
{
    public MonoBehaviour Target;
    public string FunctionName;

    public void Call()
    {
        if (Target != null && !string.IsNullOrEmpty(FunctionName))
        {
            Target.SendMessage(FunctionName);
        }
    }
}
