/*
 * Spike obstacle. The first role contact arms it by growing it to scaleNum and shrinking its
 * collider; later contacts deal damage and, if autoDestory is set, destroy it. The Left border
 * destroys it.
 */
using UnityEngine;

public class Spikerock : HarmObject
{
    public int triggerTime = 1;

    private BoxCollider2D _collider;

    public float scaleNum = 2;

    private float triggerScale = 0.5f;

    void Start()
    {
        _collider = transform.GetComponent<BoxCollider2D>();
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag(Common.Tags.RoleBoddy))
        {
            // Any value other than 1 counts as armed. A 0.5 collider at scale 2 covers about 1×1
            // in world units.
            if (triggerTime == 1)
            {
                triggerTime = 0;
                transform.localScale = new Vector3(scaleNum, scaleNum, scaleNum);
                _collider.size = new Vector2(triggerScale, triggerScale);
            }
            else
            {
                BaseEntity entity = other.gameObject.GetComponent<BaseEntity>();

                if (entity == null)
                {
                    // The role's collider can be on a child, so the lookup falls back to the
                    // parent.
                    entity = other.gameObject.transform.parent.GetComponent<BaseEntity>();
                }

                entity.DoHurt(damage);
                if (autoDestory)
                {
                    DoDestory();
                }
            }
        }
        else if(other.gameObject.CompareTag(Common.Tags.Border)&&other.gameObject.name.Equals("Left"))
        {//离开左边边线
            DoDestory();
        }
    }
}
