/*
 * Scene-wide singleton that opens UI screens by instantiating prefabs from Resources under the
 * object named Canvas.
 */
using UnityEngine;
using DG.Tweening;

public class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// 主ui管理
    /// </summary>
    public MainUI m_mainui;
    public ChooseUi m_chooseRoseUI;

    /// <summary>
    /// 射击金币商店
    /// </summary>
    public void LoadBuyColdShop()
    {
        CreateUI("Prefabs/UI/CoinShop");
    }
    /// <summary>
    /// 实例化UI界面
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    public T CreateUI<T>(string path)
    {
        GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
        // Passing false keeps the prefab's local layout instead of its world position, and the
        // tween then grows the root to full scale over 0.3 seconds.
        obj.transform.SetParent(GameObject.Find("Canvas").transform, false);
        obj.GetComponent<RectTransform>().DOScale(Vector3.one, 0.3f);
        // Returns the component from the root object only.
        return obj.GetComponent<T>();
    }
    public void CreateUI(string path)
    {
        GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
        obj.transform.SetParent(GameObject.Find("Canvas").transform, false);
        obj.GetComponent<RectTransform>().DOScale(Vector3.one,0.3f);
    }
}
