/*
 * Collectible that reacts when the role touches it. It plays the pickup sound, reads the effect's
 * duration or amount from PropManager by event type, broadcasts it through EventDispatcher, then
 * spawns a catch effect and destroys itself. Event types not listed send the num set in the
 * inspector.
 */
using System;
using UnityEngine;

public class Props : PropRoot
{
    public EventMessageType eventType;
    public float num;
    public GameObject destoryEffect;
    public AudioClip musicEffect;
    /// <summary>
    /// Spawns the CatchProps effect under BackGround/Road at the prop's position, then destroys the
    /// prop.
    /// </summary>
    public void OnBombTrigger()
    {
        //生成爆炸效果
        GameObject catchEffect = GameManager.Instance().ProduceEntity(Common.EntityType.CatchProps);
        catchEffect.transform.SetParent(GameObject.Find("BackGround/Road").transform, false);
        catchEffect.transform.position = transform.position;
        Destroy(transform.gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        
        if (other.CompareTag(Common.Tags.RoleBoddy))
        {
            MonoSingleton<AudioManager>.Instance().PlayEatDiamond();

            if (eventType == EventMessageType.MagnetCatch)
            {
                //获得道具效果持续时间
                num = PropManager.GetPropInfo(PropType.Magent, 0).time;
            }
            else if (eventType == EventMessageType.HpAdd)
            {
                //获得道具效果数值
                num = PropManager.GetPropInfo(PropType.RecoverLife, 0).value;
            }
            else if(eventType == EventMessageType.DoubleGold)
            {
                // The static gold ratio is doubled at once, before the event is sent.
                GoldIcon.goldRadio = 2;
                num = PropManager.GetPropInfo(PropType.GoldX2, 0).time;
            }
            else if(eventType == EventMessageType.Invincible)
            {
                num = PropManager.GetPropInfo(PropType.Invincible, 0).time;
            }
            // For the four listed types, num has been overwritten by the PropManager value.
            EventDispatcher.FireEventHandler(eventType, new FloatEventParameters(num));
            OnBombTrigger();
        }
        else if (other.gameObject.CompareTag(Common.Tags.Border))
        {
            // Unlike PropRoot, this removal at the left border does not check isFromMap.
            if(other.gameObject.name.Equals("Left"))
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
