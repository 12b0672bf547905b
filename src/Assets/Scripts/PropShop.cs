/*
 * Prop shop panel that shows coin and gold totals and refreshes its WidgetProp children whenever
 * either total changes. It subscribes to UserManager's events in OnEnable and unsubscribes in
 * OnDisable, so the panel gets updates only while it is enabled. Close fires the Ads event and
 * destroys the panel; the coin and diamond buttons both open the coin shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropShop : MonoBehaviour
{
    public Button closeBtn;
    public Button coinBtn;
    public Button diamondBtn;

    public Image title;
    protected void Start()
    {
        GameManager.Instance().SetImageSprite(title, "Image_00023", true);

        closeBtn.onClick.AddListener(CloseButton);
        coinBtn.onClick.AddListener(OpenShopButton);
        diamondBtn.onClick.AddListener(OpenShopButton);
    }

    protected void OnEnable()
    {
        var instance = UserManager.instance;
        instance.onCoinChanged += OnCoinChanged;
        instance.onGoldChanged += OnGoldChanged;

        // Called directly so the texts and widgets show current values right away; Refresh runs
        // three times on enable.
        OnCoinChanged();
        OnGoldChanged();
        Refresh();
    }

    /// <summary>
    /// Must mirror OnEnable, or UserManager's events would keep calling handlers on a destroyed
    /// panel.
    /// </summary>
    protected void OnDisable()
    {
        var instance = UserManager.instance;
        instance.onCoinChanged -= OnCoinChanged;
        instance.onGoldChanged -= OnGoldChanged;
    }

    void OnGoldChanged()
    {
        var text = transform.Find("Gold/Value").GetComponent<Text>();
        text.text = UserManager.instance.gold.ToString();
        Refresh();
    }

    void OnCoinChanged()
    {
        var text = transform.Find("Coin/Value").GetComponent<Text>();
        text.text = UserManager.instance.coin.ToString();
        Refresh();
    }

    public void Refresh()
    {
        // The children are looked up on every call, and by default only active WidgetProp objects
        // are returned.
        var panels = GetComponentsInChildren<WidgetProp>();
        foreach (var p in panels)
            p.Refresh();
    }

    void CloseButton()
    {
        EventDispatcher.FireEventHandler(EventMessageType.Ads, null);
        AudioManager.Instance().OnButtonAudioPlay();
        Destroy(gameObject);
    }

    void OpenShopButton()
    {
        AudioManager.Instance().OnButtonAudioPlay();
        UIManager.Instance().CreateUI("Prefabs/UI/CoinShop");
    }
}
