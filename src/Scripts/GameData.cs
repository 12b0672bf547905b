/*
 * Designer-editable asset holding one tab-separated level table per weapon or prop. When Unity
 * enables the asset, OnEnable parses every text field into a static list. Gameplay code then reads
 * levels through the static fields without a reference to the asset, and each load overwrites
 * them.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu]
public class GameData : ScriptableObject
{
    /// <summary>
    /// One row of a table: level number, effect value, duration and purchase price.
    /// </summary>
    [System.Serializable]
    public class PropLevelInfo
    {
        public int level;
        public int value; //数值倍数% 或者绝对值
        /// <summary>
        /// Parsed with int.Parse, so the time column must be a whole number even though it is
        /// stored as a float.
        /// </summary>
        public float time;
        public int price;

    }

    [TextArea]
    [SerializeField]
    private string weaponImpulseGunData;
    /// <summary>
    /// Empty until the asset's OnEnable replaces it with the parsed table.
    /// </summary>
    public static List<PropLevelInfo> weaponImpulseInfos = new List<PropLevelInfo>();

    [TextArea]
    [SerializeField]
    private string weaponIonGunData;
    public static List<PropLevelInfo> weaponIonGunInfos = new List<PropLevelInfo>();

    [TextArea]
    [SerializeField]
    private string weaponProjectileGunData;
    public static List<PropLevelInfo> weaponProjectileGunInfos = new List<PropLevelInfo>();

    [TextArea]
    [SerializeField]
    private string weaponScatterGunData;
    public static List<PropLevelInfo> weaponScatterGunInfos = new List<PropLevelInfo>();


    [TextArea]
    [SerializeField]
    private string invincibleData;
    public static List<PropLevelInfo> invincibleLevelInfos = new List<PropLevelInfo>();

    [TextArea]
    [SerializeField]
    private string magentData;
    public static List<PropLevelInfo> magentLevelInfos = new List<PropLevelInfo>();

    [TextArea]
    [SerializeField]
    private string goldx2Data;
    public static List<PropLevelInfo> goldx2LevelInfos = new List<PropLevelInfo>();

    [TextArea]
    [SerializeField]
    private string recoverLifeData;
    public static List<PropLevelInfo> recoverLifeLevelInfos = new List<PropLevelInfo>();

    [TextArea]
    [SerializeField]
    private string shieldData;
    public static List<PropLevelInfo> shieldLevelInfos = new List<PropLevelInfo>();
    [TextArea]
    [SerializeField]
    private string weaponPhotosphereGunData;
    public static List<PropLevelInfo> weaponPhotosphereGunInfo = new List<PropLevelInfo>();
    [TextArea]
    [SerializeField]
    private string weaponSoundWaveGunData;
    public static List<PropLevelInfo> weaponSoundGunInfo = new List<PropLevelInfo>();

    List<PropLevelInfo> ParseData(string data)
    {
        // Trimming drops a trailing newline that would otherwise yield an empty last row; a null
        // field throws here, and an empty one fails in int.Parse.
        data = data.Trim();
        var list = new List<PropLevelInfo>();
        var lines = data.Split('\n');
        foreach (var l in lines)
        {
            // Each row needs at least four tab-separated integer columns, for example
            // 1\t20\t5\t100 becomes level 1, value 20, time 5, price 100; fewer columns throw
            // IndexOutOfRangeException, and int.Parse tolerates a trailing carriage return.
            var d = l.Split('\t');
            var info = new PropLevelInfo
            {
                level = int.Parse(d[0]),
                value = int.Parse(d[1]),
                time = int.Parse(d[2]),
                price = int.Parse(d[3])
            };
            list.Add(info);
        }
        return list;
    }

    protected void OnEnable()
    {
        weaponImpulseInfos = ParseData(weaponImpulseGunData);
        weaponIonGunInfos = ParseData(weaponIonGunData);
        weaponProjectileGunInfos = ParseData(weaponProjectileGunData);
        weaponScatterGunInfos = ParseData(weaponScatterGunData);
        invincibleLevelInfos = ParseData(invincibleData);
        magentLevelInfos = ParseData(magentData);
        goldx2LevelInfos = ParseData(goldx2Data);
        recoverLifeLevelInfos = ParseData(recoverLifeData);
        shieldLevelInfos = ParseData(shieldData);
        weaponPhotosphereGunInfo = ParseData(weaponPhotosphereGunData);
        weaponSoundGunInfo = ParseData(weaponSoundWaveGunData);
    }
}
