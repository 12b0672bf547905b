/*
 * Spawns monsters on a timer from the JSON level config, choosing the wave that matches the game's
 * difficulty, then hands over to a boss once a wave's worth of spawns has gone out. Start must run
 * first, because it caches the GameManager that every other method reads. Update counts down
 * timeLapses and calls CreateMonster while no boss is up. When the wave count is reached,
 * CreateMonster sets bossCreateFinish, and Update waits half a second before calling CreateBoss.
 * When the boss is destroyed, MonsterDoDestory reloads the wave. Kills of ordinary monsters feed
 * the prop drops and the periodic asset cleanup.
 */
using System;
using UnityEngine;

public class MonsterCreator : MonoBehaviour
{
	[Header("场上没有怪物的小怪创建时间")]
	public float noMonsterCreateTime = 1f;
	[Header("场上有怪物时小怪创建时间")]
	public float hasMonsterCreateTime = 3f;
	[Header("最小小怪创建时间")]
	public float minHasMonsterCreateTime = 1.5f;
	[Header("关卡小怪数量")]
	public int levelMonsterCount = 20;
	public bool enabelCreatorMonstor;
	public Transform monsterBornPos;
	[HideInInspector]
	private int _currentLevel;
	[HideInInspector]
	public int curMonsterCount;
	[HideInInspector]
	public int totalMonsterCount;
	[HideInInspector]
	public int monsterIndex;
	private Transform _road;
	private float timeLapses;
	private GameManager _manager;
	private JSONObject levelConfigData;
	private int levelCount;
	private JSONObject monsterWavesInfo;
	public bool isBossAppear;
	private int currentMonsterCount;
	public Animator unlockRole;
	/// <summary>
	/// Set once in Start. While true, wave entries containing the tutorial marker string are
	/// spawned rather than skipped.
	/// </summary>
	private bool isLSL;
	private int getGunMonsterCount;
	public GameObject[] goodProps;
	public RoleController controller;
	private bool bossCreateFinish;
	private float delayTime = 0.5f;
	private bool isGameComplete;
	public Animator monsterCache;
	/// <summary>
	/// Starts at zero, so the first monster spawns on the first frame the game is on.
	/// </summary>
	private int deadMonsterCount;

	private void Start()
	{
		this._manager = MonoSingleton<GameManager>.Instance();
		this._road = this._manager.controller.road;
		this._manager.killMonsterCount = 0;
		this._manager.maxComboCount = 0;
		this._manager.treadMonsterCount = 0;
		this.isLSL = this._manager.roleType.Equals(Common.RoleType.LSL);
		this.ResetCurrentHard();
		this.controller = this._manager.controller.runPlayer;
	}

	private void Update()
	{
		if (!this._manager.IsGameOn)
		{
			return;
		}
		if (!this.isBossAppear && this.enabelCreatorMonstor)
		{
			this.timeLapses -= Time.deltaTime;
			if (this.timeLapses <= 0f)
			{
				this.CreateMonster();
			}
		}
		if (this.bossCreateFinish)
		{
			this.delayTime -= Time.deltaTime;
			if (this.delayTime < 0f)
			{
				this.CreateBoss();
				this.bossCreateFinish = false;
				this.delayTime = 0.5f;
			}
		}
	}

	public void ResetCurrentHard()
	{
		this._currentLevel = this._manager.gameHardDegree;
		this.levelConfigData = ClassSingleton.CSingletn<DataManager>.Instance().levelDataConfig;
		this.levelCount = this.levelConfigData["level"].Count;
		int levelIndex = this._manager.gameHardDegree - 1;
		// Before gameCompleteIndex is passed, levels wrap over the whole config. After it, they
		// cycle only through the tail of the config. For example, with 10 levels,
		// gameCompleteIndex 6 and gameHardDegree 13: levelIndex is 12 and the result is 6 + (12 -
		// 6) % 4 = 8.
		int configLevelIndex = levelIndex % this.levelCount;
		if (!this.isGameComplete && levelIndex > this._manager.gameCompleteIndex)
		{
			this.isGameComplete = true;
		}
		if (this.isGameComplete)
		{
			configLevelIndex = this._manager.gameCompleteIndex + (levelIndex - this._manager.gameCompleteIndex) % (this.levelCount - this._manager.gameCompleteIndex);
		}
		this.monsterWavesInfo = this.levelConfigData["level"][configLevelIndex];
		this.monsterIndex = 0;
		this.levelMonsterCount = this.monsterWavesInfo["monsters"].Count;
		this.currentMonsterCount = 0;
		BaseEntity.entityStaticId = 0;
	}

