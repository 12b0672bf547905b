/*
 * Trigger zone that wakes entities as they enter, starts boss fights, and handles level-end,
 * finish-line and gift markers by tag.
 */
using UnityEngine;

public class ForwardTrigger : MonoBehaviour
{


    void OnTriggerEnter2D(Collider2D collider)
    {
        BaseEntity baseEntity = collider.GetComponent<BaseEntity>();

        if(baseEntity != null)
        {
            // Enabling the component lets entities that arrive disabled start updating.
            baseEntity.enabled = true;
            var monster = baseEntity as Monster;
            if(monster != null && monster.isBoss)
            {
                monster.InitBoss();
                GameManager.Instance().controller.GetMainGame().RefreshBossInfo(true);

                StartCoroutine(GiftCreater.Instance.RandomGift());
           }
        }

        if(collider.CompareTag("LevelEnd")) {
          BGControl bgControl = BGControl.Instance;
          if(bgControl){
            bgControl.ChangeMovingMode ();
          }
        }

        if(collider.CompareTag("Player")) {
          BGControl bgControl = BGControl.Instance;
          if(bgControl){
            bgControl.StopCoroutine ("RunToEnd");
          }
          //到达终点：按剩余血量记录星级（1-3），保留最好成绩
          RoleController role = GameManager.Instance().controller.runPlayer;
          string key = "Level" + GameManager.Instance().levelIndex;
          // Stars are the health fraction times three, rounded up and clamped to 1..3, so full
          // health gives 3 and zero gives 1; taking the Max with the stored value (0 when unset)
          // keeps the best run.
          PlayerPrefs.SetInt(key, Mathf.Max(PlayerPrefs.GetInt(key), Mathf.Clamp(Mathf.CeilToInt(3 * role.curHp / role.Hp), 1, 3)));
          EventDispatcher.FireEventHandler (EventMessageType.GameResult,null);
        }
        
        if(collider.CompareTag("GiftPos")) {
          GiftCreater giftCreater = collider.GetComponent<GiftCreater> ();
          if(giftCreater){
            giftCreater.TouchGift ();
          }
        }
    }


}
