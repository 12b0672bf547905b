/*
 * Drives the shop panel. Awake fills the price and value labels and wires the buttons, and Start
 * sets localized sprites and text. OnEnable and OnDisable keep the coin and gold labels in sync
 * with UserManager events. Gold buttons trade coin for gold after a confirm dialog, while the coin
 * buttons only play a sound and log.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoinShop : MonoBehaviour
{
    public Image title;

    public Image more1;
    public Image more2;
    public Image more3;
    public Text wait;
    
    public Button close;
    [SerializeField]
    Button buyGold, buyGold0, buyGold1, buyGold2;
    [SerializeField]
    Button buyCoin0, buyCoin1, buyCoin2, buyCoin3;
    [SerializeField]
    Text[] prices, values;

    private bool m_PurchaseInProgress;
    private bool m_IsUnityChannelSelected;

    
    /// <summary>
    /// Parallel to itemValues by index, so index 2 costs 1000 coin and gives 10000 gold. Awake
    /// reads both arrays for each entry of prices, so prices and values must hold no more than four
    /// labels.
    /// </summary>
    private int[] itemPrices = { 10, 100, 1000, 10000 };
    private int[] itemValues = { 100, 1000, 10000, 100000 };

    /// <summary>
    /// Static, so it is built once and shared by every shop instance; the null check in Awake stops
    /// a second instance from adding duplicate keys, which would throw.
    /// </summary>
    private static Dictionary<string, int> ProductValueDict;


	void Awake () 
    {
        for (int i = 0; i < prices.Length; i++)
        {
            prices[i].text = itemPrices[i].ToString();
            values[i].text = itemValues[i].ToString();
        }

        // Each gold button maps to the matching itemPrices index, while the coin buttons below go
        // to Buy instead.
        buyGold.onClick.AddListener(() => { BuyItem(0); });
        buyGold0.onClick.AddListener(() => { BuyItem(1); });
        buyGold1.onClick.AddListener(() => { BuyItem(2); });
        buyGold2.onClick.AddListener(() => { BuyItem(3); });

        buyCoin0.onClick.AddListener(() => { Buy(0); });
        buyCoin1.onClick.AddListener(() => { Buy(1); });
        buyCoin2.onClick.AddListener(() => { Buy(2); });
        buyCoin3.onClick.AddListener(() => { Buy(3); });
        string[] _productCatalogs = new string[] { "小钻石礼包", "com.surprise.wdjgx.item02", "com.surprise.wdjgx.item03", "com.surprise.wdjgx.item04" };

        if (ProductValueDict == null)
        {
            ProductValueDict = new Dictionary<string, int>();
            ProductValueDict.Add(_productCatalogs[0], 6000);
            ProductValueDict.Add(_productCatalogs[1], 30000);
            ProductValueDict.Add(_productCatalogs[2], 75000);
            ProductValueDict.Add(_productCatalogs[3], 150000);
        }
    }

    void Start()
    {
        MonoSingleton<GameManager>.Instance().SetImageSprite(title, "Image_00025");
        MonoSingleton<GameManager>.Instance().SetImageSprite(more1, "Image_00052");
        MonoSingleton<GameManager>.Instance().SetImageSprite(more2, "Image_00052");
        MonoSingleton<GameManager>.Instance().SetImageSprite(more3, "Image_00052");

        wait.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00032");
        close.onClick.AddListener(OnClose);
    }

    void OnEnable()
    {
        UserManager data = UserManager.instance;
        // Subscribed on enable and removed on disable, so a hidden or destroyed panel gets no
        // updates; the direct calls show the current values at once.
        data.onCoinChanged += OnCoinChanged;
        data.onGoldChanged += OnGoldChanged;
        OnCoinChanged();
        OnGoldChanged();
    }

    void OnDisable()
    {
        UserManager data = UserManager.instance;
        data.onCoinChanged -= OnCoinChanged;
        data.onGoldChanged -= OnGoldChanged;
    }

    void OnCoinChanged()
    {
        // The label is looked up by child path on each change, so the hierarchy must keep
        // Coin/Value, and Gold/Value for the method below.
        Text text = transform.Find("Coin/Value").GetComponent<Text>();
        text.text = UserManager.instance.coin.ToString();
    }

    void OnGoldChanged()
    {
        Text text = transform.Find("Gold/Value").GetComponent<Text>();
        text.text = UserManager.instance.gold.ToString();
    }

    void BuyItem(int index)
    {
        MonoSingleton<AudioManager>.Instance().PlayShopCoin();
        int needCoin = 0;
        int value = 0;
        // An index outside 0 to 3 leaves cost and value at zero, so the check passes and
        // confirming changes nothing.
        if (index >= 0 && index < 4)
        {
            needCoin = itemPrices[index];
            value = itemValues[index];
        }

        if (UserManager.instance.coin >= needCoin)
        {
            string name = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00011");
            string title = name;
            string Content = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00012");
            // The format slots are {0} for the coin cost, {1} for the gold gained and {2} for the
            // item name.
            Content = string.Format(Content, needCoin, value, title);
            DlgConfirm.Show(Content, (result) =>
            {
                // Only a result of 1 applies the trade; any other result leaves both balances
                // unchanged.
                if (result == 1)
                {
                    UserManager.instance.gold += value;
                    UserManager.instance.coin -= needCoin;
                }
            });
        }
        else
        {
            string Content = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00029");
            Tip.Show(Content);
        }
    }

    public void OnClose()
    {
        // Closing the shop raises the Ads event for other listeners before the panel is destroyed.
        EventDispatcher.FireEventHandler(EventMessageType.Ads, null);
        MonoSingleton<AudioManager>.Instance().PlayClose();
        GameObject.Destroy(gameObject);
    }

    public void Buy(int index)
    {
        Debug.Log("buy ios or google");
        MonoSingleton<AudioManager>.Instance().PlayShopDiamond();
    }

    void ShowMask()
    {
        // Shows the child named Mask if there is one; a missing Mask makes this and CloseMask do
        // nothing.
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
