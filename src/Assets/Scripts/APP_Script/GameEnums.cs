/// <summary>
/// Game-wide enums for ads, payments, background layers, combos, events, features, firing, gold,
/// language, props, triggers and text; AdPlayState and PayState also serve as codes that arrive as
/// strings.
/// </summary>
public enum AdPlayState
{
    Success = 0,
    Fail = 1,
}

public enum BgLayerType
{
    Sky = 0,
    Far = 1,
    Middle = 2,
    Near = 3,
}

public enum ComboStatus
{
    ComboIdle = 0,
    ComboShow = 1,
    ComboContinue = 2,
    ComboDone = 3,
}

public enum EventMessageType
{
    GoldChange = 0,
    PlayerHpChange = 1,
    BossHpChange = 2,
    MagnetCatch = 3,
    HpAdd = 4,
    DiamondAdd = 5,
    Invincible = 6,
    AddScore = 7,
    GameResult = 8,
    BuyDiamondCancel = 9,
    AriseRoleStatus = 10,
    DoubleGold = 11,
    RefreshRevive = 12,
    GamePause = 13,
    Ads = 14,
}

public enum Feature
{
    Jump = 0,
    Atk = 1,
    Hp = 2,
    Skill = 3,
}

public enum FireModel
{
    Normal = 0,
    AutoFire = 1,
    TouchFire = 2,
}

public enum GoldType
{
    BigGold = 0,
    SmallGold = 1,
    SliverGold = 2,
    Diamond = 3,
}

public enum LanguageID
{
    Chinese = 0,
    English = 1,
}

public enum PayState
{
    /// <summary>
    /// SDKManager parses callback strings to ints and casts them to this enum, so 0 means success
    /// and 1 means failure.
    /// </summary>
    PaySuccess = 0,
    PayFail = 1,
}

public enum PropType
{
    /// <summary>
    /// Numbering starts at 1, so default(PropType) is 0 and matches no member.
    /// </summary>
    ImPlusGun = 1,
    IonGun = 2,
    ProjectileGun = 3,
    ScatterGun = 4,
    Invincible = 5,
    Magent = 6,
    GoldX2 = 7,
    RecoverLife = 8,
    Shield = 9,
    SoundWaveGun = 10,
}

public enum RoleTriggerType
{
    Body = 0,
    Magnet = 1,
}

public enum TextType
{
    SelfDropBlood = 0,
    EnemyDropBlood = 1,
}
