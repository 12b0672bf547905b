/*
 * Drives one level button on the map. RefreshMissionInfo stores the level index and labels the
 * button. It colors the stars from the saved star count under "Level"+index, then picks an open or
 * closed sprite from MapController based on the previous level's saved value. OnClick reads the
 * same keys and starts the game only when the level is 1 or the previous level's value is above
 * zero. The stored index is set only by RefreshMissionInfo, so it must run before a click.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionInfo : MonoBehaviour
{
    /// <summary>
    /// Boss buttons use the boss sprites and skip the cutoff at index 21 that applies to normal
    /// buttons.
    /// </summary>
    public bool isBoss;
    public Text text;

    /// <summary>
    /// The first `reward` entries turn white and the rest get the tinted color.
    /// </summary>
    public GameObject[] stars;

    /// <summary>
    /// Written by RefreshMissionInfo and read by OnClick; it stays 0 until the first refresh.
    /// </summary>
    private int index;

    private void Start()
    {
        // 添加监听事件
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClick);
    }

    public void RefreshMissionInfo(int index)
    {
        this.index = index;
        text.text = index.ToString();
        gameObject.name = index.ToString();

        Image image = GetComponent<Image>();

        // Saved star count for this level, 0 if never saved. With a reward of 2 and three stars,
        // stars 0 and 1 turn white and star 2 is tinted.
        int reward = PlayerPrefs.GetInt("Level" + index.ToString(), 0);

        for (int i = 0; i < stars.Length; ++i)
        {
            if(i < reward)     
                 stars[i].GetComponent<Image>().color = Color.white;
             else  
                 stars[i].GetComponent<Image>().color = new Color(1.0f, 0.654902f, 0.654902f, 1.0f);
        }

        // 第一个关卡始终显示为可进入
        if (index == 1)
        {
            image.sprite = MapController.Instance.normalOpen;
            return;
        }

        // 检测上一个关卡是否完成
        int lastReward = PlayerPrefs.GetInt("Level" + (index - 1).ToString(), 0);

        if (isBoss)
        {
            if (lastReward > 0) 
                image.sprite = MapController.Instance.bossOpen;
            else                
                image.sprite = MapController.Instance.bossClose;
        }
        else 
        {
            // Normal buttons at index 21 or higher always show closed, whatever the previous
            // level's progress.
            if (index >= 21)
            {
                image.sprite = MapController.Instance.normalClose;
            }
            else 
            {
                if (lastReward > 0)
                    image.sprite = MapController.Instance.normalOpen;
                else                 
                    image.sprite = MapController.Instance.normalClose;
            }
        }
    }

    void OnClick()
    {
        // Strength is checked first, so with no strength even level 1 shows the alert instead of
        // starting.
        if (UserManager.instance.Strength <= 0)
        {
            string message = GameManager.Instance().GetMutiLanguage("Text_00033");
            DlgAlert.Show(message);
            return;
        }

        if (index >= 21)
        {
            MapController.Instance.ShowAndHideTip();
            return;
        }

        // The sound plays before the unlock check, so clicking a locked level still plays it and
        // then returns.
        AudioManager.Instance().PlayLevel();

        int reward = PlayerPrefs.GetInt("Level" + (index - 1).ToString(), 0);

        // Same rule as the sprite choice: level 1 is always playable, and any other level needs a
        // saved value above zero on the level before it.
        if (reward <= 0 && index != 1) 
            return;

        MapController.Instance.StartGame(index);
    }
}
