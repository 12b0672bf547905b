/*
 * Maps each PropType to its per-level info list from GameData and keeps prop levels in PlayerPrefs
 * under "prop_" plus the enum's integer value. A prop that has never been saved counts as level 1.
 * GetPropInfo turns a 1-based level into a list entry. PropUpgrade reads the saved level, charges
 * that level's price from gold, and saves the level plus one.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameData;

public static class PropManager
{
    /// <summary>
    /// Passing level 0 means the saved level is used. The result is null for types not in the
    /// switch and for levels outside 1..Count; for example, level 3 returns list[2].
    /// </summary>
    public static PropLevelInfo GetPropInfo(PropType propType, int level = 0)
    {
        if (level == 0) 
            level = GetPropLevel(propType);

        List<PropLevelInfo> list;
        switch (propType)
        {
            case PropType.ImPlusGun:
                list = weaponImpulseInfos;
                break;

            case PropType.IonGun:
                list = weaponIonGunInfos;
                break;

            case PropType.ProjectileGun:
                list = weaponProjectileGunInfos;
                break;

            case PropType.ScatterGun:
                list = weaponScatterGunInfos;
                break;

            case PropType.Magent:
                list = magentLevelInfos;
                break;

            case PropType.GoldX2:
                list = goldx2LevelInfos;
                break;

            case PropType.Invincible:
                list = invincibleLevelInfos;
                break;

            case PropType.Shield:
                list = shieldLevelInfos;
                break;

            case PropType.RecoverLife:
                list = recoverLifeLevelInfos;
                break;

            case PropType.SoundWaveGun:
                list = weaponSoundGunInfo;
                break;

            default:
                Debug.Log("not found levels info at:" + propType);
                return null;
        }

        if (level >= 1 && level <= list.Count)
        {
            return list[level - 1];
        }

        return null;
    }

    public static int GetPropLevel(PropType propType)
    {
        // Falls back to 1 when no level has been saved, so a new prop starts at the first list
        // entry.
        return PlayerPrefs.GetInt("prop_" + (int)propType, 1);
    }

    public static void SetPropLevel(PropType propType, int level)
    {
        PlayerPrefs.SetInt("prop_" + (int)propType, level);
    }

    /// <summary>
    /// The price comes from the current level's entry, so upgrading from level 2 costs the price of
    /// list[1]. When gold is short, nothing changes and nothing is reported.
    /// </summary>
    public static void PropUpgrade(PropType propType)
    {
        int level = GetPropLevel(propType);
        PropLevelInfo propInfo = GetPropInfo(propType, level);
        int price = propInfo.price;

        // An exact match is accepted and leaves gold at 0.
        if(UserManager.instance.gold >= price)
        {
            level += 1;
            UserManager.instance.gold -= price;
            SetPropLevel(propType, level);
        }
    }

}
