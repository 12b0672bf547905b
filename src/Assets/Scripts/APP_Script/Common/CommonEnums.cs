/*
 * Shared enums in the Common namespace for bullets, entities, guns, role states, role types and
 * scenes, each with explicit numeric values.
 */
namespace Common
{
    public enum BulletType
    {
        Linear = 0,
        Angle = 1,
        Parabola = 2,
    }

    public enum EntityType
    {
        Monster = 0,
        Gold = 1,
        Roadblock = 2,
        LandMine = 3,
        EffectText = 4,
        CatchProps = 5,
        PropBroken = 6,
    }

    public enum GunType
    {
        BaseGun = 0,
        ProjectileGun = 1,
        IonGun = 2,
        ScatterGun = 3,
        ImpulseGun = 4,
        SoundWave = 5,
    }

    public enum RoleStatus
    {
        /// <summary>
        /// Idle is zero, so an uninitialized RoleStatus reads as Idle.
        /// </summary>
        Idle = 0,
        Run = 1,
        Jump = 2,
        Fly = 3,
        Dead = 4,
        Attack = 5,
        Jump2 = 6,
        ContinueAttack = 7,
        Charge = 8,
        Brith = 9,
        Hurt = 10,
        Rebirth = 11,
        MonsterAttack0 = 12,
        MonsterAttack1 = 13,
    }

    public enum RoleType
    {
        LSL = 0,
        MRJH = 1,
        JYN = 2,
        NLDS = 3,
    }

    public enum SceneType
    {
        /// <summary>
        /// None is the zero value, so a default SceneType names no scene.
        /// </summary>
        None = 0,
        Level = 1,
        HomeScene = 2,
        GameScene = 3,
        LoadScene = 4,
    }
}
