using UnityEngine;

public class DontDestory : MonoBehaviour {



    // Use this for initialization
    void Awake () {
        // Keeps this component's GameObject when a new scene loads.
        DontDestroyOnLoad(this);
    }
}
