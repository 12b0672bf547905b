/*
 * Holds game-wide state and helpers: tuning values, per-run counters, language choice, localized
 * sprites, effect spawning and a stamina (Strength) refill timer. Awake forces DataManager to load
 * its configuration, caches the language and image controllers and preloads four effect prefabs
 * from Resources. Update ticks once per real-time second and calls RefreshStrength. That grants
 * one Strength point whenever the saved recovery time is at least strengthTime old. SceneChange
 * routes through a "LoadScene" scene, and the target is kept in nextScene.
 */
using System;
using System.Collections.Generic;
using ClassSingleton;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoSingleton<GameManager>
{
    [HideInInspector] public Transform EffectLayer;
    public bool IsGameOn = false;
    public int hardDegreeLevelUp = 3; // 难度星级提升

    public float gameEffectDistance; // 游戏效果距离
    public float levelAddParameter1;
    public float levelAddParameter2;
    public int totalLevelNum;
    public float scoreDegree = 0.2f;
    public int baseLifeNum = 1;

    public float aiAttackCoefficient = 0.1f;
    public float roleAvoidenceTime = 20;


    public int bossDropCount = 5;
    public int gameHardDegree = 1;
    public int startBgIndex = 1;
    public float secondScordAdd = 10;
    public float gameStartSpeed = 0.1f;
    public float gameMaxSpeed = 3f;
    public int bossCircleIndex = 1;
    public float gameCurrnetSpeed = 1;
    public int levelMonsterCount = 20;
    public int GameBgCount = 1;

    [HideInInspector]
    public float gameSpeedEffect = 1;

    public FireModel fileModel = FireModel.TouchFire;

    /// <summary>
    /// 双排的最小队伍
    /// </summary>
    public int gameCompleteIndex = 2;
    public float gameTimeScale = 3;
    public List<GameObject> bossBornPos;
    public MainGameController controller = null;
    public float invincibleTime = 2.8f;
    public float BgDefaultSpeedCoeficent = 1;
    public int currentScreenCount = 0; //当前关卡多少屏
    public int bossLeftScreenCount; //当前剩余多少屏,才出现boss
    [HideInInspector] public GameObject effectText = null;
    public GameObject effectCatchProps = null;
    public GameObject effectPropBroken = null;
    public GameObject effectGoldEffect = null;
    public uint resurgenceCount = 3;

    /// <summary>
    /// 下一次场景
    /// </summary>
    [HideInInspector] public Common.SceneType nextScene;
    [HideInInspector] public string nextSceneInMap;

    [HideInInspector] public int isBossLevel;

    [HideInInspector] public int killMonsterCount = 0;
    /// <summary>
    /// 一共 多少只怪被踩了
    /// </summary>
    [HideInInspector] public int treadMonsterCount = 0;

    /// <summary>
    /// 最高连踩
    /// </summary>
    [HideInInspector] public int maxComboCount = 0;

    public Common.RoleType roleType;

    [HideInInspector] public bool isFromMap = false;

    [HideInInspector] public int levelIndex = 0;


    /// <summary>
    /// Counts unscaled seconds, so the stamina check keeps running when Time.timeScale is changed
    /// or set to 0.
    /// </summary>
    float refreshStrengthTime;

    public bool isInGaming;

    private LanguageController languageCtrl;
    private ImageController imageCtrl;

    public LanguageID curLanguageID;
    [HideInInspector] public float InvincibleSpeedCoeficent = 0;

    /// <summary>
    /// Reads PlayerPrefs "LanguageID" on every access. With nothing saved (-1), any Chinese system
    /// language gives 0 and every other language gives 1. That fallback is not saved, so it is
    /// worked out again on each read until the setter stores a value.
    /// </summary>
    public LanguageID CurLanguageID
    {
        get
        {
            int IDIndex = PlayerPrefs.GetInt("LanguageID", -1);

            if (IDIndex == -1)
            {
                var SystemLanguage = Application.systemLanguage;
                switch (SystemLanguage)
                {
                    case SystemLanguage.ChineseSimplified:
                    case SystemLanguage.ChineseTraditional:
                    case SystemLanguage.Chinese:
                        IDIndex = 0;
                        break;
                    case SystemLanguage.English:
                        IDIndex = 1;
                        break;
                    default:
                        IDIndex = 1;
                        break;
                }
            }

            return (LanguageID)IDIndex;
        }
        set
        {
            int IDIndex = (int)value;
            PlayerPrefs.SetInt("LanguageID", IDIndex);
        }
    }

		private bool isIphoneXDevice = false;
		public bool IsIphoneXDevice()
		{
				return isIphoneXDevice;
		}



    public float GetRandomNum(float max = 100)
    {
        // The float overload of Random.Range includes both ends of the range.
        return UnityEngine.Random.Range(0f, max);
    }

    public float GetRandomNum(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// The target is stored before the load. This object is kept across loads, so the value
    /// survives into "LoadScene".
    /// </summary>
    public void SceneChange(Common.SceneType scene)
    {
        nextScene = scene;

        SceneManager.LoadScene("LoadScene");
    }


    void Awake()
    {


        //加载所有数据
        ClassSingleton.CSingletn<DataManager>.Instance();

        languageCtrl = LanguageController.Instance;
        imageCtrl = ImageController.Instance;

        DontDestroyOnLoad(gameObject);

        // Preloads the prefabs once so ProduceEntity only has to instantiate them.
        effectText = Resources.Load("Prefabs/UI/Text") as GameObject;
        effectGoldEffect = Resources.Load("Prefabs/Effect/EF_Bepicked2") as GameObject;
        effectCatchProps = Resources.Load("Prefabs/Effect/EF_Bepicked1") as GameObject;
        effectPropBroken = Resources.Load("Prefabs/Effect/BombEffect") as GameObject;
				string model = SystemInfo.deviceModel;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Each time the app regains focus, UserManager's InitStrength is called.
        if (hasFocus == true)
        {
            UserManager.instance.InitStrength();
        }
    }


    void Update()
    {
        // The leftover time is carried forward, so the average stays one tick per second. For
        // example, with 0.4 s frames the timer goes 0.4, 0.8, 1.2, then the next frame subtracts 1
        // to leave 0.2 and refreshes.
        if (refreshStrengthTime < 1)
        {
            refreshStrengthTime += Time.unscaledDeltaTime;
        }
        else
        {
            refreshStrengthTime -= 1;
            RefreshStrength();
        }
    }

    public string GetMutiLanguage(string index)
    {
        return languageCtrl.GetMutiLanguage(index, CurLanguageID);
    }

    /// <summary>
    /// Sets the localized sprite and, when reset is true, resizes the image to the sprite's native
    /// size. It then looks for "&lt;index&gt;_Down" and "&lt;index&gt;_Gray" variants. If the image
    /// also has a Button, it uses them as the pressed and disabled sprites.
    /// </summary>
    public void SetImageSprite(Image img, string index, bool reset = true)
    {
        img.sprite = imageCtrl.GetSpriteResource(CurLanguageID, index); if (reset) img.SetNativeSize();

        Sprite PressSprite = imageCtrl.GetSpriteResource(CurLanguageID, index + "_Down");
        Sprite DisableSprite = imageCtrl.GetSpriteResource(CurLanguageID, index + "_Gray");

        Button btn = img.GetComponent<Button>();
        if (btn)
        {
            if (PressSprite || DisableSprite)
            {
                SpriteState spriteStates = new SpriteState();
                // Starts from the button's current states, so a missing variant keeps its existing
                // sprite.
                spriteStates = btn.spriteState;

                if (PressSprite) spriteStates.pressedSprite = PressSprite;
                if (DisableSprite) spriteStates.disabledSprite = DisableSprite;
                btn.spriteState = spriteStates;
            }
        }
    }

    private void RefreshStrength()
    {
        // Adds at most one point per call and never raises Strength above strengthMax. The
        // recovery timestamp still advances when Strength is already full, because the check runs
        // first.
        if (CheckStrengthRecover() == true)
        {
            if (UserManager.instance.Strength < UserManager.instance.strengthMax)
            {
                UserManager.instance.Strength += 1;
            }
        }
    }

    /// <summary>
    /// A missing or unparsable "StrengthRecoverTime" counts as 0. When a point is due, the stored
    /// time moves forward by exactly strengthTime rather than to now, so a long absence is paid
    /// back one point per tick. For example, with strengthTime 300, last 1000 and now 1700: it
    /// stores 1300 and returns true, then 1600 and true, then returns false.
    /// </summary>
    private bool CheckStrengthRecover()
    {
        double timeNow = UserManager.instance.GetTotleSeconds();
        double lastRecoverTime;
        double.TryParse(PlayerPrefs.GetString("StrengthRecoverTime"), out lastRecoverTime);
        if (timeNow - lastRecoverTime >= UserManager.instance.strengthTime)
        {
            PlayerPrefs.SetString("StrengthRecoverTime", (lastRecoverTime + UserManager.instance.strengthTime).ToString());
            return true;
        }
        return false;
    }


    ///  =================================== Game =======================================

    public void ResetGameSpeed()
    {
    }



    public void RefreshLayer()
    {
        // Must be called once a loaded scene holds an active object named "EffectLayer"; otherwise
        // reading .transform on the null result throws.
        EffectLayer = GameObject.Find("EffectLayer").transform;

    }

    /// <summary>
    /// Each call creates a new copy of the matching preloaded prefab. Any other entity type returns
    /// null.
    /// </summary>
    public GameObject ProduceEntity(Common.EntityType type)
    {
        GameObject entity = null;
        switch (type)
        {
            case Common.EntityType.EffectText:
                entity = GameObject.Instantiate(effectText);
                break;

            case Common.EntityType.CatchProps:
                entity = GameObject.Instantiate(effectCatchProps);
                break;
            case Common.EntityType.PropBroken:
                entity = GameObject.Instantiate(effectPropBroken);
                break;
            case Common.EntityType.Gold:
                entity = GameObject.Instantiate(effectGoldEffect);
                break;
        }
        return entity;
    }


    public float GetSpeedCoeficent
    {
        get
        {
            // Adds the invincibility bonus to the default background speed coefficient.
            return InvincibleSpeedCoeficent + BgDefaultSpeedCoeficent;
        }
    }


    void OnApplicationQuit()
    {
        SaveGameHardDegree();
    }

    public void SaveGameHardDegree()
    {
        // Saves only during a run and only when the current value beats the stored best, which
        // reads as 0 when none is saved.
        if (gameHardDegree > PlayerPrefs.GetInt("MaxHardDegree") && isInGaming == true)
        {
            PlayerPrefs.SetInt("MaxHardDegree", gameHardDegree);
        }
    }

}
