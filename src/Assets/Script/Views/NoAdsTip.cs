/*
 * Shows a short message tip. Create instantiates the MessageTips prefab under the Canvas and sets
 * its text, lifetime and CanvasGroup. Start slides the tip to its local origin over 0.4 s. Once
 * that move finishes, Update counts the lifetime down, then fades the group to zero over half a
 * second and destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NoAdsTip : MonoBehaviour {

    public Text message;
    private float lifeTime = 0;
    private bool isMoveFinish = false;
    CanvasGroup group;
    // Use this for initialization
    void Start ()
    {
        Tweener tweener = transform.DOLocalMove(Vector3.zero, 0.4f, false);
        tweener.OnComplete(() =>
        {
            isMoveFinish = true;
        });
    }

    void Update()
    {
        if (!isMoveFinish)
        {
            return;
        }
        if (lifeTime > 0)
        {
            lifeTime -= Time.deltaTime;
        }
        else
        {
            Tweener tweener = group.DOFade(0, 0.5f);
            tweener.OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }

    public static void Create(string msg, float time)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/MessageTips")) as GameObject;
        var tip = go.GetComponent<NoAdsTip>();
        go.transform.SetParent(GameObject.Find("Canvas").transform, false);
        Debug.Log(tip.message);
        tip.message.text = msg;
        // A time of zero or less skips the countdown, so the fade starts as soon as the move ends.
        tip.lifeTime = time;
        tip.group = go.GetComponent<CanvasGroup>();
    }
}
