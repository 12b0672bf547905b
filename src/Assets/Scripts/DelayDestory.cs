using UnityEngine;

public class DelayDestory : MonoBehaviour
{    
    public float delayTime;
    // Use this for initialization
    void Start()
    {
        // Destroys this object delayTime seconds after Start, counted from that frame.
        Destroy(gameObject, delayTime);
    }
}
