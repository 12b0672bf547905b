/*
 * Loads level configuration from JSON text assets in Resources/Data when the singleton is first
 * built. The constructor runs _Init, which fills levelMonsterConfig from "Configs_LevelMonsters"
 * and then fills npc_resourse and monsterDatas from "Level". The _isInit flag stops a second load.
 * The tables are filled with Dictionary.Add, so a duplicate key throws.
 */
using ClassSingleton;
using System.Collections.Generic;
using UnityEngine;


public class DataManager : CSingletn<DataManager>
{

    private bool _isInit;
    public JSONObject levelDataConfig;

    public Dictionary<int, List<string>> levelMonsterConfig = new Dictionary<int, List<string>>();
    public Dictionary<string, string> npc_resourse = new Dictionary<string, string>();

    public Dictionary<int, MonsterData> monsterDatas = new Dictionary<int, MonsterData>();

    private DataManager()
    {
        _Init();
    }

    private void _Init()
    {
        if (!_isInit)
        {
            LoadLevelMonsterInfo();
            LoadLevelConfig();

            //加载数据
            Resources.Load("GameData");

            _isInit = true;
        }
    }

    /// <summary>
    /// Returns the file's text, or an empty string when the asset is missing. Callers check Length
    /// &gt; 0, so a missing file leaves their tables empty.
    /// </summary>
    private string _LoadFile(string fileName)
    {
        TextAsset textAsset = null;
        string sResult = string.Empty;

        try
        {
            textAsset = Resources.Load("Data/" + fileName) as TextAsset;
        }
        catch (System.Exception ex)
        {
            Debug.Log("Can not find " + fileName);
            return sResult;
        }

        if (textAsset == null)
        {
            Debug.Log("Can not find " + fileName);
            return sResult;
        }

        sResult = textAsset.ToString();
        return sResult;
    }

    /// <summary>
    /// Each entry carries an integer "id" and a colon-separated "monsters" string. For example, id
    /// 3 with "a:b:c" gives levelMonsterConfig[3] = ["a","b","c"].
    /// </summary>
    public void LoadLevelMonsterInfo()
    {
        string sData = _LoadFile("Configs_LevelMonsters");
        if (sData.Length > 0)
        {
            JSONObject levelMonsterJson = new JSONObject(sData);
            for (int i = 0; i < levelMonsterJson.list.Count; i++)
            {
                JSONObject monsterJson = levelMonsterJson.list[i];
                List<string> monsters = new List<string>();
                string monstersRaw = monsterJson["monsters"].str;
                string[] monstersSplit = monstersRaw.Split(':');
                for (int j = 0, len = monstersSplit.Length; j < len; j++)
                {
                    monsters.Add(monstersSplit[j]);
                }
                levelMonsterConfig.Add((int)monsterJson["id"].i, monsters);
            }
        }
    }

    /// <summary>
    /// The "Level" JSON holds a "dict" object that maps keys to entries with a "res" string. It
    /// also holds a "level" array of entries with parallel "monsters" and "times" arrays.
    /// </summary>
    public void LoadLevelConfig()
    {
        string sData = _LoadFile("Level");
        if (sData.Length > 0)
        {
            levelDataConfig = new JSONObject(sData);
            for (int i = 0; i < levelDataConfig["dict"].Count; i++)
            {
                string key = levelDataConfig["dict"].keys[i].ToString();
                npc_resourse.Add(key, levelDataConfig["dict"][key]["res"].str);
            }

            // Each level becomes a MonsterData keyed by its array position (0, 1, 2 and so on),
            // not by an id.
            for (int i = 0; i < levelDataConfig["level"].Count; i++)
            {
                MonsterData monsterData = new MonsterData();
                List<string> monsters = new List<string>();
                List<float> times = new List<float>();
                for (int j = 0, len = levelDataConfig["level"][i]["monsters"].Count; j < len; j++)
                {
                    string monsterId = levelDataConfig["level"][i]["monsters"][j].str;
                    // A null time entry is stored as 0, so times stays the same length as
                    // monsters.
                    bool is_null = levelDataConfig["level"][i]["times"][j] == null;
                    float time_s = !is_null ? levelDataConfig["level"][i]["times"][j].n : 0f;
                    monsters.Add(monsterId);
                    times.Add(time_s);
                }
                monsterData.monsters = monsters;
                monsterData.times = times;
                monsterDatas.Add(i, monsterData);
            }
        }


    }

}

/// <summary>
/// Parallel lists in which times[k] belongs to monsters[k].
/// </summary>
public class MonsterData
{
    public List<string> monsters;
    public List<float> times;
}
