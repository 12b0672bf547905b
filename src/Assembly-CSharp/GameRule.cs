/*
 * Game balance formulas. RoleInfo and WeaponInfo are plain data holders, and GameRule's static
 * methods compute stats and prices from levels, read gun data from PropManager, turn high scores
 * into coin and give a second-based clock. GetRoleInfo fills a RoleInfo for each role type using
 * that role's own growth rates and caps.
 */
using UnityEngine;

public class RoleInfo
{
	//角色属性
	public Common.RoleType roleType;
    public string name;
    public string intro;
    public Common.GunType weapon;

    public int life;
    public int hp;
    public int atk;
    public int uniqueSkill;
    public int uniqueSkillAtk;
    public int tap;
    public int jump;
	public int level;
	public int price;
	public bool unlock;
	public int unlockPrice;
	public Feature feature;
	public bool jumpMax;
	public bool skillMax;
}

public class WeaponInfo
{
	public int level;
	public int coin;
	public float bullets; //无限就是-1
	public int atk;
}

public class GameRule
{
    public static int GetMaxHP()
    {
        return 100;
	}

    public static int GetBaseLife()
    {
        return 3;
    }

    public static int GetHp(int level)
    {
        // Linear growth, e.g. level 3 gives 160 hp.
        return 100 + level * 20;
	}

    public static int GetTap(int level)
    {
        return 500 + level * 100;
	}

    public static int GetBaseUniqueSkill()
    {
        return 3;
    }
   
    public static int GetADCoin()
    {
        return 10;
    }

    public static int GetLifePrice(int level)
    {
        // Quadratic costs: level 3 costs 900 here, GetHpPrice(3) is 280, GetUniqueSkillPrice(3) is
        // 2300 and GetTapPrice(3) is 1900.
        return 100 * level * level;
    }

    public static int GetHpPrice(int level)
    {
        return 100 + 20 * level * level;
    }

    public static int GetUniqueSkillPrice(int level)
    {
        return 500 + 200 * level*level;
    }

    public static int GetTapPrice(int level)
    {
        return 1000 + 100 * level*level;
    }

	public static WeaponInfo GetWeaponInfo(Common.GunType weapon, int level)
	{
		WeaponInfo info = new WeaponInfo();
		info.level = level;

		// Only the BaseGun case uses the level argument; the other gun types take every field,
		// level included, from PropManager's entry at index 0.
		GameData.PropLevelInfo propLevel = new GameData.PropLevelInfo();
		switch(weapon)
		{
		case Common.GunType.BaseGun:
			// Level 3 costs 800 + 90 = 890 coin; atk is always 0 for this gun.
			info.coin = 800 + 10*level*level;
			info.bullets = -1;
			info.atk = 0*level;
			break;
		case Common.GunType.ProjectileGun:
			propLevel = PropManager.GetPropInfo(PropType.ProjectileGun,  0);
			info.level = propLevel.level;
			info.coin = propLevel.price;
			info.bullets = propLevel.time;
			info.atk = propLevel.value;
			break;
		case Common.GunType.IonGun:
			propLevel = PropManager.GetPropInfo(PropType.IonGun,  0);
			info.level = propLevel.level;
			info.coin = propLevel.price;
			info.bullets = propLevel.time;
			info.atk = propLevel.value;
			break;
		case Common.GunType.ScatterGun:
			propLevel = PropManager.GetPropInfo(PropType.ScatterGun,  0);
			info.level = propLevel.level;
			info.coin = propLevel.price;
			info.bullets = propLevel.time;
			info.atk = propLevel.value;
			break;
		case Common.GunType.ImpulseGun:
			propLevel = PropManager.GetPropInfo(PropType.ImPlusGun,  0);
			info.level = propLevel.level;
			info.coin = propLevel.price;
			info.bullets = propLevel.time;
			info.atk = propLevel.value;
			break;
		case Common.GunType.SoundWave:
			propLevel = PropManager.GetPropInfo(PropType.SoundWaveGun,  0);
			info.level = propLevel.level;
			info.coin = propLevel.price;
			info.bullets = propLevel.time;
			info.atk = propLevel.value;
			break;
		default:
			// Gun types not listed return null, so callers must check the result.
			return null;
		}

		return info;
	}

    public static int GetMaxScoreCount()
    {
        return 5;
    }

    public static int GetMaxScoreToCoin(int score)
    {
        // Integer division with a floor of 100: 5000 gives 50, raised to 100; 25000 gives 250.
        int coin = score / 100;

        if (coin < 100)
        {
            coin = 100;
        }

        return coin;
    }

    public static int GetMaxScondsForHangUp()
    {
        return 18000;
    }

