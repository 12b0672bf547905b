/*
 * Launches a prop with an initial velocity and, when it touches the ground, parks it there and
 * activates its SpeedUpProp.
 */
using UnityEngine;

public class DoParabola : MonoBehaviour {
    public Vector2 force;
    GameManager _manager;
    Rigidbody2D rigid;

    public SpeedUpProp prop;
	// Use this for initialization
	void Start () {
        rigid = transform.GetComponent<Rigidbody2D>();
        rigid.velocity = force;
        _manager = GameManager.Instance();
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == Common.Tags.Ground)
        {
            // The world position is saved and restored because SetParent with false keeps local
            // coordinates; the new parent is the ground collider when isFromMap is set, otherwise
            // the controller's road.
            var originalPos = this.transform.position;
            if (_manager.isFromMap)
                this.transform.SetParent(coll.transform, false);
            else
                this.transform.SetParent(this._manager.controller.road, false);
            this.transform.position = originalPos;
            
            rigid.gravityScale = 0;
            rigid.velocity = Vector2.zero;
            prop.isActivate = true;
        }
    }
}
