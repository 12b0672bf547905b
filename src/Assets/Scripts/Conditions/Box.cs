/*
 * Breakable box entity. Touching the role breaks it, which spawns an effect and an optional gift.
 * Crossing the left or right border removes it without a drop when the matching side flag is set.
 */
using UnityEngine;

public class Box : BaseEntity {
    public GameObject dropDownGift;
    [HideInInspector]
    public int gunIndex;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(Common.Tags.RoleBoddy))
            DoDead();
        else if (other.CompareTag(Common.Tags.Border))
        {
            if (other.gameObject.name.Equals("Left") && isColliderLeft)
                Destroy(gameObject);
            else if (other.gameObject.name.Equals("Right") && isColliderRight)
                Destroy(gameObject);
        }
    }

    public override void DoDead()
    {
        if (destoryEffect != null)
        {
            var des = GameObject.Instantiate(destoryEffect);
            des.transform.SetParent(null,false);
            des.transform.position = transform.position;
        }

        if (dropDownGift != null)
        {
            var gift = GameObject.Instantiate(dropDownGift);
            gift.transform.SetParent(null,false);
            gift.transform.position = transform.position;

            var specialDoor = gift.GetComponentInChildren<SpeedUpProp>();
            if (specialDoor)
            {
                // GiftCreater stores its array index plus one in gunIndex, so ChangWeapon gets
                // that array index back; for example, index 2 gives gunIndex 3, ChangWeapon(2) and
                // num 3.
                specialDoor.ChangWeapon(gunIndex-1);
                specialDoor.num = gunIndex;
            }
        }

        base.DoDead();
    }
}
