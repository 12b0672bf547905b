/*
 * Child trigger that turns on combo mode for the BaseEntity on its parent. The first time the
 * role's body touches it while that entity is active and the role is not in the Run status, it
 * registers the entity with the role as a combo target.
 */
using UnityEngine;

public class ComboEntity : MonoBehaviour {

    private BaseEntity _rootEntity;
    public bool isTrigger;
    // Use this for initialization
    void Start()
    {
        _rootEntity = transform.parent.GetComponent<BaseEntity>();
        _rootEntity.enableCombo = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(!isTrigger)
        {
            if (other.CompareTag(Common.Tags.RoleBoddy) && _rootEntity.isActive )
            {
                var role = other.gameObject.GetComponent<RoleController>();
                if (role == null)
                {
                    role = other.transform.parent.GetComponent<RoleController>();
                }
                if (role != null)
                {
                    if (!role.playerStatus.Equals(Common.RoleStatus.Run))
                    {
                        //连击增幅
                        role.AddComboObject(_rootEntity.entityId, _rootEntity.comboTimeDelay, 0);

                        role.NotificationEnterCombo(_rootEntity.entityId, _rootEntity);
                        // isTrigger latches, so later contacts are ignored.
                        isTrigger = true;
                    }
                }
            }
        }
    }
}
