/*
 * Test coin shop panel that keeps the Coin/Value label in step with UserManager's coin through the
 * onCoinChanged event and shows the running totalCost. Each BuyItem method adds a fixed coin
 * amount and cost step, then redraws the cost label.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoinShopTest : MonoBehaviour
{	
	// Use this for initialization

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Subscribe first, then refresh once by hand so both labels are correct before any change
	/// event fires.
	/// </summary>
	void OnEnable()
	{
		UserManager user = UserManager.instance;
		user.onCoinChanged += OnCoinChanged;
		OnCoinChanged();
		TestTotalCost();
	}

	void OnDisable()
	{
		UserManager user = UserManager.instance;
		user.onCoinChanged -= OnCoinChanged;
	}

	void OnCoinChanged()
	{
		Text textCoin = transform.Find("Coin/Value").GetComponent<Text>();
		textCoin.text = UserManager.instance.coin.ToString ();
	}

	void TestTotalCost()
	{
		Text textCost = transform.Find("TotalCost").GetComponent<Text>();
		textCost.text = "测试充值统计：" + UserManager.instance.totalCost + "元";
	}

	/// <summary>
	/// totalCost has no change event subscribed here, so its label is redrawn explicitly after each
	/// purchase.
	/// </summary>
	public void BuyItem1()
	{
		UserManager.instance.coin += 1000;
		UserManager.instance.totalCost += 1;
		TestTotalCost();
	}

	public void BuyItem2()
	{
        UserManager.instance.coin += 6000;
        UserManager.instance.totalCost += 5;
        TestTotalCost();
	}

	public void BuyItem3()
	{
        UserManager.instance.coin += 15000;
        UserManager.instance.totalCost += 10;
        TestTotalCost();
	}

	public void BuyItem4()
	{
        UserManager.instance.coin += 35000;
        UserManager.instance.totalCost += 20;
        TestTotalCost();
	}
}