	public void CreateMonster()
	{
		GameObject monster = null;
		string monsterName = this.monsterWavesInfo["monsters"][this.monsterIndex % this.monsterWavesInfo["monsters"].Count].str;
		// This counts tutorial entries even when they are skipped, so they still count toward the
		// boss trigger below.
		this.currentMonsterCount++;
		// When an entry is skipped, timeLapses is left unchanged and still at or below zero, so
		// the next entry spawns on the next frame.
		if (this.isLSL || !monsterName.Contains("教学"))
		{
			if (monsterName.Contains("rand"))
			{
				monsterName = this.monsterWavesInfo[monsterName][UnityEngine.Random.Range(0, this.monsterWavesInfo[monsterName].Count)].str;
			}
			string resPath = this.levelConfigData["dict"][monsterName]["res"].str;
			GameObject prefab = Resources.Load(resPath) as GameObject;
			monster = UnityEngine.Object.Instantiate<GameObject>(prefab);
			BaseEntity entity = monster.GetComponent<BaseEntity>();
			if (entity != null)
			{
				entity.monstorCreator = this;
				entity.InitData();
			}
			// For example, with 20 entries the 20th call arms the boss, and Update then spawns it
			// after the delay.
			if (!this.isBossAppear && this.currentMonsterCount % this.levelMonsterCount == 0)
			{
				this.bossCreateFinish = true;
				this.isBossAppear = true;
			}
			else
			{
				// The delay before the next spawn comes from the "times" array at the same index
				// as the monster entry.
				this.timeLapses = this.monsterWavesInfo["times"][this.monsterIndex % this.monsterWavesInfo["monsters"].Count].n;
			}
		}
		if (monster != null)
		{
			// Passing false keeps the prefab's local pose relative to the road. Only the world x
			// is then moved to the spawn point.
			monster.transform.SetParent(this._road, false);
			Vector3 position = monster.transform.position;
			position.x = this.monsterBornPos.position.x;
			monster.transform.position = position;
		}
		this.monsterIndex++;
		this.curMonsterCount++;
		// The spawn that arms the boss has already set isBossAppear, so it is not added to this
		// total.
		if (!this.isBossAppear)
		{
			this.totalMonsterCount++;
		}
	}

	public void CreateBoss()
	{
		Monster monster = this._manager.controller.BossAppear();
		monster.monstorCreator = this;
		this.isBossAppear = true;
	}

	public void MonsterDoDestory(bool isBoss = false, bool isDead = false)
	{
		if (isBoss)
		{
			this.isBossAppear = false;
			this.ResetCurrentHard();
		}
		else
		{
			if (isDead)
			{
				this._manager.killMonsterCount++;
				if (!this.controller.isChangeGun)
				{
					this.getGunMonsterCount++;
					// Every 15th such kill drops a random prop. gunIndex is 1-based.
					if (this.getGunMonsterCount % 15 == 0 && this.goodProps != null && this.goodProps.Length > 0)
					{
						int propIndex = UnityEngine.Random.Range(0, this.goodProps.Length);
						GameObject prop = UnityEngine.Object.Instantiate<GameObject>(this.goodProps[propIndex]);
						Vector3 position = prop.transform.position;
						prop.transform.SetParent(null, false);
						prop.transform.position = position;
						Box box = prop.GetComponent<Box>();
						if (box)
						{
							box.gunIndex = propIndex + 1;
						}
					}
					if (this.getGunMonsterCount % 50 == 0)
					{
						Resources.UnloadUnusedAssets();
						GC.Collect();
						Debug.Log("50怪 回收 垃圾");
					}
				}
			}
		}
	}
}
