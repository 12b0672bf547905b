/*
 * Grants a random free reward as soon as it starts and then counts the displayed amounts up over
 * two seconds. The first press of close skips to the final numbers, and a second press destroys
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RewardPanel : MonoBehaviour {

    public Text diamond_text;
    public Text coin_text;
    public Button close;

    int coin;
    int diamond;
    float progress;
    bool isEnd;
    float runningTime;
    float allTime = 2;
    // Use this for initialization
    void Start () {
        close.onClick.AddListener(BtnClose);
        InitData();
	}

    void InitData()
    {
        // The integer Random.Range excludes its upper bound, so coin is 40 to 70 and diamond is 20
        // to 40.
        coin = Random.Range(40, 71);
        diamond = Random.Range(20, 41);
        //当前东西都生效（目前定计算东西）
        UserManager.instance.coin += diamond;
        UserManager.instance.gold += coin;
        Audio.PlayByTime("Audios/SE_freeReward_add", 2);
    }

	// Update is called once per frame
	void Update () {
        if (isEnd) return;
        if (progress < 1)
        {
            coin_text.transform.localScale = Vector3.one;
            diamond_text.transform.localScale = Vector3.one;

            runningTime += Time.deltaTime;  
            progress = Mathf.Clamp01(runningTime / allTime);
            // For example, with coin 60 at one second, progress is 0.5 and the text shows +30.
            int _coin = (int)(progress * coin);
            int _diamond = (int)(progress * diamond);
            coin_text.text = "+"+_coin.ToString();
            diamond_text.text = "+" + _diamond.ToString();
        }
        else
        {
            Finish();
        }
	}
    public void BtnClose()
    {
        if (isEnd)
        {
            Destroy(gameObject);
        }
        else
        {
            // Skipping ahead changes only the display, since the reward was already credited.
            Finish();
            diamond_text.text = "+" + diamond.ToString();
            coin_text.text = "+" + coin.ToString();
        }
    }

    public void Finish()
    {
        coin_text.transform.localScale = Vector3.one*0.8f;
        diamond_text.transform.localScale = Vector3.one*0.8f;
        isEnd = true;
    }
}
