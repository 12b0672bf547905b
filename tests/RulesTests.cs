/*
 * Checks the user-side rules of a run through UserManager.instance: HP and role level-ups against
 * the coin balance, role unlocking, a revive price that grows with each revive, strength refilled
 * from a saved time, a UIManager singleton found twice, and the event dispatcher's delivery and
 * cleanup. xUnit builds a new instance for each test, so Game.Fresh() in the constructor runs
 * before every one.
 */
using System;
using Common;
using UnityEngine;
using Xunit;

public class RulesTests
{
    public RulesTests() { Game.Fresh(); }

    [Fact]
    public void LevelUpsCostTheirPriceAndNeedEnoughCoins()
    {
        var user = UserManager.instance;
        // The extra 5 coins show that exactly the price is taken: price + 5 − price = 5, and those
        // 5 coins are too few for the next level, which leaves hp and the saved "hp" at 1.
        user.coin = GameRule.GetHpPrice(1) + 5;
        Assert.True(user.HpLevelUp());
        Assert.Equal(1, user.hp);
        Assert.Equal(5, user.coin);
        Assert.False(user.HpLevelUp());
        Assert.Equal(1, user.hp);
        Assert.Equal(1, PlayerPrefs.GetInt("hp"));
    }

    [Fact]
    public void RoleLevelUpNeedsTheRoleUnlocked()
    {
        var user = UserManager.instance;
        user.coin = 100000;
        // Level-up fails while MRJH is locked. Unlocking charges its unlockPrice, a second unlock
        // fails, and only then does a level-up take the role from 1 to 2.
        Assert.False(user.RoleLevelUp(RoleType.MRJH));
        Assert.True(user.UnlockRole(RoleType.MRJH, false));
        Assert.Equal(100000 - user.GetRoleInfo(RoleType.MRJH).unlockPrice, user.coin);
        Assert.False(user.UnlockRole(RoleType.MRJH, false));
        Assert.True(user.RoleLevelUp(RoleType.MRJH));
        Assert.Equal(2, user.GetRoleInfo(RoleType.MRJH).level);
    }

    [Fact]
    public void TheFirstRoleIsFreeAndUnlocked()
    {
        var info = UserManager.instance.GetRoleInfo(RoleType.LSL);
        Assert.True(info.unlock);
        Assert.Equal(0, info.unlockPrice);
        Assert.False(UserManager.instance.GetRoleInfo(RoleType.JYN).unlock);
    }

    [Fact]
    public void ReviveCostsMoreEachTimeAndFailsWhenShort()
    {
        var user = UserManager.instance;
        user.coin = 500;
        // Cost trace: 500 − 100 = 400 after the first revive and 400 − 400 = 0 after the second.
        // The third revive fails and leaves the 0 as it is.
        Assert.True(user.ReviveInGame(1));
        Assert.Equal(400, user.coin);
        Assert.True(user.ReviveInGame(2));
        Assert.Equal(0, user.coin);
        Assert.False(user.ReviveInGame(3));
        Assert.Equal(0, user.coin);
    }

    [Fact]
    public void StrengthRecoversOnePerFiveMinutesAwayUpToTheCap()
    {
        var user = UserManager.instance;
        // Recovery trace: 3 × 300 + 10 seconds ago gives three whole five-minute steps, so 2 + 3 =
        // 5, and the spare 10 seconds add nothing. A hundred steps would pass the cap, so strength
        // stops at strengthMax.
        double now = user.GetTotleSeconds();
        PlayerPrefs.SetInt("Strength", 2);
        PlayerPrefs.SetString("StrengthRecoverTime", (now - 3 * 300 - 10).ToString());
        user.InitStrength();
        Assert.Equal(5, user.Strength);

        PlayerPrefs.SetString("StrengthRecoverTime", (now - 100 * 300).ToString());
        user.InitStrength();
        Assert.Equal(user.strengthMax, user.Strength);
    }

    [Fact]
    public void ASingletonFoundTwiceIsStillGiven()
    {
        new GameObject("A").AddComponent<UIManager>();
        new GameObject("B").AddComponent<UIManager>();
        Assert.NotNull(UIManager.Instance());
    }

    class Receiver : EventReceiver.IEventReceiver { public float got; }

    [Fact]
    public void EventsReachTheirReceiversUntilCleanedUp()
    {
        var a = new Receiver();
        var b = new Receiver();
        // Both receivers listen to GoldChange. a gets 3 and is then cleaned up, while b gets 3 + 4
        // = 7. The HpAdd fire reaches neither, because no handler is registered for it.
        EventDispatcher.RegisterEventHandler(a, EventMessageType.GoldChange, p => a.got += ((FloatEventParameters)p).num);
        EventDispatcher.RegisterEventHandler(b, EventMessageType.GoldChange, p => b.got += ((FloatEventParameters)p).num);
        EventDispatcher.FireEventHandler(EventMessageType.GoldChange, new FloatEventParameters(3));
        EventDispatcher.FireEventHandler(EventMessageType.HpAdd, new FloatEventParameters(100));
        EventDispatcher.CleanSelfEventHanler(a);
        EventDispatcher.FireEventHandler(EventMessageType.GoldChange, new FloatEventParameters(4));
        Assert.Equal(3, a.got);
        Assert.Equal(7, b.got);
    }
}
