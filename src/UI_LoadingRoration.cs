/*
 * Spinner that rotates in steps. MoveRorate waits RorationTickTime, then ThreadRorate schedules
 * the next wait and turns the object by -RorationRate degrees about Z. With the defaults that is
 * 30 degrees every 0.25 s, or 120 degrees per second, and the step is fixed each time the object
 * is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Threading;

public class UI_LoadingRoration : MonoBehaviour
{

    Vector3 m_moveRoration;
    public Thread m_ThreadRorate;
    public int RorationRate = 30;
    public float RorationTickTime = 0.25f;

    int m_tick;
    private void OnEnable()
    {
        m_moveRoration = new Vector3(0,0,-RorationRate);
        m_ThreadRorate = new Thread(new ThreadStart(ThreadRorate));
    }

    private void ThreadRorate()
    {
        StartCoroutine(MoveRorate());
        transform.Rotate(m_moveRoration);
    }


    public IEnumerator MoveRorate()
    {
        yield return new WaitForSeconds(RorationTickTime);
        ThreadRorate();
    }
}
