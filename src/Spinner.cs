/*
 * Turns the object about z in steps of 30 degrees, speed steps per second; for example, speed 10
 * gives an interval of 0.1 s.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {

    private float ticks;
    private float timeTilTick;

    public float speed = 10;

	void OnEnable () {
        ticks = 1 / speed;
    }

    void Update () {
        timeTilTick += Time.deltaTime;
        if (timeTilTick >= ticks) {
            transform.Rotate(new Vector3(0, 0, -30)); 
            timeTilTick = 0;
        }
    }

}
