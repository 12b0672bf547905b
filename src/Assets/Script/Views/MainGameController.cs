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
        road = mainGame.road;
        runPlayer = mainGame.runPlayer;
        _manager.gameCurrnetSpeed = _manager.gameStartSpeed;
    }

    public MainGame GetMainGame()
    {
        return _mainGame;
    }

    /// <summary>
    /// 新的背景场景：按startBgIndex选择，放在道路前方
    /// </summary>
    public void CreateNewBackGroundScene(bool isAward)
    {
        if (_mainGame.roads == null || _mainGame.roads.Length == 0)
        {
            return;
        }
        for (int i = 0; i < _mainGame.roads.Length; i++)
        {
            _mainGame.roads[i].SetActive(i == _manager.startBgIndex % _mainGame.roads.Length);
        }
        _backGroundScene = _mainGame.roads[_manager.startBgIndex % _mainGame.roads.Length];
        _backGroundScene.transform.localPosition = Vector3.zero;
        _manager.currentScreenCount = 0;
        _manager.startBgIndex++;
    }

    /// <summary>
    /// 游戏进行中：背景随游戏速度移动，分数随时间增长
    /// </summary>
    public void GameUpdate(float dt)
    {
        _manager.gameCurrnetSpeed = Mathf.Min(_manager.gameMaxSpeed, _manager.gameCurrnetSpeed + _manager.levelAddParameter1 * dt);
        float speed = _manager.gameCurrnetSpeed * _manager.GetSpeedCoeficent;
        if (_backGroundScene != null)
        {
            _backGroundScene.transform.localPosition -= Vector3.Scale(_mainGame.moveSpeed, new Vector3(speed, 0, 0)) * dt;
            if (_mainGame.NeedResetMap(_backGroundScene.transform.position))
            {
                _backGroundScene.transform.localPosition = Vector3.zero;
                _manager.currentScreenCount++;
            }
        }
        AddScore(_manager.secondScordAdd * _manager.scoreDegree * dt);
    }

    public void AddScore(float score)
    {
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
    /// Boss出现：从MainGame.bosses中按难度选择，放在出生点
    /// </summary>
    public Monster BossAppear()
    {
        GameObject prefab = _mainGame.bosses[(_manager.gameHardDegree - 1) % _mainGame.bosses.Length];
        GameObject boss = Object.Instantiate(prefab);
        boss.transform.SetParent(road, false);
        if (_manager.bossBornPos != null && _manager.bossBornPos.Count > 0)
        {
            boss.transform.position = _manager.bossBornPos[(_manager.bossCircleIndex - 1) % _manager.bossBornPos.Count].transform.position;
        }
        currentMonster = boss.GetComponentInChildren<Monster>();
        currentMonster._controller = this;
        currentMonster.InitBoss();
        _mainGame.RefreshBossInfo(true);
        return currentMonster;
    }

    /// <summary>
    /// Boss死亡：难度提升，下一波开始
    /// </summary>
    public void BossDead(Vector3 position)
    {
        currentMonster = null;
        _manager.gameHardDegree++;
        _manager.bossCircleIndex++;
        _manager.gameCurrnetSpeed = Mathf.Min(_manager.gameMaxSpeed, _manager.gameCurrnetSpeed + _manager.levelAddParameter2);
        _mainGame.currentLevel.text = _manager.gameHardDegree.ToString();
        _mainGame.RefreshBossInfo(false);
    }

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
    }

    public void BackGroundChange(bool isAward)
    {
        _mainGame.BackGroundChange(isAward);
    }

    /// <summary>
    /// 复活后在原难度继续游戏
    /// </summary>
    public void DoResurgence(int hardDegree)
    {
        _manager.gameHardDegree = hardDegree;
        runPlayer.RoleRebirth();
        _mainGame.GameGoOn();
    }

    /// <summary>
    /// 结算：得分进入排行榜
    /// </summary>
    public void ShowResult()
    {
        _manager.IsGameOn = false;
        ResultUI result = _mainGame.GetComponentInChildren<ResultUI>(true);
        result.RefreshResultContent((int)_score, _diamond, false, this, _manager.killMonsterCount, _manager.maxComboCount, _manager.gameHardDegree);
        UserManager.instance.TryInsertHighScore((int)_score);
        GPGManager.SaveScore((int)_score);
    }

    public void SceneExit()
    {
        _manager.IsGameOn = false;
        _manager.SaveGameHardDegree();
    }
}
