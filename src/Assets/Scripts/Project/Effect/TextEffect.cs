/*
 * Floating red number that rises and fades. DataInit stores a world position and a value before
 * Start runs. Start moves the text into screen space under the top UI. Over 0.6 s, Update scales
 * it from 1 to 1.2, raises it by textUpDistance and fades its alpha from 255 to 120, then destroys
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextEffect : MonoBehaviour {

    public TextType textType;

    private Vector3 _bornPos;

    Text _content;

    Vector3 scaleNum = new Vector3(1.2f, 1.2f, 1.2f);

    float _num;

    Vector3 screenPos;

    public float textUpDistance = 50;

    private float percent;

    float allTime = 0.6f;

    private float time;

    // Use this for initialization
    void Start () {
        // DataInit has to be called before Start runs, or _bornPos is still zero. The start point
        // is lifted 50 units above the projected spot.
        screenPos = Camera.main.WorldToScreenPoint(_bornPos);
        screenPos.z = 0;
        screenPos.y += 50;

        transform.SetParent(MonoSingleton<GameManager>.Instance().controller.GetMainGame().topUI, false);
        transform.position = screenPos;
        _content = GetComponent<Text>();
        _content.text = _num.ToString();
    }

    // Update is called once per frame
    void Update () {
        if (percent < 1)
        {
            time += Time.deltaTime;
            // Example: at 0.3 s percent is 0.5, giving scale 1.1, a rise of 25 and alpha 187.5,
            // which becomes 187 when cast to byte.
            percent = Mathf.Clamp01(time / allTime);
            BetweenLoaclChangeByVec(gameObject, Vector3.one, scaleNum, percent);
            BetweenPositionByVec(gameObject, screenPos, new Vector3(screenPos.x, screenPos.y + textUpDistance, screenPos.z), percent);
            BetweenColorByCor(_content, 255, 120, percent);
        }
        else
        {
            DestorySelf();
        }
    }


    /// <summary>
    /// gameObject 缩放的插值
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="value"></param>
    private void BetweenLoaclChangeByVec(GameObject obj, Vector3 from, Vector3 to, float value)
    {
        // Interpolates with the percent field, not the value argument.
        Vector3 vec3 = from * (1 - percent) + to * (percent);
        obj.transform.localScale = vec3;
    }
    /// <summary>
    /// gameObject位置的插值
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="value"></param>
    private void BetweenPositionByVec(GameObject obj, Vector3 from, Vector3 to, float value)
    {
        Vector3 vec3 = from * (1 - percent) + to * (percent);
        obj.transform.position = vec3;
    }
    /// <summary>
    /// Text 颜色 的插值
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="value"></param>
    public void BetweenColorByCor(Text obj, float from, float to, float value)
    {
        float alpha = from * (1 - percent) + to * percent;
        // The colour is always pure red; only alpha changes, and the byte cast truncates it.
        obj.color = new Color32(255, 0, 0, (byte)(alpha));
    }


    /// <summary>
    /// Type defaults to SelfDropBlood.
    /// </summary>
    public void DataInit(Vector3 bornPos,float num, TextType type = TextType.SelfDropBlood)
    {
        _bornPos = bornPos;
        _num = num;
        textType = type;
    }

    public void DestorySelf()
    {
        Destroy(gameObject);
    }
}
