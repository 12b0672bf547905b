/*
 * Leaderboard panel for five ranks. While enabled it refreshes once a second, showing each rank's
 * score, the coin earned from hang-up, a runner placed along a bar, and the total collectable
 * coin. GetAll collects that coin after a successful ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighScore : MonoBehaviour {
   
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable()
	{
		Transform trans = transform.Find("CoinButton");

        // Runs RefreshData immediately and then every second, until OnDisable's CancelInvoke stops
        // all invokes on this component.
        InvokeRepeating("RefreshData", 0f, 1f);
        print("enable");
    }

	void OnDisable()
	{
        CancelInvoke();
        print("disable");
    }

	public void Close()
	{
		gameObject.SetActive(false);
	}

	void RefreshData()
	{
		for (int i = 1; i <= 5; i++)
		{
			RefreshOneData(transform.Find("Rank" + i), i);
		}

		Text coin = transform.Find("CoinButton/Text").GetComponent<Text>();
		coin.text = UserManager.instance.CalcAllCoinFromHangUp().ToString();
	}

	void RefreshOneData(Transform node, int rank)
	{
		// Reloaded for every rank, so five times per refresh; the first entry is taken as the top
		// score and the last as the lowest.
		List<int[]> scores = UserManager.instance.LoadHighScore();
		int minScore = 0;
		int maxScore = 0;
		if (scores.Count > 0)
		{
			maxScore = scores[0][0];
		}
		if (scores.Count > 0)
		{
			minScore = scores[scores.Count - 1][0];
		}
		int totalScore = maxScore - minScore;

		float barValue = 0;
		int scoreValue = 0;
		int coinValue = 0;

		if (rank > 0 && rank <= scores.Count)
		{
			scoreValue = scores[rank - 1][0];
			if (totalScore > 0)
			{
				// The fraction is measured against the spread: with max 200 and min 100, a score
				// of 150 gives 0.5. When all scores are equal, the bar is full for a nonzero score
				// and empty otherwise.
				barValue = (float)(scoreValue - minScore) / totalScore;
			}
			else
			{
				barValue = scoreValue != 0 ? 1 : 0;
			}
			coinValue = UserManager.instance.CalcCoinFromHangUp(rank - 1);
		}

		Text textScore = node.Find("Value1").GetComponent<Text>();
		Text textCoin = node.Find("Value2").GetComponent<Text>();
		textScore.text = scoreValue.ToString();
		textCoin.text = coinValue.ToString();

		RectTransform rtRunBar = node.Find("RunBar").GetComponent<RectTransform>();
		RectTransform rtRuner = rtRunBar.Find("Runner").GetComponent<RectTransform>();

		Vector3 runerPosition = rtRuner.localPosition;
		float width = rtRunBar.rect.width;
		// Maps 0..1 onto a bar centred on zero: width 300 puts 0.5 at x 0 and 1 at x 150, and
		// empty ranks sit at the left edge, x -150.
		runerPosition.x = width * barValue - width / 2;
		rtRuner.localPosition = runerPosition;
	}

	public void Test()
	{
		int score = Random.Range(100000, 200000);
		int rank = UserManager.instance.TryInsertHighScore(score);
		RefreshData();
	}

	public void WatchAd()
	{
	}

	public void WatchVungleAd()
	{
		// Empties the stored high-score list, then inserts a single random score.
		PlayerPrefs.SetString("highscore", string.Empty);
		UserManager.instance.TryInsertHighScore(Random.Range(1000, 2000));
	}

	public void GetAll()
	{
		MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
		AdsManager.instance.PlayAds((result) =>
		{
			if (result == AdsManager.PlayResult.Success)
			{
				UserManager.instance.TakeAllCoinFromHangUp();
				RefreshData();
			}
		});
	}
}
