/*
 * Shop panel with two kinds of purchase: trading coin for gold at fixed table rates after a
 * confirm dialog (BuyItem), and buying coin packs through SDKManager.Pay using the Commodity list
 * (Buy). Start fills the labels, wires the buttons and sprites, and builds the commodity list.
 * OnEnable and OnDisable attach and detach UserManager change handlers, which keep the Coin and
 * Gold labels current. Commodity is a read-only record of a pack's name, reward and price.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoinShopXiaoM : MonoBehaviour
{    
	#region const data
	public Image title;
	public Image more1;
	public Image more2;
	public Image more3;
	public Text wait;
	public Button close;

	[SerializeField]
	private Button buyGold;
	[SerializeField]
	private Button buyGold0;
	[SerializeField]
	private Button buyGold1;
	[SerializeField]
	private Button buyGold2;
	[SerializeField]
	private Button buyCoin0;
	[SerializeField]
	private Button buyCoin1;
	[SerializeField]
	private Button buyCoin2;
	[SerializeField]
	private Button buyCoin3;
	[SerializeField]
	private Text[] prices;
	[SerializeField]
	private Text[] values;

    /// <summary>
    /// Parallel tables indexed 0..3 by BuyItem: itemPrices[i] coin buys itemValues[i] gold, e.g.
    /// index 1 trades 100 coin for 1000 gold.
    /// </summary>
    int[] itemPrices = new int[] { 10, 100, 1000, 10000 };
    int[] itemValues = new int[] { 100, 1000, 10000, 100000 };

	private List<Commodity> commodities = new List<Commodity>();
    #endregion

    // Use this for initialization
    void Start()
    {		
		// prices must have at most four entries and values at least as many as prices, or the
		// table or label indexing throws.
		for(int i = 0; i < prices.Length; i++)
        {
				prices[i].text = itemPrices[i].ToString();
				values[i].text = itemValues[i].ToString();
		}
    	// The four gold buttons map to BuyItem indices 0-3, and the four coin buttons map to Buy
    	// indices 0-3, which index the commodities list built at the end of Start.
    	buyGold.onClick.AddListener(() =>
    	{
			BuyItem(0);
		});
		buyGold0.onClick.AddListener(() =>
		{
			BuyItem(1);
		});
		buyGold1.onClick.AddListener(() =>
		{
			BuyItem(2);
		});
		buyGold2.onClick.AddListener(() =>
		{
			BuyItem(3);
		});

        buyCoin0.onClick.AddListener(() =>
        {
            Buy(0);
        });
        buyCoin1.onClick.AddListener(() =>
        {
            Buy(1);
        });
        buyCoin2.onClick.AddListener(() =>
        {
            Buy(2);
        });
        buyCoin3.onClick.AddListener(() =>
        {
            Buy(3);
        });
        MonoSingleton<GameManager>.Instance().SetImageSprite(title, "Image_00025", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(more1, "Image_00052", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(more2, "Image_00052", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(more3, "Image_00052", true);
        wait.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00032");

        close.onClick.AddListener(OnClose);

        InitCommodityData();
	}
    /// <summary>
    /// Both labels are refreshed right away; OnDisable removes the same two handlers so a hidden or
    /// destroyed panel stops receiving them.
    /// </summary>
    void OnEnable()
	{
		UserManager user = UserManager.instance;
        user.onCoinChanged += OnCoinChanged;
        user.onGoldChanged += OnGoldChanged;

		OnCoinChanged();
		OnGoldChanged();
	}

	void OnDisable()
	{
		UserManager user = UserManager.instance;
        user.onCoinChanged -= OnCoinChanged;
        user.onGoldChanged -= OnGoldChanged;
	}

    void InitCommodityData()
    {
        // Clearing first keeps a repeated call from appending a second set of four commodities.
        commodities.Clear();

        // Constructor order is name, reward, price: com1 grants 6000 coin for a price of 6.
        Commodity com1 = new Commodity("6元钻石礼包", 6000f, 6);
        Commodity com2 = new Commodity("28元钻石礼包", 30000f, 28);
        Commodity com3 = new Commodity("68元钻石礼包", 75000f, 68);
        Commodity com4 = new Commodity("128元钻石礼包", 150000f, 128);

        commodities.Add(com1);
        commodities.Add(com2);
        commodities.Add(com3);
        commodities.Add(com4);

        #region
        for (int i = 0; i < commodities.Count; ++i)
        {
            // Labels live under children Item1..Item4, and a missing child is simply skipped; the
            // price is shown with a ¥ prefix, e.g. ¥28 for com2.
            Transform typeShow = transform.Find("Item" + (i + 1) + "/Price");
            if (typeShow != null)
            {
                typeShow.GetComponent<Text>().text = "¥" + commodities[i].CommoityPriec;
            }

            Transform amountShow = transform.Find("Item" + (i + 1) + "/Text");
            if (amountShow != null)
            {
                amountShow.GetComponent<Text>().text = commodities[i].CommoityReward.ToString();
            }
        }
        #endregion
    }	

	void OnCoinChanged()
	{
		Text textCoin = transform.Find("Coin/Value").GetComponent<Text>();
		textCoin.text = UserManager.instance.coin.ToString ();
	}

	void OnGoldChanged()
	{
		Text textGold = transform.Find("Gold/Value").GetComponent<Text>();
		textGold.text = UserManager.instance.gold.ToString ();
	}

	void BuyItem(int index)
	{
		MonoSingleton<AudioManager>.Instance().PlayShopCoin();
		int needCoin = 0;
		int value = 0;
        // An index outside 0..3 leaves both needCoin and value at 0.
        if (index >= 0 && index < 4)
        {
            needCoin = itemPrices[index];
            value = itemValues[index];
        }

		// Trace for index 2: with coin at least 1000, the confirm text is formatted with 1000,
		// 10000 and the description. Only result 1 (OK) then adds 10000 gold and removes 1000
		// coin; any other result changes nothing.
		if (UserManager.instance.coin >= needCoin)
		{
            string btnDesc = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00011");
            string desc = btnDesc;
            string confirm = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00012");
            confirm = string.Format(confirm, needCoin, value, desc);
            DlgConfirm.Show(confirm, (result) =>
			{ 
				if (result == 1)
				{
					UserManager.instance.gold += value;
					UserManager.instance.coin -= needCoin;
				}
			});
		}
		else
		{
            string notEnough = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00029");
            Tip.Show(notEnough);
		}
	}

	public void OnClose()
	{
		EventDispatcher.FireEventHandler(EventMessageType.Ads, null);
		MonoSingleton<AudioManager>.Instance().PlayClose();
		Destroy(gameObject);
	}

	public void Buy(int index)
	{
		Debug.Log ("buy index ====>" + index);
        MonoSingleton<AudioManager>.Instance().PlayShopDiamond();

		// Requires InitCommodityData to have run and index in 0..3, or the list indexer throws.
		Commodity currentCommodity = commodities[index];
        SDKManager.Instance.Pay(currentCommodity, (state) =>
        {
            switch (state)
            {
                // On success the float reward is truncated to int and added to coin, e.g. 30000f
                // adds 30000; a failure only logs, and any other state is ignored.
                case PayState.PaySuccess:
                    {
                        Debug.Log("********支付成功**********");
                        UserManager.instance.coin += (int)currentCommodity.CommoityReward;
                    }
                    break;
                case PayState.PayFail:
                    Debug.Log("********支付失败***************");
                    break;
            }
        }
        );
	}

	void ShowMask()
	{
		// Shows the Mask child if it exists; CloseMask hides it the same way.
		Transform mask = transform.Find("Mask");
		if (mask != null)
		{
			mask.gameObject.SetActive(true);
		}
	}

	void CloseMask()
	{
		Transform mask = transform.Find("Mask");
		if (mask != null)
		{
			mask.gameObject.SetActive(false);
		}
	}
}

/// <summary>
/// Read-only record of a coin pack: its name, the coin reward granted on a successful payment, and
/// the price shown on its item label.
/// </summary>
public class Commodity
{
    string commodityName;
    float commoityReward;
    float commoityPriec;

    public Commodity(string _commodityName, float _commoityReward, float _commoityPriec)
    {
        commodityName = _commodityName;
        commoityReward = _commoityReward;
        commoityPriec = _commoityPriec;
    }

    public string CommodityName
    {
        get
        {
            return commodityName;
        }
    }

    public float CommoityReward
    {
        get
        {
            return commoityReward;
        }
    }

    public float CommoityPriec
    {
        get
        {
            return commoityPriec;
        }
    }

}
