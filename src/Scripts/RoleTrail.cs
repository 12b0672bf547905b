/*
 * While Space is held, spawns a copy of createTarget under parentRoot at this object's position
 * every timeOffset seconds; releasing Space rearms the full delay.
 */
using UnityEngine;

public class RoleTrail : MonoBehaviour
{
    public Transform parentRoot;
    public GameObject createTarget;
    private Transform rootTransform;
    private float curTime;
    public float timeOffset = 1f;
    // Use this for initialization
    void Start()
    {
        rootTransform = transform;
        curTime = timeOffset;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            var dt = Time.deltaTime;

            if (curTime > 0)
            {
                curTime -= dt;
                Debug.Log("********************" + curTime);
                if (curTime <= 0)
                {
                    var obj = Instantiate(createTarget);

                    obj.transform.SetParent(parentRoot, false);
                    obj.transform.position = rootTransform.position;
                    // Adding rather than resetting carries the overshoot forward: with timeOffset
                    // 1 and curTime at -0.02, the next spawn comes 0.98 seconds later.
                    curTime += timeOffset;

                }
            }


        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            curTime = timeOffset;
        }
    }
}
