/*
 * Mine that damages the role once and destroys itself. At the Left or Right border it is removed
 * only if the matching side flag is set; any other border removes it at once.
 */
using UnityEngine;

public class Landmine : BaseEntity {

	// Use this for initialization
	public override void Init () {
		base.Init();
	
	}
	
	// Update is called once per frame
	public override void GameRefresh (float dt) {
        base.GameRefresh(dt);
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag(Common.Tags.Border))
        {
            bool isRemove = false;
            if (other.gameObject.name.Equals("Left"))
            {
                isRemove = isColliderLeft;
            }
            else if (other.gameObject.name.Equals("Right"))
            {
                isRemove = isColliderRight;
            }
            else
            {
                isRemove = true;
            }
            if (isRemove)
            {
                // GetComponentsInChildren includes the object's own transform.
                Transform[] trans = transform.GetComponentsInChildren<Transform>();
                foreach (Transform t in trans)
                {
                    Destroy(t.gameObject);
                }
                trans = null;
                Destroy(transform.gameObject);
            }
        }
        else if (other.gameObject.CompareTag(Common.Tags.RoleBoddy))
        {
            BaseEntity entity = other.gameObject.GetComponent<BaseEntity>();
            if (entity == null)
            {
                // The role's collider can be on a child, so the lookup falls back to the parent.
                entity = other.gameObject.transform.parent.GetComponent<BaseEntity>();
            }
            entity.DoHurt(damage);
            // Hurts the role before DoDead destroys the mine.
            DoDead();
        }
    }

    public override void DoDead()
    {
        base.DoDead();
        // Destroys the object after the base dead handling.
        Destroy(gameObject);
    }
}
