/*
 * Weapon pickup. When the role touches it, it switches the role's weapon, plays the catch effect,
 * turns monster spawning back on and destroys its parent. Leaving past the left border destroys it
 * and its children.
 */
using UnityEngine;

public class GunProp : Props {

    [Tooltip("枪支类型")]
    public Common.GunType gunType;

    MonsterCreator creator;
    // Use this for initialization
    void Start()
    {
        // Needs a scene object named MonsterFactory.
        creator = GameObject.Find("MonsterFactory").GetComponent<MonsterCreator>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(Common.Tags.RoleBoddy))
        {
            // The role's body collider can sit on a child, so the lookup falls back to the parent.
            RoleController role = other.gameObject.GetComponent<RoleController>();
            if (role == null)
            {
                role = other.transform.parent.GetComponent<RoleController>();
            }
            role.ChangeWeapons(gunType);
            OnBombTrigger();
            creator.enabelCreatorMonstor = true;
            // Destroys the parent root that holds the prop.
            Destroy(gameObject.transform.parent.gameObject);
        }
        else if(other.gameObject.CompareTag(Common.Tags.Border))
        {
            if (other.gameObject.name.Equals("Left"))
            {
                Transform[] trans = transform.GetComponentsInChildren<Transform>();
                foreach (Transform t in trans)
                {
                    Destroy(t.gameObject);
                }
                trans = null;
                Destroy(transform.gameObject);
            }
        }
    }
}
