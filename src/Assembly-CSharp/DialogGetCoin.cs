/*
 * Dialog offering two ways to get coin: watching an ad, which opens a reward panel on success, or
 * opening the coin shop. Create instantiates it under the scene's Canvas and tweens its scale to
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogGetCoin : MonoBehaviour {
    public Text title;
	public Image video;
	public Image charge;
	public Button close;

	public Button toBuyGold;
	Button adButton;
	// Use this for initialization
	void Start () {
		close.onClick.AddListener(OnClickClose);
		toBuyGold.onClick.AddListener(ToBuyGoldUI);

    }
    void OnEnable()
    {
        adButton = transform.Find("Panel/GameObject/AdButton").GetComponent<Button>();
        MonoSingleton<GameManager>.Instance().SetImageSprite(video, "Image_00053", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(charge, "Image_00054", true);
        title.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00030");
        // The video button is clickable only while AdsManager reports an ad available.
        bool available = AdsManager.instance.IsAvailable();
        video.GetComponent<Button>().interactable = available;
    }
	public void GetAdCoin ()
	{		
		MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
		// Disabled during playback so a second ad cannot be started; the callback re-enables it
		// whatever the result.
		video.GetComponent<Button>().interactable = false;
		AdsManager.instance.PlayAds((result) => 
		{
			if (result == AdsManager.PlayResult.Success)
			{
				RewardPanel rewardPanel = MonoSingleton<UIManager>.Instance().CreateUI<RewardPanel>("Prefabs/UI/RewardtPanel");
			}
			video.GetComponent<Button>().interactable = true;
		});
	}

	public void ToBuyGoldUI()
	{
		MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
		MonoSingleton<UIManager>.Instance().CreateUI<CoinShopXiaoM>("Prefabs/UI/CoinShop");
	}

	public void OnClickClose()
	{
		// RefreshRevive is fired before the dialog is destroyed, so listeners can react to the
		// close.
		EventDispatcher.FireEventHandler(EventMessageType.RefreshRevive, null);
		Destroy(gameObject);
	}

	public static void Create()
	{
		GameObject obj = Instantiate(Resources.Load("Common/DialogGetCoin")) as GameObject;
		obj.transform.SetParent(GameObject.Find("Canvas").transform, false);
		// The tween animates from the prefab's starting scale to one over 0.3 seconds.
		obj.GetComponent<RectTransform>().DOScale(Vector3.one, 0.3f);
	}
}
