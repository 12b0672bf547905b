/*
 * Plays whole endless runs through the UI, then checks single rules inside a run. Time moves only
 * through Engine.Step, which Key and Until wrap: Key holds a key for one step and releases it for
 * the next, and Until steps up to sixty times per second given, stopping once its condition holds,
 * then asserts it with a message. StartRun goes from home through a start button and a role to a
 * started run with the role on the road. Most rule tests then call NoWaves and place their own
 * entities with Spawn. The constructor calls Game.Fresh and seeds Unity's random generator with 7,
 * so the waves repeat from test to test.
 */
using System;
using System.Reflection;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The endless run from the role choice to the result, then the rules it rests on.</summary>
public class RunTests
{
    /// <summary>
    /// These are hierarchy paths of the HUD, the revive panel and the result screen. Playing ends
    /// with a slash, so child names are appended to it directly.
    /// </summary>
    const string Playing = "Canvas/UI/GamePanel/GamePlaying/";
    const string Revive = "Canvas/UI/RevivePanel";
    const string Result = "Canvas/UI/ResultUI";

    public RunTests()
    {
        Game.Fresh();
        UnityEngine.Random.InitState(7);
    }

    /// <summary>
    /// Each property walks down from the GameManager singleton on every read, so it reaches the
    /// objects of whatever scene is loaded at that moment.
    /// </summary>
    static GameManager Manager => MonoSingleton<GameManager>.Instance();
    static MainGameController Controller => Manager.controller;
    static RoleController Role => Controller.runPlayer;
    static MonsterCreator Creator => Controller.GetMainGame().creator;
    static string Text(string path) => Game.Find<Text>(path).text;
    static int Score => int.Parse(Text(Playing + "Score"));
    static string Scene => SceneManager.GetActiveScene().name;

    static void Key(KeyCode key)
    {
        Input.Press(key);
        Engine.Step();
        Input.Release(key);
        Engine.Step();
    }

    static void Until(Func<bool> done, float seconds, string what)
    {
        // Example: seconds = 4 allows at most 240 steps. The condition is checked before each
        // step, so a condition that already holds costs no step, and it is checked once more for
        // the assertion.
        for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Step();
        Assert.True(done(), what);
    }

    /// <summary>Home, Start, a role (the first unless said): the run, once the role's intro is over.</summary>
    static void StartRun(string button = "Start", int role = 0)
    {
        // The scene must be GameScene with the game on within 4 seconds, and the role must touch
        // the road within one second more, so every caller starts from a grounded role.
        Game.ToHome();
        Game.Click("Canvas/MainUI/Root/" + button);
        Game.Click("Canvas/ChooseRole/Role" + role);
        Until(() => Scene == "GameScene" && Manager.IsGameOn, 4, "the run starts");
        Until(() => Role.isInGround(), 1, "the role lands on the road");
    }

    /// <summary>Only the test's own entities: the monster factory stops.</summary>
    static void NoWaves() => Creator.enabled = false;

