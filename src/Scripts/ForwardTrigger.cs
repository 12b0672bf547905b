using UnityEngine;

public class ForwardTrigger : MonoBehaviour
{


    void OnTriggerEnter2D(Collider2D collider)
    {
        BaseEntity baseEntity = collider.GetComponent<BaseEntity>();

        if(baseEntity != null)
        {
            baseEntity.enabled = true;
            var monster = baseEntity as Monster;
            if(monster != null && monster.isBoss)
            {
                monster.InitBoss();

                StartCoroutine(GiftCreater.Instance.RandomGift());
           }
        }

        if(collider.CompareTag("LevelEnd")) {
          BGControl m = BGControl.Instance;
          if(m){
            m.ChangeMovingMode ();
          }
        }

        if(collider.CompareTag("Player")) {
          BGControl m = BGControl.Instance;
          if(m){
            m.StopCoroutine ("RunToEnd");
          }
          EventDispatcher.FireEventHandler (EventMessageType.GameResult,null);
        }
        
        if(collider.CompareTag("GiftPos")) {
          GiftCreater m = collider.GetComponent<GiftCreater> ();
          if(m){
            m.TouchGift ();
          }
        }
    }


}
