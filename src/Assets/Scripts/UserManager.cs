/*
 * Holds the player's persistent account state as a lazily created singleton. Each currency or
 * upgrade counter is cached in a field and loaded from PlayerPrefs in the constructor. Its
 * property setter writes it back and fires a change event. The upgrade and purchase methods price
 * the next level through GameRule and spend coin through those setters. Strength recovers over
 * real time from a stored timestamp, applied by InitStrength, which the constructor calls. High
 * scores are kept as score and timestamp pairs, and the timestamps drive idle coin income that is
 * paid out and reset per entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserManager {

	private static UserManager _instance;
	public bool isShowedWarning = false;
	private int _totalCost = 0;
	public System.Action onCoinChanged;
	private int _coin;
	public System.Action onGoldChanged;
	private int _gold;
	public System.Action onLifeChanged;
	private int _life;
	public System.Action onUniqueSkillChanged;
	private int _uniqueSkill;
	public System.Action onHpChanged;
	private int _hp;
	public System.Action onTapChanged;
	private int _tap;
	public System.Action onWeapon0Changed;
	public System.Action onWeapon1Changed;
	public System.Action onWeapon2Changed;
	public System.Action onWeapon3Changed;
	public System.Action onWeapon4Changed;
	private List<int[]> _highScores;

	public int strengthMax = 10; //体力上限
	public int strengthTime = 300; //体力恢复时间 5mins
	/// <summary>
	/// Reference point for GetTotleSeconds; stored recovery timestamps are seconds counted from it,
	/// so changing it would shift every saved value.
	/// </summary>
	private DateTime startTime = new DateTime(2018, 1, 1);
	private UserManager ()
	{
		// Missing keys read as 0, so a fresh install starts with every counter at zero;
		// InitStrength then catches strength up for the time the game was closed.
		_coin = PlayerPrefs.GetInt ("coin");
		_gold = PlayerPrefs.GetInt ("gold");
		_life = PlayerPrefs.GetInt ("life");
		_uniqueSkill = PlayerPrefs.GetInt ("uniqueSkill");
		_hp = PlayerPrefs.GetInt ("hp");
		_tap = PlayerPrefs.GetInt ("tap");
		_totalCost = PlayerPrefs.GetInt ("totalCost");
		InitStrength ();
	}

	public static UserManager instance {
		get {
			if (_instance == null) {
				_instance = new UserManager ();
			}
			return _instance;
		}
	}
	public int Strength
	{
		get
		{
			// Strength lives only in PlayerPrefs, defaults to strengthMax when unset, and is never
			// returned or stored below 0.
			int count = PlayerPrefs.GetInt ("Strength", strengthMax);
			if (count < 0) {
				count = 0;
			}
			return count;
		}
		set
		{
			int count = value;
			if (count < 0) {
				count = 0;
			}
			PlayerPrefs.SetInt ("Strength", count);
		}
	}



	//初始化体力值的信息
	public void InitStrength()
	{
		string recoverTimeStr = PlayerPrefs.GetString ("StrengthRecoverTime", "-1");
		// On the first run, the recovery timestamp is set to now rounded down to a multiple of 300
		// seconds, and Strength is written out so the key exists.
		if (recoverTimeStr == "-1") {
			int t = (int)GetTotleSeconds ();
			t -= t % 300;
			PlayerPrefs.SetString ("StrengthRecoverTime", t.ToString ());
			Strength = PlayerPrefs.GetInt ("Strength", strengthMax);
		} 
		else {
			double beforeTime;
			double.TryParse (recoverTimeStr, out beforeTime);
			double currentTime = GetTotleSeconds ();
			double diffTime = currentTime - beforeTime;
			// Recovery is applied only once more than one full strengthTime has passed; with
			// strengthTime 300, a gap of 300 seconds adds nothing and 450 seconds adds 1.
			if (diffTime / strengthTime > 1) { //过了恢复时间了
				int addValue = (int)(diffTime / strengthTime);
				// Going over the cap sets Strength to strengthMax, but a stored value already at
				// or above the cap is kept rather than lowered.
				if (Strength + addValue > strengthMax) { //如果加上后体力值超过上限,那么将设置为上限
					int realStrength = PlayerPrefs.GetInt ("Strength", strengthMax);
					if (realStrength >= strengthMax) {//如果真正的体力值不低于上限，那么直接赋值真正的体力值；
						Strength = realStrength;
					} else { //如果真正的体力值低于上限，那么直接赋值上限值strengthMax
						Strength = strengthMax;
					}
				} else {
					Strength += addValue; 
				}
				// The timestamp advances by whole periods only, so leftover time carries over:
				// from 1000 with now at 1700, two points are added and the new timestamp is 1600.
				PlayerPrefs.SetString ("StrengthRecoverTime", (beforeTime + addValue * strengthTime).ToString ());
			}
		}
	}

	//获取当前到1-1-2018 之间的时间间隔的总秒数
	public double GetTotleSeconds()
	{
		long timeCount = DateTime.Now.Ticks - startTime.Ticks;
		TimeSpan span = new TimeSpan (timeCount);
		return span.TotalSeconds;
	}
	//总消费
	public int totalCost {
		get {
			return _totalCost;
		}
		set {
			if (_totalCost != value) {
				_totalCost = value;
				PlayerPrefs.SetInt ("totalCost", value);
			}
		}
	}
	//金币
	public int coin{
		get{ 
			return _coin;
		}
		// Like the other counters below, the setter does nothing for an equal value; otherwise it
		// updates the field, persists it and then fires its event.
		set{ 
			if(_coin != value)
			{
				_coin = value;
				PlayerPrefs.SetInt ("coin", value);
				if(onCoinChanged != null)
				{
					onCoinChanged();
				}
			}
		}		
	}
	//货币2
	public int gold{
		get{ 
			return _gold;
		}
		set{ 
			if(_gold != value)
			{
				_gold = value;
				PlayerPrefs.SetInt ("gold", value);
				if(onGoldChanged != null)
				{
					onGoldChanged();
				}
			}
		}		
	}
	//生命
	public int life{
		get{ 
			return _life;
		}
		set{ 
			if(_life != value)
			{
				_life = value;
				PlayerPrefs.SetInt ("life", value);
				if(onLifeChanged != null)
				{
					onLifeChanged();
				}
			}
		}		
	}
	//必杀
	public int uniqueSkill{
		get{ 
			return _uniqueSkill;
		}
		set{ 
			if(_uniqueSkill != value)
			{
				_uniqueSkill = value;
				PlayerPrefs.SetInt ("uniqueSkill", value);
				if(onUniqueSkillChanged != null)
				{
					onUniqueSkillChanged();
				}
			}
		}		
	}
	//hp恢复
	public int hp{
		get{ 
			return _hp;
		}
		set{ 
			if(_hp != value)
			{
				_hp = value;
				PlayerPrefs.SetInt ("hp", value);
				if(onHpChanged != null)
				{
					onHpChanged();
				}
			}
		}		
	}
	//增傷
	public int tap{
		get{ 
			return _tap;
		}
		set{ 
			if(_tap != value)
			{
				_tap = value;
				PlayerPrefs.SetInt ("tap", value);
				if(onTapChanged != null)
				{
					onTapChanged();
				}
			}
		}		
	}

	//真实生命值
	public int GetRealHp()
	{
		return GameRule.GetHp (hp);
	}
	//真实生命
	public int GetRealLife()
	{
		return GameRule.GetBaseLife () + life;
	}
	//获取开局必杀次数
	public int GetRealUniqueSkill()
	{
		return  GameRule.GetBaseUniqueSkill () + uniqueSkill;
	}
	//获取真实的增伤值
	public int GetRealTap()
	{
		return GameRule.GetTap (tap);
	}
	//获取武器信息
	public WeaponInfo GetWeaponInfo(Common.GunType weapon)
	{
		int level = PlayerPrefs.GetInt ("weapon" + (int)weapon);
		return GameRule.GetWeaponInfo (weapon, level);
	}
	//生命升级
	public bool LifeLevelUp()
	{
		// Each LevelUp method prices the next level, checks coin, raises the level and then spends
		// coin, so the level event fires before the coin one; it returns false with nothing
		// changed when coin is short.
		int price = GameRule.GetLifePrice (life + 1);
		if (this.coin >= price) {
			this.life++;
			this.coin -= price;
			return true;
		}
		return false;
	}
	//必杀升级
	public bool UniqueSkillLevelUp()
	{
		int price = GameRule.GetUniqueSkillPrice (uniqueSkill + 1);
		if (this.coin >= price) {
			this.uniqueSkill++;
			this.coin -= price;
			return true;
		}
		return false;
	}
	//hp升级
	public bool HpLevelUp()
	{
		int price = GameRule.GetHpPrice (hp + 1);
		if (this.coin >= price) {
			this.hp++;
			this.coin -= price;
			return true;
		}
		return false;
	}
	//增伤升级
	public bool TapLevelUp()
	{
		int price = GameRule.GetTapPrice (tap + 1);
		if (this.coin >= price) {
			this.tap++;
			this.coin -= price;
			return true;
		}
		return false;
	}
	//武器升级
	public bool WeaponLevelUp(Common.GunType weapon)
	{
		string key = "weapon" + (int)weapon;
		int nowLevel = PlayerPrefs.GetInt (key);
		// The weapon level is saved and its event fired before coin is deducted, so a listener
		// reading coin still sees the old balance.
		WeaponInfo nextWeaponInfo = GameRule.GetWeaponInfo (weapon, nowLevel + 1);
		int price = nextWeaponInfo.coin;
		if (this.coin >= price) {
			PlayerPrefs.SetInt (key, nowLevel + 1);
			switch (weapon) {
			case Common.GunType.BaseGun:
				if (onWeapon0Changed != null) {
					onWeapon0Changed ();
				}
				break;
			case Common.GunType.ProjectileGun:
				if (onWeapon2Changed != null) {
					onWeapon2Changed ();
				}
				break;
			case Common.GunType.IonGun:
				if (onWeapon3Changed != null) {
					onWeapon3Changed ();
				}
				break;
			case Common.GunType.ScatterGun:
				if (onWeapon4Changed != null) {
					onWeapon4Changed ();
				}
				break;
			}

			this.coin -= price;
			return true;
		}
		return false;
	}

	//载入最高分
	public List<int[]> LoadHighScore()
	{
		if (_highScores == null) {
			string saveStr = PlayerPrefs.GetString ("highscore");
			// Entries are saved as score:timestamp pairs separated by commas; missing or malformed
			// entries become {0,0}, and the list is always padded or cut to GetMaxScoreCount and
			// then cached in _highScores.
			string[] arrNum= saveStr.Split (new char[]{ ',' });
			_highScores = new List<int[]> ();
			int len = GameRule.GetMaxScoreCount ();
			for (int i = 0; i < len; i++) {
				int[] temp = new int[2];
				if (i < arrNum.Length) {
					string[] arrSingle = arrNum [i].Split (new char[]{ ':' });
					if (arrSingle.Length == 2) {
						temp [0] = int.Parse (arrSingle [0]);
						temp [1] = int.Parse (arrSingle [1]);
					}
				}
				_highScores.Add (temp);
			}
		}
		return _highScores;
	}
	//保存最高分
	public void SaveHighScore()
	{
		int len = GameRule.GetMaxScoreCount ();
		string result = string.Empty;
		for (int i = 0; i < len; i++) {
			result += _highScores [i] [0] + ":" + _highScores [i] [1];
			if (i < len - 1) {
				result += ",";
			}
		}
		PlayerPrefs.SetString ("highscore", result);
	}
	//尝试插入最高分
	public int TryInsertHighScore(int score)
	{
		int index = 0;
		List<int[]> scores = LoadHighScore ();
		// The list is kept in descending score order, and a new score goes after equal ones: with
		// scores 500, 300, 100 and a new 300, it is inserted at index 2, the 100 drops off and
		// rank 3 is returned.
		while (index < scores.Count && scores [index] [0] >= score) {
			index++;
		}
		if (index >= scores.Count) {
			return 0;
		}
		scores.Insert (index++, new int[]{ score, GameRule.Now () }); //名次从1开始，0为未上榜
		scores.RemoveAt (scores.Count - 1);
		SaveHighScore ();
		return index;
	}

	//根据索引计算挂机收益
	public int CalcCoinFromHangUp(int index)
	{
		int coin = 0;
		// Reads _highScores directly, so LoadHighScore must have run first. The payout grows
		// linearly with the time since the entry's timestamp, up to GetMaxScondsForHangUp; a max
		// of 800 at half that time gives 400. Results are then kept between 0 and 1000.
		if (index < _highScores.Count) {
			int time = GameRule.Now() - _highScores [index][1];
			int maxscore = GameRule.GetMaxScoreToCoin (_highScores [index][0]);
			int maxSeconds = GameRule.GetMaxScondsForHangUp ();
			if (time < maxSeconds) {
				coin = maxscore * time / maxSeconds;
			} else {
				coin = maxscore;
			}
		}
		if (coin < 0) {
			coin = 0;
		}
		if (coin > 1000) {
			coin = 1000;
		}
		return coin;
	}
	//计算全部挂机收益
	public int CalcAllCoinFromHangUp()
	{
		int count = GameRule.GetMaxScoreCount ();//最高分个数
		int allcoin = 0;
		for (int i = 0; i < count; i++) {
			allcoin += CalcCoinFromHangUp (i);
		}
		return allcoin;
	}
	//领取挂机收益
	public int TakeCoinFromHangUp(int index)
	{
		if (index < _highScores.Count) {
			int gotCoin = CalcCoinFromHangUp (index);
			// The timestamp restarts only when something is paid, but the list is saved either
			// way.
			if (gotCoin > 0) {
				this.coin += gotCoin;
				_highScores [index][1] = GameRule.Now ();
			}
			SaveHighScore ();
			return gotCoin;
		}
		return 0;
	}
	//领取全部挂机收益
	public int TakeAllCoinFromHangUp()
	{
		int count = GameRule.GetMaxScoreCount ();//最高分个数
		int allcoin = 0;
		for (int i = 0; i < count; i++) {
			allcoin += TakeCoinFromHangUp (i);
		}
		return allcoin;
	}
	//加速全部挂机时间
	public void AcceHiScoreTime()
	{
		for (int i = 0; i < _highScores.Count; i++) {
			// Moving every timestamp 600 seconds back makes the entries look older and raises idle
			// income; the change stays in memory until something calls SaveHighScore.
			_highScores [i][1] -= 600;
		}
	}

	//清除所有用户数据
	public void ClearAllData()
	{
		// Scores, upgrade counters and weapon levels are reset and the cached fields re-read.
		// Coin, gold, strength and role keys are left alone, and no change events fire because the
		// fields are set directly.
		PlayerPrefs.SetString ("highscore", string.Empty);
		_highScores = null;
		PlayerPrefs.SetInt ("life", 0);
		PlayerPrefs.SetInt ("uniqueSkill", 0);
		PlayerPrefs.SetInt ("hp", 0);
		PlayerPrefs.SetInt ("tap", 0);
		PlayerPrefs.SetInt ("weapon0", 0);
		PlayerPrefs.SetInt ("weapon1", 0);
		PlayerPrefs.SetInt ("weapon2", 0);
		PlayerPrefs.SetInt ("weapon3", 0);
		PlayerPrefs.SetInt ("weapon4", 0);
		_life = PlayerPrefs.GetInt ("life");
		_uniqueSkill = PlayerPrefs.GetInt ("uniqueSkill");
		_hp = PlayerPrefs.GetInt ("hp");
		_tap = PlayerPrefs.GetInt ("tap");
	}
	//使用复活
	public bool ReviveInGame(int reviveCount)
	{
		int price = GameRule.GetRevivePrice (reviveCount);
		if (this.coin >= price) {
			this.coin -= price;
			return true;
		}
		return false;
	}

	//获取已经选择的角色信息
	public RoleInfo GetCurrentRoleInfo()
	{
		int type = PlayerPrefs.GetInt ("currentRole");
		return GetRoleInfo ((Common.RoleType)type);
	}
	//获取角色信息
	public RoleInfo GetRoleInfo(Common.RoleType roleType)
	{
		int level = PlayerPrefs.GetInt ("role_" + roleType);
		int unlock = PlayerPrefs.GetInt ("unlock_" + roleType);
		RoleInfo info = GameRule.GetRoleInfo (roleType, level);
		info.unlock = (unlock <= 0) ? false : true;
		// LSL is reported as unlocked whatever its stored flag says.
		if (roleType == Common.RoleType.LSL) {
			info.unlock = true;
		}
		return info;
	}
	//解锁角色
	public bool UnlockRole(Common.RoleType roleType, bool isFree)
	{
		RoleInfo info = this.GetRoleInfo (roleType);
		if (info.unlock) {
			return false;
		}
		// Unlocking writes the flag first; when isFree is false, the unlock price is then taken
		// from coin through the setter.
		PlayerPrefs.SetInt ("unlock_" + roleType, 1);
		if (!isFree) {
			this.coin -= info.unlockPrice;
		}
		return true;
	}
	//角色升级
	public bool RoleLevelUp(Common.RoleType roleType)
	{
		string key = "role_" + roleType;
		int nowLevel = PlayerPrefs.GetInt (key);
		RoleInfo info = this.GetRoleInfo (roleType);
		int price = info.price;
		// Levelling needs both enough coin and an unlocked role; the level is stored before coin
		// is spent.
		if (this.coin >= price && info.unlock) {
			nowLevel++;
			PlayerPrefs.SetInt (key, nowLevel);
			this.coin -= price;
			return true;
		}
		return false;
	}
}