    /// <summary>An entity of the level data on the road at x, as MonsterCreator places it.</summary>
    static T Spawn<T>(string prefab, float x) where T : Component
    {
        // Parenting with worldPositionStays false keeps the prefab's local offsets under the road,
        // and only x is then overwritten in world space. monstorCreator is set only when the root
        // has a BaseEntity. The returned component may sit on the root or on a child.
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab));
        go.transform.SetParent(Controller.road, false);
        var p = go.transform.position;
        p.x = x;
        go.transform.position = p;
        var entity = go.GetComponent<BaseEntity>();
        if (entity != null) entity.monstorCreator = Creator;
        return go.GetComponentInChildren<T>();
    }

    /// <summary>Killed at once (as by the dead line): the revive panel follows.</summary>
    static void Die()
    {
        // Damage of curHp + 5 is more than whatever HP is left, so one call kills no matter how
        // many hits came before.
        Role.DoHurt(Role.curHp + 5, false);
        Until(() => Game.Shown(Revive), 2, "the revive panel");
    }

    /// <summary>A monster runs under the role as it comes down from a jump: the role lands on its head.</summary>
    static void LandOnAMonster()
    {
        // The role must be falling and below 0.5 on y. The monster is placed 1.2 ahead of it, and
        // the wait ends once the role holds a combo entry.
        Until(() => Role.rigid.velocity.y < 0 && Role.transform.position.y < 0.5f, 2, "the role comes down");
        Spawn<Monster>("Prefabs/Monsters/Monster0", Role.transform.position.x + 1.2f);
        Until(() => Role.comboObjectList.Count > 0, 1, "the role is on the monster's head");
    }

    // ---------- the run ----------

    [Fact]
    public void ChoosingARoleLoadsTheRunWhichStartsAfterTheRoleIntro()
    {
        Game.ToHome();
        Game.Click("Canvas/MainUI/Root/Start");
        Assert.True(Game.Shown("Canvas/ChooseRole"));
        Game.Click("Canvas/ChooseRole/Role0");
        // Right after the load the intro is still running: the game is off and Fire is not
        // interactable, yet the role 0 portrait is already shown.
        Until(() => Scene == "GameScene", 1, "GameScene loads");
        Game.Wait(0.1f);
        Assert.False(Manager.IsGameOn);
        Assert.False(Game.Find<Button>("Canvas/UI/GamePanel/Buttons/Fire").IsInteractable());
        Assert.True(Game.Shown(Playing + "Role0"));
        Until(() => Manager.IsGameOn, 3, "the intro ends");
        Assert.Equal("RoleBirth", Role.transform.parent.name);
        Assert.True(Game.Find<Button>("Canvas/UI/GamePanel/Buttons/Fire").IsInteractable());
        Assert.Equal("100/100", Text(Playing + "Hp/Value"));
        Assert.Equal("1", Text(Playing + "Level/Value"));
        Assert.Equal("1", Text("Canvas/UI/GamePanel/Buttons/Skill/Count"));
        Game.Wait(1);
        Assert.True(Role.isInGround());
        Assert.True(Score > 0);
    }

    [Fact]
    public void ContinueStartsTheRunAtTheSavedDifficulty()
    {
        // Continue reads MaxHardDegree from PlayerPrefs, so setting it before the start fixes the
        // level at 3.
        PlayerPrefs.SetInt("MaxHardDegree", 3);
        StartRun("Continue");
        Assert.Equal("3", Text(Playing + "Level/Value"));
        Assert.Equal(3, Manager.gameHardDegree);
        Assert.Equal(7, Creator.levelMonsterCount);

        // the factory's entities scale once from their own HP and damage, two levels up
        Until(() => UnityEngine.Object.FindObjectOfType<Monster>() != null, 4, "the wave's first monster");
        Game.Wait(0.1f);
        var tank = UnityEngine.Object.FindObjectOfType<Tank>();
        // Scaling trace: difficulty 3 is two levels above 1. Tank HP is 300 + 2 × 10 = 320 and
        // damage 50 + 2 × 5 = 60, while Monster HP is 250 + 20 = 270.
        Assert.Equal(300 + 2 * 10, tank.Hp);
        Assert.Equal(50 + 2 * 5, tank.damage);
        var monster = UnityEngine.Object.FindObjectOfType<Monster>();
        Assert.Equal(250 + 2 * 10, monster.Hp);
        Assert.Equal(50 + 2 * 5, monster.damage);
    }

    [Fact]
    public void TheRunFightsJumpsUsesTheSkillPausesAndExitsHome()
    {
        PlayerPrefs.SetInt("gold", 7);
        StartRun();
        // Escape during the run must leave the saved gold of 7 as it was.
        Key(KeyCode.Escape);
        Assert.Equal(7, PlayerPrefs.GetInt("gold"));
        // A stays held for the rest of this test, so the role keeps firing through the jumps and
        // the kill wait.
        Input.Press(KeyCode.A);
        Game.Wait(0.5f);
        Key(KeyCode.L);
        Assert.False(Role.isInGround());
        Assert.Equal(RoleStatus.Jump, Role.playerStatus);
        Game.Wait(0.1f);
        // The second L comes 0.1 s after the first, with the role still in the air, and moves the
        // status from Jump to Jump2.
        Key(KeyCode.L);
        Assert.Equal(RoleStatus.Jump2, Role.playerStatus);
        Until(() => Manager.killMonsterCount >= 2, 4, "the bullets bring the first monsters down");
        Assert.True(Score > 10);

        // Q spends the single skill charge shown at the start and makes the role invincible.
        Key(KeyCode.Q);
        Assert.True(Role.isInvincible);
        Assert.Equal("0", Text("Canvas/UI/GamePanel/Buttons/Skill/Count"));

        Key(KeyCode.P);
        Assert.False(Manager.IsGameOn);
        Assert.True(Game.Shown("Canvas/PausePanel(Clone)"));
        // The score read while paused must be unchanged half a second later, so nothing scores
        // while the game is off.
        int paused = Score;
        Game.Wait(0.5f);
        Assert.Equal(paused, Score);
        Game.Click("Canvas/PausePanel(Clone)/GoOn");
        Assert.False(Game.Shown("Canvas/PausePanel(Clone)"));
        // GoOn does not resume at once. A TimeLeft countdown is shown and the game stays off for
        // at least half a second, then comes on within one more second, at time scale 3.
        Assert.True(Game.Shown("Canvas/UI/TimeLeft"));
        Game.Wait(0.5f);
        Assert.False(Manager.IsGameOn);
        Until(() => Manager.IsGameOn, 1, "the countdown ends");
        Assert.False(Game.Shown("Canvas/UI/TimeLeft"));
        Assert.Equal(3f, Time.timeScale);

        // Exiting home from the pause panel stores the reached difficulty as MaxHardDegree, the
        // value Continue starts from.
        Key(KeyCode.P);
        Game.Click("Canvas/PausePanel(Clone)/Exit");
        Until(() => Scene == "HomeScene", 2, "the pause panel exits home");
        Assert.Equal(Manager.gameHardDegree, PlayerPrefs.GetInt("MaxHardDegree"));
    }

    [Fact]
    public void DeathRevivesOnceByAdThenDecliningShowsTheResultAndHomeSavesIt()
    {
        StartRun();
        Input.Press(KeyCode.A);
        // Holding A shoots down the first boss, which raises the difficulty to 2. After the
        // release the role is run into until it dies.
        Until(() => Manager.gameHardDegree == 2, 8, "the first boss is shot down");
        Input.Release(KeyCode.A);
        Assert.Equal("11", Text(Playing + "Diamond"));
        Until(() => Game.Shown(Revive), 20, "the role is run into until it dies");
        Assert.Equal("0/100", Text(Playing + "Hp/Value"));

        // The ad revive closes the panel and restores 100/100 at once, yet the run goes on only
        // after a countdown. The second death is then declined with Close.
        Game.Click(Revive + "/Ad");
        Game.Wait(0.1f);
        Assert.False(Game.Shown(Revive));
        Assert.Equal("100/100", Text(Playing + "Hp/Value"));
        Until(() => Manager.IsGameOn, 2, "the run goes on after the countdown");
        Until(() => Game.Shown(Revive), 40, "the role dies again");
        Game.Click(Revive + "/Close");

        Assert.True(Game.Shown(Result));
        int score = int.Parse(Text(Result + "/Score/Value"));
        Assert.True(score > 0);
        // Gold is the score divided by ten with integer division: a score of 257 shows 25.
        Assert.Equal((score / 10).ToString(), Text(Result + "/Gold/Value"));
        Assert.Equal("11", Text(Result + "/Diamond/Value"));
        Assert.Equal(Manager.killMonsterCount.ToString(), Text(Result + "/Kills"));
        Assert.Equal(Manager.gameHardDegree.ToString(), Text(Result + "/Level"));
        Assert.Equal("0", Text(Result + "/Combo"));
        Assert.Equal(Manager.gameHardDegree, PlayerPrefs.GetInt("MaxHardDegree"));
        // highscore is one saved string, and the check only asks that it contain the score
        // followed by a colon.
        Assert.Contains(score + ":", PlayerPrefs.GetString("highscore"));

        // After Home, PlayerPrefs hold the result's 11 diamonds under coin and score / 10 under
        // gold.
        Game.Click(Result + "/Home");
        Until(() => Scene == "HomeScene", 2, "home");
        Assert.Equal(11, PlayerPrefs.GetInt("coin"));
        Assert.Equal(score / 10, PlayerPrefs.GetInt("gold"));
        Assert.True(Game.Shown("Canvas/MainUI/Root/Continue"));
    }

    // ---------- rules ----------

    [Fact]
    public void MonstersRunningIntoTheRoleHurtItUntilItDies()
    {
        StartRun();
        NoWaves();
        Spawn<Monster>("Prefabs/Monsters/Monster0", -3);
        Until(() => Role.curHp < 100, 1, "the monster hits");
        Assert.InRange(Role.curHp, 45, 55);
        Assert.Equal(Role.curHp + "/100", Text(Playing + "Hp/Value"));
        Assert.True(Game.Find<Image>("Canvas/UI/Hurt").color.a > 0);
        Assert.True(Role.isAvoidence);
        Game.Wait(0.3f);
        Assert.False(Role.isAvoidence);

        // hits starts at 2 because one hit has already landed. With 45 to 55 HP left, the loop
        // allows one or two more hits. Each 0.3 s wait lets the avoidance window close before the
        // next monster, and the wait is skipped once the role is dead.
        for (int hits = 2; Manager.IsGameOn; hits++)
        {
            Assert.True(hits <= 3, "two or three hits kill");
            float hp = Role.curHp;
            Spawn<Monster>("Prefabs/Monsters/Monster0", -3);
            Until(() => Role.curHp < hp, 1, "the next monster hits");
            if (Manager.IsGameOn) Game.Wait(0.3f);
        }
        Assert.Equal(0, Role.curHp);
        // Death does not bring up the revive panel at once; the panel follows within a second.
        Assert.False(Game.Shown(Revive));
        Until(() => Game.Shown(Revive), 1, "the revive panel a second later");
    }

    [Fact]
    public void DyingWithNoReviveLeftShowsTheResultWithoutTheReviveMusic()
    {
        StartRun();
        NoWaves();
        // The private uint resurgenceCount of MainGame is set through reflection. The boxed value
        // must be 0u, because a boxed int would not convert to the uint field. With no revive
        // left, the death leads straight to the result.
        typeof(MainGame).GetField("resurgenceCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Controller.GetMainGame(), 0u);
        Role.DoHurt(Role.curHp + 5, false);
        Until(() => Game.Shown(Result), 2, "the result");
        Assert.False(Game.Shown(Revive));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == "SE_freeReward_add");
    }

    [Fact]
    public void HurtsThatShowNoScoreDropNoGold()
    {
        StartRun();
        NoWaves();
        foreach (var prefab in new[] { "Prefabs/Monsters/Monster0", "Prefabs/Obstacles/HarmObject" })
        {
            // Each entity is placed at x 5 and given one step to start. It is then killed with
            // DoHurt's second argument false, and the step after lets any drop appear before the
            // check that no GoldIcon exists.
            var entity = Spawn<BaseEntity>(prefab, 5);
            Engine.Step();
            entity.DoHurt(entity.curHp + 100, false);
            Engine.Step();
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<GoldIcon>());
        }
    }

    [Fact]
    public void DamageTextFadesAsItRises()
    {
        StartRun();
        NoWaves();
        var monster = Spawn<Monster>("Prefabs/Monsters/Monster0", 5);
        Engine.Step();
        monster.DoHurt(10);
        Engine.Step();
        // Alpha is read 0.05 s and 0.1 s after the hit. It must already be below 1 at the first
        // read and lower at the second.
        var text = UnityEngine.Object.FindObjectOfType<TextEffect>().GetComponent<Text>();
        Game.Wait(0.05f);
        float alpha = text.color.a;
        Game.Wait(0.05f);
        Assert.True(text.color.a < alpha && alpha < 1, "the text fades");
    }

    [Fact]
    public void AreaBulletsHurtTheEntityOfAHitPartThatHasNone()
    {
        StartRun();
        NoWaves();
        foreach (var (prefab, target, tuitui) in new[] {
            ("Prefabs/Bullets/Accelerate", "Prefabs/Monsters/Monster0", true),
            ("Prefabs/Bullets/Accelerate", "Prefabs/Obstacles/HarmObject", true),
            ("Prefabs/Bullets/Accelerate", "Prefabs/Monsters/Monster0", false),
            ("Prefabs/Bullets/RoleBullet", "Prefabs/Monsters/Monster0", false),
            ("Prefabs/Bullets/TuiTui", "Prefabs/Obstacles/HarmObject", false) })
        {
            var entity = Spawn<BaseEntity>(target, 5);
            // The part is a bare trigger collider with the entity's tag and no BaseEntity of its
            // own, parented under the entity beside the entity's own collider.
            var part = new GameObject("Part") { tag = entity.tag };
            part.AddComponent<BoxCollider2D>().isTrigger = true;
            part.transform.SetParent(entity.transform, false);
            var bullet = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab))).GetComponent<Bullet>();
            // The bullet is parked at y 50 for its first step, away from the entity. Its values
            // are set after that step, and only then is it moved onto the entity and triggered.
            bullet.transform.position = new Vector3(0, 50, 0);
            Engine.Step();
            (entity.Hp, entity.curHp, bullet.damage, bullet.isAreaAttack, bullet.colliderRadius) = (1000, 1000, 20, true, 1);
            if (bullet is AccelerateBullet accelerate) accelerate.hasTuitui = tuitui;
            bullet.transform.position = entity.transform.position;
            bullet.DoTrigger(entity.GetComponent<Collider2D>());
            // The entity has 1000 HP and the bullet does 20 damage. A single 20-point hit would
            // leave 980, above the 975 bound, so the check passes only if the entity is also hurt
            // through its part, e.g. 1000 − 2 × 20 = 960.
            Assert.True(entity.curHp < 1000 - 25, prefab + " on " + target + ": the part's hit hurts its entity too");
            // Destroy takes effect at the end of the frame, so the step clears the entity before
            // the next pair is spawned.
            UnityEngine.Object.Destroy(entity.gameObject);
            Engine.Step();
        }
    }

    [Fact]
    public void AComboWhoseDelayEndsLeavesTheRole()
    {
        StartRun();
        NoWaves();
        var monster = Spawn<Monster>("Prefabs/Monsters/Monster0", 5);
        Engine.Step();
        // The monster's combo entry gets a 0.1 s delay, so after 0.2 s it must have left
        // comboObjectList.
        Role.AddComboObject(monster.entityId, 0.1f, 0);
        Role.NotificationEnterCombo(monster.entityId, monster);
        Game.Wait(0.2f);
        Assert.Empty(Role.comboObjectList);
    }

    [Fact]
    public void TheSkillsAutoFireRestsWhileTheGameIsPaused()
    {
        StartRun();
        NoWaves();
        Key(KeyCode.Q);
        Key(KeyCode.P);
        // Bullets are counted right after pausing. The count must not grow over 2 s paused, and it
        // must grow within a second of the countdown's end.
        int fired = UnityEngine.Object.FindObjectsOfType<Bullet>().Length;
        Game.Wait(2);
        Assert.Equal(fired, UnityEngine.Object.FindObjectsOfType<Bullet>().Length);
        Game.Click("Canvas/PausePanel(Clone)/GoOn");
        Until(() => Manager.IsGameOn, 4, "the countdown ends");
        Until(() => UnityEngine.Object.FindObjectsOfType<Bullet>().Length > fired, 1, "the auto-fire goes on");
    }

    [Fact]
    public void TheInvincibleRoleKillsWhatRunsIntoIt()
    {
        StartRun();
        NoWaves();
        Key(KeyCode.Q);
        var monster = Spawn<Monster>("Prefabs/Monsters/Monster0", -3);
        // monster == null uses Unity's overloaded equality, which is true once the object has been
        // destroyed.
        Until(() => monster == null, 1, "the monster dies on the role");
        Assert.Equal(100, Role.curHp);
        Assert.Equal(1, Manager.killMonsterCount);
        // A second Q with no charge left does nothing and the count stays 0. Within 6 s the skill
        // wears off, the time scale is back at 3 and the button is disabled.
        Key(KeyCode.Q);
        Assert.Equal("0", Text("Canvas/UI/GamePanel/Buttons/Skill/Count"));
        Until(() => !Role.isInvincible, 6, "the skill wears off");
        Assert.Equal(3f, Time.timeScale);
        Assert.False(Game.Find<Button>("Canvas/UI/GamePanel/Buttons/Skill").IsInteractable());
    }

    [Fact]
    public void ShotMonstersDropGoldThatFliesToTheCounterAndAddsToTheScore()
    {
        StartRun();
        NoWaves();
        // The per-second score gain is set to 0, so the score moves only by the kills: 10 for the
        // first, then 20 under double gold, giving before + 30.
        Manager.secondScordAdd = 0;
        int before = Score;
        var monster = Spawn<Monster>("Prefabs/Monsters/Monster0", 3);
        Input.Press(KeyCode.A);
        Until(() => monster == null, 2, "the monster is shot down");
        Input.Release(KeyCode.A);
        Assert.Equal(1, Manager.killMonsterCount);
        Assert.Equal(before + 10, Score);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<GoldIcon>());
        Until(() => UnityEngine.Object.FindObjectsOfType<GoldIcon>().Length == 0, 1, "the gold reaches the counter");

        Spawn<Props>("Prefabs/Props/DoubleGold", -4);
        Until(() => GoldIcon.goldRadio == 2, 1, "double gold is picked up");
        monster = Spawn<Monster>("Prefabs/Monsters/Monster0", 3);
        Input.Press(KeyCode.A);
        Until(() => monster == null, 2, "the monster is shot down");
        Input.Release(KeyCode.A);
        Assert.Equal(before + 30, Score);
        Until(() => GoldIcon.goldRadio == 1, 4, "double gold wears off");
    }

    [Fact]
    public void TheBossComesAfterTheWaveAndItsDeathRaisesTheDifficulty()
    {
        StartRun();
        Input.Press(KeyCode.A);
        // The boss bar is shown and hidden by its scale, one and then zero, rather than by
        // deactivation, so GameObject.Find, which finds only active objects, still reaches it
        // after the boss dies.
        Until(() => Controller.currentMonster != null, 6, "the boss comes after the first wave");
        Assert.Equal(Vector3.one, GameObject.Find(Playing + "Boss").transform.localScale);
        Assert.True(Game.Shown(Playing + "Boss/Head"));
        Assert.True(Creator.isBossAppear);
        Until(() => Manager.gameHardDegree == 2, 6, "the boss is shot down");
        Input.Release(KeyCode.A);
        Assert.Null(Controller.currentMonster);
        Assert.Equal("2", Text(Playing + "Level/Value"));
        Assert.Equal("11", Text(Playing + "Diamond"));
        Assert.Equal(Vector3.zero, GameObject.Find(Playing + "Boss").transform.localScale);
        Assert.False(Game.Shown(Playing + "Boss/Head"));
        Assert.False(Creator.isBossAppear);
        // levelMonsterCount is 7 here at difficulty 2, as it is at difficulty 3 when the run
        // starts from Continue.
        Assert.Equal(7, Creator.levelMonsterCount);
        Until(() => GameObject.Find("StreetLamp(Clone)") != null, 1, "the second wave begins");
    }

    [Fact]
    public void TheSkillThatGrowsNLDSOnTheGroundKeepsItOnTheGround()
    {
        // Role 3 is chosen with unlock_NLDS set. Its skill scales it to 0.8 on x, and a second
        // later it must still be grounded with the game on.
        PlayerPrefs.SetInt("unlock_NLDS", 1);
        StartRun(role: 3);
        NoWaves();
        Key(KeyCode.Q);
        Assert.Equal(0.8f, Role.transform.localScale.x);
        Game.Wait(1);
        Assert.True(Role.isInGround());
        Assert.True(Manager.IsGameOn);
    }

    [Fact]
    public void TreadingMonstersInTheAirCountsCombos()
    {
        StartRun();
        NoWaves();
        // LandOnAMonster needs the role in the air, hence the L before it. The L pressed while the
        // role is on the monster's head treads it.
        Key(KeyCode.L);
        LandOnAMonster();
        Key(KeyCode.L);
        Assert.Equal(1, Manager.treadMonsterCount);
        Assert.Equal(1, Role.comboCount);
        LandOnAMonster();
        Key(KeyCode.L);
        Assert.Equal(2, Manager.treadMonsterCount);
        Assert.Equal("2", Text("Canvas/UI/ComboRoot/ComboNum"));
        Assert.Equal(1, Game.Find<Animator>("Canvas/UI/WellDone").GetInteger("AniState"));
        // Landing ends the chain: comboCount drops to 0, maxComboCount keeps 2, both treaded
        // monsters count as kills and no HP is lost.
        Until(() => Role.isInGround(), 2, "the role lands");
        Assert.Equal(2, Manager.maxComboCount);
        Assert.Equal(0, Role.comboCount);
        Assert.Equal(2, Manager.killMonsterCount);
        Assert.Equal(100, Role.curHp);
    }

    [Fact]
    public void LandingOnAMonsterWithoutTreadingHurtsAfterTheComboDelay()
    {
        StartRun();
        NoWaves();
        Key(KeyCode.L);
        LandOnAMonster();
        // Without an L on the head the landing itself costs nothing. Damage comes within the next
        // second, once the combo delay ends, and nothing counts as treaded.
        Until(() => Role.isInGround(), 1, "the role lands");
        Assert.Equal(100, Role.curHp);
        Until(() => Role.curHp < 100, 1, "the monster's damage comes after the delay");
        Assert.Equal(0, Manager.treadMonsterCount);
    }

    [Fact]
    public void PropsHealAttractDoubleAndMakeInvincible()
    {
        StartRun();
        NoWaves();
        Spawn<Monster>("Prefabs/Monsters/Monster0", -3);
        Until(() => Role.curHp < 100, 1, "hurt first");
        float hurt = Role.curHp;
        Spawn<Props>("Prefabs/Props/HpAdd", -4);
        // Heal trace: HP hurt to 50 becomes min(100, 50 × 1.2) = 60, and the comparison allows 3
        // decimals.
        Until(() => Role.curHp > hurt, 1, "the HP prop heals 20%");
        Assert.Equal(Mathf.Min(100, hurt * 1.2f), Role.curHp, 3);
        Assert.Equal(Role.curHp + "/100", Text(Playing + "Hp/Value"));

        Spawn<Props>("Prefabs/Props/Magnet", -4);
        Until(() => Game.Shown("Role0(Clone)/MagnetTrigger"), 1, "the magnet is on");
        // The magnet gauge starts nearly full. MagnetTrigger under the role is shown while the
        // magnet lasts and hidden within 4 s.
        Assert.True(Game.Find<Image>(Playing + "Img_Magnet").fillAmount > 0.9f);
        Until(() => !Game.Shown("Role0(Clone)/MagnetTrigger"), 4, "the magnet wears off");

        Spawn<Props>("Prefabs/Props/DoubleGold", -4);
        Until(() => GoldIcon.goldRadio == 2, 1, "double gold");
        Game.Wait(1);
        // The second DoubleGold, picked up a second after the first, still leaves goldRadio at 2
        // two seconds later. The doubling then ends within one more second.
        Spawn<Props>("Prefabs/Props/DoubleGold", -4);
        Game.Wait(2);
        Assert.Equal(2, GoldIcon.goldRadio);
        Until(() => GoldIcon.goldRadio == 1, 1, "the second double gold wears off 8 s after it was picked up");

        Spawn<Props>("Prefabs/Props/Invincible", -4);
        Until(() => Role.isInvincible, 1, "invincible");
        Assert.Equal(Manager.invincibleTime, Time.timeScale);
    }

    [Fact]
    public void KeysAndAPickedUpGunChangeTheWeaponUntilItsTimeRunsOut()
    {
        StartRun();
        NoWaves();
        // Alpha4 swaps BaseGun for IonGun and sets isChangeGun. The gun's shots are
        // AccelerateBullet objects.
        Key(KeyCode.Alpha4);
        Assert.True(Game.Shown("Role0(Clone)/IonGun"));
        Assert.False(Game.Shown("Role0(Clone)/BaseGun"));
        Assert.True(Role.isChangeGun);
        var monster = Spawn<Monster>("Prefabs/Monsters/Monster1", Role.transform.position.x + 4);
        Key(KeyCode.A);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<AccelerateBullet>());
        // The stun shows as xuanyunAnimator's object turning active. Its animation must have
        // advanced after 0.1 s, and the object turns off again within a second.
        Until(() => monster.xuanyunAnimator.gameObject.activeInHierarchy, 1, "the ion gun's shot stuns the monster");
        Game.Wait(0.1f);
        Assert.True(monster.xuanyunAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0);
        Until(() => !monster.xuanyunAnimator.gameObject.activeInHierarchy, 1, "the stun ends");
        // Alpha3 fires BulletParabola shots, and Alpha1 returns to BaseGun and clears isChangeGun.
        Key(KeyCode.Alpha3);
        Key(KeyCode.A);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<BulletParabola>());
        Key(KeyCode.Alpha1);
        Assert.True(Game.Shown("Role0(Clone)/BaseGun"));
        Assert.False(Role.isChangeGun);

        // The GunBox at x −3.5 breaks against the role and throws a GunGift, which gives the
        // IonGun once it is picked up. That gun lasts less than 8 s.
        Spawn<Box>("Prefabs/Props/GunBox", -3.5f);
        Until(() => GameObject.Find("GunGift(Clone)") != null, 1, "the box breaks on the role and throws a gun");
        Until(() => Game.Shown("Role0(Clone)/IonGun"), 3, "the gun lands and is picked up");
        Assert.True(Role.isChangeGun);
        Until(() => !Role.isChangeGun, 8, "its time runs out");
        Assert.True(Game.Shown("Role0(Clone)/BaseGun"));
    }

    [Fact]
    public void ReviveWithDiamondsCostsThemAndWhenShortOpensGetCoin()
    {
        StartRun();
        NoWaves();
        UserManager.instance.coin = 150;
        Die();
        // Cost trace with 150 coin: the first revive costs 100 and leaves 50 saved. The second
        // costs 400, shown in red because 50 is short.
        Assert.Equal("100", Text(Revive + "/Buy/Cost"));
        Game.Click(Revive + "/Buy");
        Assert.Equal(50, PlayerPrefs.GetInt("coin"));
        Assert.False(Game.Shown(Revive));
        Assert.Equal(Role.Hp, Role.curHp);
        Until(() => Manager.IsGameOn, 2, "the countdown ends");

        Die();
        Assert.Equal("400", Text(Revive + "/Buy/Cost"));
        Assert.Equal(Color.red, Game.Find<Text>(Revive + "/Buy/Cost").color);
        // Buying while short opens DialogGetCoin instead. It keeps the revive panel up, takes no
        // coin and leaves the role at 0 HP.
        Game.Click(Revive + "/Buy");
        Assert.True(Game.Shown("Canvas/DialogGetCoin(Clone)"));
        Assert.True(Game.Shown(Revive));
        Assert.Equal(50, PlayerPrefs.GetInt("coin"));
        Assert.Equal(0, Role.curHp);
    }

    [Fact]
    public void AFailedAdKeepsTheRevivePanelAndTheResultDoublesItsRewardThroughAnAd()
    {
        StartRun();
        NoWaves();
        Game.Wait(1);
        Die();
        // With AdAnswer set to "1", the Ad click leaves the revive panel shown and the game off.
        AndroidJavaObject.AdAnswer = "1";
        Game.Click(Revive + "/Ad");
        Game.Wait(0.1f);
        Assert.True(Game.Shown(Revive));
        Assert.False(Manager.IsGameOn);

        Game.Click(Revive + "/Close");
        Assert.True(Game.Shown(Result));
        // With waves off no boss is shot down, and the result hides its Diamond row.
        Assert.False(Game.Shown(Result + "/Diamond"));
        int gold = int.Parse(Text(Result + "/Gold/Value"));
        Assert.True(gold > 0);
        // With AdAnswer set to "0", Double doubles the shown gold within a second, e.g. 12 becomes
        // 24. Upgrade opens its dialog, and Home saves the doubled amount.
        AndroidJavaObject.AdAnswer = "0";
        Game.Click(Result + "/Double");
        Game.Wait(1);
        Assert.Equal((2 * gold).ToString(), Text(Result + "/Gold/Value"));
        Game.Click(Result + "/Upgrade");
        Assert.True(Game.Shown("Canvas/Upgrade(Clone)"));
        Game.Click(Result + "/Home");
        Assert.Equal(2 * gold, PlayerPrefs.GetInt("gold"));
    }
}
