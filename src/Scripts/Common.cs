/*
 * Shared string constants and tuning values as static fields: tag names compared against
 * GameObject tags, audio effect keys, a PlayerPrefs key and gameplay numbers.
 */
using UnityEngine;

namespace Common
{
    public class Tags
    {
        public static string Border = "Border";
        public static string Monster = "Monster";
        public static string Gold = "Gold";
        public static string RoadBlock = "RoadBolck";
        public static string Player = "Player";
        public static string Magnet = "Magnet";
        /// <summary>
        /// 注意碰撞点
        /// </summary>
        public static string RoleBoddy = "RoleBody";
        /// <summary>
        /// 注意碰撞点
        /// </summary>
        public static string Ground = "Ground";
        public static string RoleBullet = "RoleBullet";

        public static string HarmProp = "HarmProp";

        public static string Combo = "Combo";

        public static string Bullet = "Bullet";

        public static string Transport = "Transport";

        public static string DeadLine = "DeadLine";

        public static string Teach = "Teach";

    }



    public class StaticConfig
    {
        /// <summary>
        /// Set once, when the class is first used, to the screen height relative to 768 pixels; a
        /// 1536-pixel-high screen gives 2, and the initializer does not run again.
        /// </summary>
        public static float screenScale = Screen.height / 768f;

        public static float speedUp = 6;

        public static float InvincibleTime = 5;

        public static string wuxian = "∞";
        //以下分数几倍率计算 注意道具的计算 是以10分为基准
        public static int GameBaseScoreAffect = 10;

        //存储名字

        public static string maxScore = "MaxScore";

        /// <summary>
        /// Passed as effect names to the audio manager's PlayEffect, as TuiTuiBullet and XuLiGun
        /// do.
        /// </summary>
        public static string Audio_EatGold = "EatIcon";
        public static string Audio_HitTarget = "HitTarget";
        public static string Audio_Jump1 = "Jumo1";
        public static string Audio_Jump2 = "Jump2";
        public static string Audio_Attack = "Attack";

    }



}
