/*
 * Holds a RoleTriggerType value set in the Inspector, with no behaviour.
 */
using UnityEngine;

public class RoleTrigger : MonoBehaviour
{
    public RoleTriggerType roleTriggerType;
}