    public static int Now()
    {
        // Whole seconds since a fixed UTC epoch, cast to int; fractional seconds are truncated.
        return (int)(System.DateTime.UtcNow - new System.DateTime(2016, 1, 1, 0, 0, 0, 0)).TotalSeconds;
    }

    public static int GetRevivePrice(int reviveCount)
    {
        // Quadratic with a cap: reviveCount 3 costs 900, 31 costs 96100, and 32 would be 102400,
        // so it is clamped to 99999.
        return Mathf.Clamp(100 * reviveCount * reviveCount, 0, 99999);
    }

    //得到角色基础属性
    public static RoleInfo GetRoleInfo(Common.RoleType roleType, int level)
    {
        // level is zero-based, and the stored level is one higher; life is always 1 here. A role
        // type not handled by the switch returns with only roleType, level and life set.
        RoleInfo info = new RoleInfo();
        info.roleType = roleType;
        info.level = level + 1;
        info.life = 1;

        switch (roleType)
        {
			case Common.RoleType.LSL:
				info.name = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00001");
				info.intro = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00002");
				info.weapon = Common.GunType.BaseGun;
				info.hp = 100 + level * 20;
				info.atk = 50 + level * 10;
				// Skill count grows by one every five levels and caps at 4, first reached at level
				// 15; skillMax flags the cap.
				info.uniqueSkill = 1 + level / 5;
				if(info.uniqueSkill>4)
				{
					info.uniqueSkill = 4;
				}
				info.skillMax = info.uniqueSkill==4;
				info.uniqueSkillAtk = 500 + level * 100;
				info.tap = 300 + level * 100;
				info.price = 200 + 20 * level * level;
				// Jump gives 2 for levels 0-4 and 3 for levels 5-9 (the level >= 6 branch also
				// sets 3). Level 10 and up gives 4, which sets jumpMax.
				info.jump = 2 + level/5;
				if(level >= 6)
				{
					info.jump = 3;
				}
				if(level >= 10)
				{
					info.jump = 4;
				}
				info.jumpMax = info.jump==4;
				info.unlockPrice = 0;
				info.feature = Feature.Jump;
				break;
			case Common.RoleType.MRJH:
				info.name = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00003");
				info.intro = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00004");
				info.weapon = Common.GunType.BaseGun;
				info.hp = 200 + level * 25;
				info.atk = 100 + level * 20;
				info.uniqueSkill = 1 + level / 5;
				if(info.uniqueSkill>4)
				{
					info.uniqueSkill = 4;
				}
				info.skillMax = info.uniqueSkill==4;
				info.uniqueSkillAtk = 600 + level * 100;
				info.tap = 300 + level * 100;
				// The level > 3 branch overrides the division here, so levels 0-3 give 2 and any
				// higher level gives 3, the max.
				info.jump = 2 + level/5;
				if(level > 3)
				{
					info.jump = 3;
				}
				info.jumpMax = info.jump == 3;
				info.price = 500 + 20 * level * level;
				info.unlockPrice = 58888;
				info.feature = Feature.Hp;
				break;
			case Common.RoleType.JYN:
				info.name = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00005");
				info.intro = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00006");
				info.weapon = Common.GunType.BaseGun;
				info.hp = 70 + level * 10;
				info.atk = 150 + level * 25;
				info.uniqueSkill = 1 + level / 5;
				// The cap of 3 is first reached at level 10.
				if(info.uniqueSkill>3)
				{
					info.uniqueSkill = 3;
				}
				info.skillMax = info.uniqueSkill==3;
				info.uniqueSkillAtk = 600 + level * 200;
				info.tap = 300 + level * 100;
				info.price = 500 + 20 * level * level;
				info.jump = 2 + level/5;
				if(level > 3)
				{
					info.jump = 3;
				}
				info.jumpMax = info.jump==3;
				info.unlockPrice = 9888;
				info.feature = Feature.Atk;
				break;
			case Common.RoleType.NLDS:
				info.name = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00007");
				info.intro = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00008");
				info.weapon = Common.GunType.BaseGun;
				info.hp = 100 + level * 20;
				info.atk = 100 + level * 20;
				// Starts at 2 and grows every three levels: level 6 gives 4, and the cap of 6 is
				// reached at level 12.
				info.uniqueSkill = 2 + level / 3;
				if(info.uniqueSkill>6)
				{
					info.uniqueSkill = 6;
				}
				info.skillMax = info.uniqueSkill==6;
				info.uniqueSkillAtk = 1000 + level * 100;
				info.tap = 300 + level * 80;
				info.jump = 2 + level/5;
				if(level > 3)
				{
					info.jump = 3;
				}
				info.jumpMax = info.jump == 3;
				info.price = 300 + 20 * level * level;
				info.unlockPrice = 38888;
				info.feature = Feature.Skill;
				break;
     	}

        return info;
    }
}
