/*
 * Base for props: it deletes itself and its children at the Left border, except when the game was
 * entered from the map.
 */
using UnityEngine;

public class PropRoot : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag(Common.Tags.Border)&&other.gameObject.name.Equals("Left")&&!GameManager.Instance().isFromMap)
        {
            //道具出屏，自动删除
            Transform[] trans = transform.GetComponentsInChildren<Transform>();
            // The array includes the root's own transform.
            foreach (Transform t in trans)
            {
                Destroy(t.gameObject);
            }
            trans = null;
            Destroy(transform.gameObject);
        }
    }
}
