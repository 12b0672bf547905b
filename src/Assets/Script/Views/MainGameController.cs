/*
 * Runs one session of the endless mode: score and diamonds live here, while speed, difficulty and
 * boss counters live on the shared GameManager. The constructor registers the instance as
 * GameManager.controller, and other scripts reach the road, player and views through it.
 * CreateNewBackGroundScene has to run before GameUpdate, because GameUpdate moves the background
 * chosen there every frame. BossAppear and BossDead bracket each boss and raise difficulty, and
 * ShowResult or SceneExit end the run by clearing IsGameOn.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无尽模式的游戏逻辑：道路与背景移动、得分、钻石、Boss出现与死亡、复活与结算
/// </summary>
public class MainGameController
{
    public Transform road;
    public RoleController runPlayer;
    public Monster currentMonster;

    private MainGame _mainGame;
    private GameManager _manager;
    private float _score;
    private int _diamond;
    private GameObject _backGroundScene;

    public MainGameController(MainGame mainGame)
    {
        _mainGame = mainGame;
        _manager = MonoSingleton<GameManager>.Instance();
        _manager.controller = this;
        _manager.RefreshLayer();
        road = mainGame.road;
        runPlayer = mainGame.runPlayer;
        _manager.gameCurrnetSpeed = _manager.gameStartSpeed;
        _manager.bossCircleIndex = 1;
        _manager.InvincibleSpeedCoeficent = 0;
        GoldIcon.goldRadio = 1;
        Time.timeScale = _manager.gameTimeScale;
        if (_manager.isFromMap)
        {
            //地图关卡从第1级开始，击杀与最高连踩清零（无尽模式由MainUI与MonsterCreator重置）
            _manager.gameHardDegree = 1;
            _manager.killMonsterCount = 0;
            _manager.maxComboCount = 0;
        }
        //开场动画结束前按钮不可用
        SetMainBtnEnabe(false);
    }

    public MainGame GetMainGame()
    {
        return _mainGame;
    }

    /// <summary>
    /// 新的背景场景：按startBgIndex轮换
    /// </summary>
    public void CreateNewBackGroundScene(bool isAward)
    {
        GameObject[] roads = _mainGame.roads;
        for (int i = 0; i < roads.Length; i++)
        {
            // Exactly one road stays active, chosen by startBgIndex modulo the count: with 3 roads
            // and startBgIndex 4, road 1 is shown and the index moves on to 5.
            roads[i].SetActive(i == _manager.startBgIndex % roads.Length);
        }
        _backGroundScene = roads[_manager.startBgIndex % roads.Length];
        _backGroundScene.transform.localPosition = Vector3.zero;
        _manager.currentScreenCount = 0;
        _manager.startBgIndex++;
    }

    /// <summary>
    /// 游戏进行中：道路与背景随游戏速度向左移动，分数随时间增长
    /// </summary>
    public void GameUpdate(float dt)
    {
        // Distance is moveSpeed.x times current speed, speed coefficient and dt, so 2 × 1.5 × 1 ×
        // 0.02 s moves road and background 0.06 left together.
        Vector3 move = new Vector3(_mainGame.moveSpeed.x * _manager.gameCurrnetSpeed * _manager.GetSpeedCoeficent * dt, 0, 0);
        road.localPosition -= move;
        _backGroundScene.transform.localPosition -= move;
        if (_mainGame.NeedResetMap(_backGroundScene.transform.position))
        {
            //背景走完一屏，回到起点
            _backGroundScene.transform.localPosition = Vector3.zero;
            _manager.currentScreenCount++;
        }
        // The per-second rate grows linearly with difficulty: secondScordAdd 10, scoreDegree 0.5
        // and difficulty 3 give 10 × (1 + 2 × 0.5) = 20 points a second. The float keeps
        // fractions, and the label shows the truncated integer.
        _score += _manager.secondScordAdd * (1 + (_manager.gameHardDegree - 1) * _manager.scoreDegree) * dt;
        _mainGame.gainScore.text = ((int)_score).ToString();
    }

    /// <summary>
    /// 加分（金币、道具），双倍金币时翻倍
    /// </summary>
    public void AddScore(float score)
    {
        // goldRadio is set to 1 for each run by the constructor.
        _score += score * GoldIcon.goldRadio;
        _mainGame.gainScore.text = ((int)_score).ToString();
    }

    public void AddDiamond(int num)
    {
        _diamond += num;
        _mainGame.gainDiamond.text = _diamond.ToString();
    }

    public Image GetBossHeadIcon()
    {
        return _mainGame.bossHead;
    }

    /// <summary>
    /// Boss出现：按难度轮换MainGame.bosses，放在出生位置
    /// </summary>
    public Monster BossAppear()
    {
        // Difficulty picks the prefab cyclically: difficulty 1 uses bosses[0], and with 3 prefabs
        // difficulty 5 uses bosses[1].
        GameObject prefab = _mainGame.bosses[(_manager.gameHardDegree - 1) % _mainGame.bosses.Length];
        GameObject boss = Object.Instantiate(prefab);
        boss.transform.SetParent(road, false);
        //出生位置：GameManager.bossBornPos轮换，没有时为预制体的位置
        boss.transform.position = _manager.bossBornPos != null && _manager.bossBornPos.Count > 0
            ? _manager.bossBornPos[(_manager.bossCircleIndex - 1) % _manager.bossBornPos.Count].transform.position
            : prefab.transform.position;
        currentMonster = boss.GetComponentInChildren<Monster>();
        currentMonster._controller = this;
        currentMonster.InitBoss();
        _mainGame.RefreshBossInfo(true);
        return currentMonster;
    }

    /// <summary>
    /// Boss死亡：难度提升，MonsterCreator随后开始下一波
    /// </summary>
    public void BossDead(Vector3 position)
    {
        currentMonster = null;
        // Both counters advance together, so the next boss uses the next prefab and the next spawn
        // point.
        _manager.gameHardDegree++;
        _manager.bossCircleIndex++;
        _mainGame.currentLevel.text = _manager.gameHardDegree.ToString();
        _mainGame.RefreshBossInfo(false);
    }

    /// <summary>
    /// 倒计时结束、开场动画结束：游戏开始或继续
    /// </summary>
    public void GameStartOrContinue()
    {
        _manager.IsGameOn = true;
        SetMainBtnEnabe(true);
    }

    public void SetMainBtnEnabe(bool enable)
    {
        _mainGame.buttonEnable = enable;
        _mainGame.gunBtn.interactable = enable;
        _mainGame.invincibleBtn.interactable = enable;
        // Turning the buttons on also refreshes the invincible state through
        // MainGame.InvincibleState.
        if (enable)
        {
            _mainGame.InvincibleState();
        }
    }

    public void BackGroundChange(bool isAward)
    {
        _mainGame.BackGroundChange(isAward);
    }

    /// <summary>
    /// 结算界面上使用复活：在原难度继续
    /// </summary>
    public void DoResurgence(int hardDegree)
    {
        _manager.gameHardDegree = hardDegree;
        runPlayer.RoleRebirth();
        _mainGame.GameGoOn();
    }

    /// <summary>
    /// 结算：显示得分、钻石、击杀、难度、最高连踩，得分进入最高分与排行榜
    /// </summary>
    public void ShowResult()
    {
        // IsGameOn goes false first, so BossSkillController and BGControl stop acting. The score
        // is truncated to an integer for display, high score and leaderboard.
        _manager.IsGameOn = false;
        ResultUI result = _mainGame.GetComponentInChildren<ResultUI>(true);
        result.RefreshResultContent((int)_score, _diamond, false, this, _manager.killMonsterCount, _manager.maxComboCount, _manager.gameHardDegree);
        UserManager.instance.TryInsertHighScore((int)_score);
        GPGManager.SaveScore((int)_score);
    }

    /// <summary>
    /// 离开游戏：保存到达的难度（主界面的继续游戏）
    /// </summary>
    public void SceneExit()
    {
        _manager.IsGameOn = false;
        _manager.SaveGameHardDegree();
    }
}
