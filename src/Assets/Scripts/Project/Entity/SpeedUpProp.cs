/*
 * Weapon pickup that shows one sprite from weapons. While isActivate is true, role contact plays a
 * sound, sends the event with num and destroys the parent. The Left border, or the DeadLine when
 * entered from the map, also destroys the parent.
 */
using UnityEngine;

public class SpeedUpProp : Props {

    public Sprite[] weapons;

    [HideInInspector]
    public bool isActivate = true;


    /// <summary>
    /// 切换显示的武器图片
    /// </summary>
    /// <param name="index"></param>
    public void ChangWeapon(int index)
    {
        // The index must be within the weapons array.
        transform.GetComponent<SpriteRenderer>().sprite = weapons[index];
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // When false, every trigger is ignored.
        if(isActivate)
        {
            if (other.CompareTag(Common.Tags.RoleBoddy))
            {//枪支被吃掉
                if(musicEffect!=null)
                {
                    MonoSingleton<AudioManager>.Instance().PlayEffect(musicEffect);
                }
                EventDispatcher.FireEventHandler(eventType, new FloatEventParameters(num));
                Destroy(transform.parent.gameObject);
            }
            else if (other.gameObject.CompareTag(Common.Tags.Border))
            {
                if (other.gameObject.name.Equals("Left"))
                {//离开左边边线
                    Destroy(transform.parent.gameObject);
                }
            }
            else
            {
                if(MonoSingleton<GameManager>.Instance().isFromMap)
                {
                    if(other.gameObject.CompareTag(Common.Tags.DeadLine))
                    {//从地图进来，  离开死亡线
                        Destroy(transform.parent.gameObject);
                    }
                }
            }

        }
    }
}
